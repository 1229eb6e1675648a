using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Spitfire;

/// <summary>
/// The game's side of Facebook, on the object tagged "Facebook". A login asks for the player's
/// profile, friends and app requests; the friends who play are looked up on the game server, and
/// onFacebookReceivedAllDataDone runs once all of it is in.
/// </summary>
public class FacebookIntegration : MonoBehaviour {

	public static Dictionary<string, string> profile;
	public static List<string> facebookIdsAppRequests = new List<string>();
	public static List<FacebookFriend> invitableFriends;
	public static List<RuzzleUser> ruzzleUsers;
	public static Dictionary<string, Texture> usersFBProfileImages = new Dictionary<string, Texture>();

	public bool userDontHaveUsername;
	public Action onFacebookReceivedAllDataDone;

	private static readonly List<string> s_readPermissions = new List<string>() { "public_profile", "email", "user_friends" };
	private const string m_friendFields = "?fields=id,name,picture";

	// Friends who play, as Facebook lists them.
	private static List<FacebookFriend> s_friends = new List<FacebookFriend>();

	void Awake()
	{
		if (!FB.IsInitialized)
		{
			FB.Init(FB.ActivateApp);
		}
	}

	#region Login

	/// <summary>
	/// done gets false when the login fails or is cancelled; on success it runs once the profile
	/// and the app requests are in (the sign-in starts their games), before the friend lists are fetched.
	/// </summary>
	public void Login(Action<bool> done)
	{
		if (!FB.IsInitialized)
		{
			FB.Init(() => Login(done));
			return;
		}

		FB.LogInWithReadPermissions(s_readPermissions, delegate(ILoginResult result) {
			if (!string.IsNullOrEmpty(result.Error) || result.Cancelled || !FB.IsLoggedIn)
			{
				Debug.Log("Facebook login not done: " + (result.Cancelled ? "cancelled" : result.Error));
				done(false);
				return;
			}

			FB.API("/me?fields=id,name,first_name,email", HttpMethod.GET, delegate(IGraphResult profileResult) {
				if (string.IsNullOrEmpty(profileResult.Error))
				{
					profile = new Dictionary<string, string>();
					foreach (KeyValuePair<string, object> field in profileResult.ResultDictionary)
					{
						profile[field.Key] = field.Value as string;
					}
				}
				else
				{
					Debug.LogError("Facebook profile: " + profileResult.Error);
				}

				ReceiveAppRequests(() => { done(true); ReceiveFriends(); });
			});
		});
	}

	private void ReceiveFriends()
	{
		FB.API("/me/friends" + m_friendFields, HttpMethod.GET, delegate(IGraphResult result) {
			s_friends = FriendsFromResult(result);

			List<string> facebookIds = s_friends.ConvertAll(friend => friend.id);
			if (facebookIds.Count == 0)
			{
				ruzzleUsers = new List<RuzzleUser>();
				ReceiveInvitableFriends();
				return;
			}

			UserMethods.GetFacebookUsersById(facebookIds, FilePersistantManager.GetCurrentLanguage(), delegate(RuzzleUserList userList, DavinciConnector.Error error) {
				if (userList != null && userList.user != null)
				{
					ruzzleUsers = userList.user;
				}
				else
				{
					ruzzleUsers = new List<RuzzleUser>();
				}
				ReceiveInvitableFriends();
			});
		});
	}

	private void ReceiveInvitableFriends()
	{
		FB.API("/me/invitable_friends" + m_friendFields, HttpMethod.GET, delegate(IGraphResult result) {
			invitableFriends = FriendsFromResult(result);
			if (onFacebookReceivedAllDataDone != null)
			{
				onFacebookReceivedAllDataDone();
			}
		});
	}

	/// <summary>
	/// Keeps the senders of the player's app requests, so games with them start after the login;
	/// then next.
	/// </summary>
	private void ReceiveAppRequests(Action next)
	{
		FB.API("/me/apprequests", HttpMethod.GET, delegate(IGraphResult result) {
			if (result.ResultList != null)
			{
				foreach (object entry in result.ResultList)
				{
					var request = entry as IDictionary<string, object>;
					var from = request != null && request.ContainsKey("from") ? request["from"] as IDictionary<string, object> : null;
					string facebookId = from != null && from.ContainsKey("id") ? from["id"] as string : null;
					if (!string.IsNullOrEmpty(facebookId) && !facebookIdsAppRequests.Contains(facebookId))
					{
						facebookIdsAppRequests.Add(facebookId);
					}
				}
			}
			next();
		});
	}

	private static List<FacebookFriend> FriendsFromResult(IGraphResult result)
	{
		List<FacebookFriend> friends = new List<FacebookFriend>();
		if (!string.IsNullOrEmpty(result.Error))
		{
			Debug.LogError("Facebook friends: " + result.Error);
			return friends;
		}
		if (result.ResultList == null)
		{
			return friends;
		}

		foreach (object entry in result.ResultList)
		{
			var data = entry as IDictionary<string, object>;
			if (data == null)
			{
				continue;
			}
			FacebookFriend friend = new FacebookFriend();
			friend.id = data.ContainsKey("id") ? data["id"] as string : null;
			friend.name = data.ContainsKey("name") ? data["name"] as string : null;

			// "picture": {"data": {"url": ...}}
			var picture = data.ContainsKey("picture") ? data["picture"] as IDictionary<string, object> : null;
			var pictureData = picture != null && picture.ContainsKey("data") ? picture["data"] as IDictionary<string, object> : null;
			friend.pictureURL = pictureData != null && pictureData.ContainsKey("url") ? pictureData["url"] as string : null;

			friends.Add(friend);
		}
		return friends;
	}

	#endregion

	#region Friends and pictures

	/// <summary>
	/// The opponent as a Facebook friend of the player, or null when the opponent is none.
	/// </summary>
	public FacebookFriend OpponentFBFriend(Spitfire.Game game)
	{
		RuzzleUser opponent = game.Opponent;
		if (opponent == null || string.IsNullOrEmpty(opponent.facebookId))
		{
			return null;
		}
		return s_friends.Find(friend => friend.id == opponent.facebookId);
	}

	public void LoadPictureFromURL(string url, Action<Texture> callback)
	{
		StartCoroutine(LoadPicture(url, callback));
	}

	private IEnumerator LoadPicture(string url, Action<Texture> callback)
	{
		WWW www = new WWW(url, null, null);
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("Facebook picture " + url + ": " + www.error);
			yield break;
		}
		callback(www.texture);
	}

	#endregion
}
