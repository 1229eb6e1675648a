/*
 * Turns Graph API JSON strings, which MiniJSON parses into nested Dictionary<string, object> and
 * List<object> values, into profile maps, FacebookFriend lists, raw request lists and picture
 * URLs. It also logs to the Unity console and, in the web player, to the browser console. Both
 * friend parsers unwrap an object shaped like {edge: {data: [...]}} and then hand the entries to
 * DeserializeFriendData, which abbreviates names with SplitName.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class Util : ScriptableObject 
{



		#region parsing json API respose

		/// <summary>
		/// Only keys that are present are copied, each cast to string, so a response without a
		/// locale gives a dictionary without that key.
		/// </summary>
		public static Dictionary<string, string> DeserializeJSONProfile (string response)
		{
				var responseObject = Json.Deserialize (response) as Dictionary<string, object>;
				object nameH;
				object idH;
				object locale;
				var dict = new Dictionary<string, string> ();
				if (responseObject.TryGetValue ("name", out nameH)) {
						dict ["name"] = (string)nameH;
				}				
				if (responseObject.TryGetValue ("locale", out locale)) {
						dict ["locale"] = (string)locale;
				}				
				if (responseObject.TryGetValue ("id", out idH)) {
						dict ["id"] = (string)idH;
				}
				return dict;

		}

		/// <summary>
		/// The "data" array of the "friends" edge is read. If that edge is absent, an empty list
		/// goes through and an empty result comes back.
		/// </summary>
		public static List<FacebookFriend> DeserializeJSONFriends (string response)
		{
				Debug.Log("response "  + response);
				var responseObject =  Json.Deserialize(response) as Dictionary<string, object>;

				object friendsH;
				var friendList = new List<object>();
						if (responseObject.TryGetValue("friends", out friendsH))
						{
								friendList.AddRange((List<object>) (((Dictionary<string, object>) friendsH)["data"]));
						}
		
				return DeserializeFriendData(friendList);
		}

		public static List<FacebookFriend> DeserializeJSONInvitableFriends(string response)
		{
				Debug.Log ("response InvitableFriends" + response);
				var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
				
				object friendsH;
				var friendList = new List<object>();
				if (responseObject.TryGetValue("invitable_friends", out friendsH))
				{
						friendList = (List<object>)( ( (Dictionary<string, object>) friendsH ) ["data"] );
				}
				return DeserializeFriendData(friendList);
		}

		/// <summary>
		/// Every entry must have an id and a name. The picture is optional and is read from
		/// picture.data.url.
		/// </summary>
		public static List<FacebookFriend> DeserializeFriendData(List<object> data)
		{
				var friendList = new List<FacebookFriend>();

				foreach (var friendObj in data)
				{
						var jsonObject = friendObj as  Dictionary<string, object>;
						var fbFriend = new FacebookFriend();
						if(jsonObject.ContainsKey("picture")){
								var pictureObj = (Dictionary<string, object>) jsonObject["picture"];
								var dataObj = (Dictionary<string, object>) pictureObj["data"];
								fbFriend.pictureURL = (string) dataObj["url"];
							}
						fbFriend.id = (string) jsonObject["id"];
						fbFriend.name = SplitName((string) jsonObject["name"]);	
						friendList.Add(fbFriend);
				}

				return friendList;
		}

		public static string SplitName (string fullName)
		{
				// The cut is made one character after the first space. For "Anna Smith", 4+2=6,
				// which gives "Anna S.". With no space, "Bob" gives -1+2=1, so "B.". A name no
				// longer than the cut point keeps its full text plus ".".
				int namelength = fullName.IndexOf(' ') + 2;
				if (namelength >= fullName.Length) {
						return fullName+".";
				}
				return fullName.Remove (namelength) + ".";
		}

		/// <summary>
		/// Returns the "data" entries of the apprequests edge as raw objects, without parsing them,
		/// or an empty list when the edge is absent.
		/// </summary>
		public static List<object> DeserializeJSONFacebookRequests (string response)
		{
				Debug.Log("response Facebook Requests "  + response);
				var responseObject =  Json.Deserialize(response) as Dictionary<string, object>;
				object requestsH;
				var requestsList = new List<object>();
						if (responseObject.TryGetValue("apprequests", out requestsH))
						{
							requestsList = (List<object>)( ( (Dictionary<string, object>) requestsH ) ["data"] );
						}

				return requestsList;
		}

		public static string DeserializePictureURLString(string response)
		{
				return DeserializePictureURLObject(Json.Deserialize(response));
		}

		/// <summary>
		/// Expects {data: {url: ...}} and returns null when no url is present.
		/// </summary>
		public static string DeserializePictureURLObject(object pictureObj)
		{
				var photoInfo = (Dictionary<string, object>) ((Dictionary<string, object>) pictureObj)["data"];
				
				// the result object is a dictionary of dictionaries!
				object urlH = null;
				if (photoInfo.TryGetValue("url", out urlH))
				{
						return (string) urlH;
				}
				return null;
		}

		#endregion
		
		#region Logging
		/// <summary>
		/// Calls console.log in the hosting page through the web player's ExternalCall.
		/// </summary>
		private static void JavascriptLog(string msg)
		{
			Application.ExternalCall("console.log", msg);
		}

		public static void Log(string message)
		{
			Debug.Log(message);
			// The browser console gets a copy only in the web player, and the Unity log always
			// gets one.
			if (Application.isWebPlayer)
			{
				JavascriptLog(message);
			}
		}

		public static void LogError(string message)
		{
			Debug.LogError(message);
			if (Application.isWebPlayer)
			{
				JavascriptLog(message);
			}
		}
		#endregion
}
