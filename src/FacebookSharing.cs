/*
 * Sends app-request invitations whose data payload carries a team-play flag and team id, shares
 * link posts for a best word or an unlocked achievement, and posts a "beat" action and a
 * full-screen screenshot through the Graph API. The static publishActions flag is state shared by
 * the last two paths: each checks it first and, while it is false, runs the publish-permission
 * login. That login sets the flag on success and then calls back into the share. The screenshot is
 * captured in a coroutine on a caller-supplied MonoBehaviour, because it has to wait for the end
 * of the frame.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using Spitfire;
public class FacebookSharing
{
	/// <summary>
	/// Process-wide; it starts false and only AskForPublishPermissions sets it, to true, after a
	/// login without error. Nothing here resets it.
	/// </summary>
	public static bool publishActions = false;

	public delegate void PublishActionsCallback(bool publishActions);


	/// <summary>
	/// Shared callback for every app request, and it only logs. A "cancelled" key in the
	/// deserialized raw result is checked before a "request" key.
	/// </summary>
	private static FacebookDelegate<IAppRequestResult> s_RequestCallback = delegate (IAppRequestResult result) {
		if (result != null) {
			Dictionary<string, object> responseObject =
				Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			if (responseObject == null)
				return;
			object obj = new object();
			if (responseObject.TryGetValue ("cancelled", out obj))
				Debug.Log ("Request cancelled");
			else if (responseObject.TryGetValue ("request", out obj))
				Debug.Log ("Request sent");		
		}
    };

	public static void SendToSpecificFriend (string[] recipient)
	{
		// A plain invite is marked by teamplay false and teamId 0. The team variant sends true and
		// the real id, and both become the request's JSON data field.
		MethodArguments methodArguments = new MethodArguments ();
		methodArguments.AddPrimative<bool> ("teamplay", false);
		methodArguments.AddPrimative<int> ("teamId", 0);
		SendAppRequest (recipient, LocalizationManager.Localize("Got 2 minutes? Let's play together!"), methodArguments.ToJsonString (), LocalizationManager.Localize("Invite friends to play Ruzzle!"));
	}

	public static void SendTeamPlayToSpecificFriend (string[] recipient, long teamId)
	{
		MethodArguments methodArguments = new MethodArguments ();
		methodArguments.AddPrimative<bool> ("teamplay", true);
		methodArguments.AddPrimative<long> ("teamId", teamId);
		SendAppRequest (recipient, LocalizationManager.Localize("Got 2 minutes? Let's play together!"), methodArguments.ToJsonString (), LocalizationManager.Localize("Invite friends to play Ruzzle!"));
	}
	
	private static void SendAppRequest (string[] recipient, string message, string data, string title)
	{
		// With an empty recipient array nothing is sent and only a log line results.
		if (recipient.Length > 0) {
			// The three nulls leave the optional request arguments unset.
			FB.AppRequest (message, recipient, null, null, null, data, title, s_RequestCallback);
		} else {
			Debug.Log ("Error");
		}
	}
	
	public static void PostBestWordOnFBWall (string bestWord, int nbrOfWords)
	{
		// The word count goes into the link title and the best word into its description.
		FB.ShareLink (new System.Uri ("http://www.wordgame.example"), 
		          string.Format (LocalizationManager.Localize("I found {0} words in 2 minutes."), nbrOfWords), 
		          string.Format (LocalizationManager.Localize("{0} was my best word. Challenge me!"), bestWord), 
		          new System.Uri ("https://assets.wordgame.example/share/FBshare.png"));
	}

	public static void ShareAchievementUnlocked(Achievement achievement, string description, string title){
		// The localized title is upper-cased. The icon name uses the achievement name in lower
		// case, so "FirstWin" gives achievement_icon_firstwin.png.
		FB.ShareLink (new System.Uri ("http://www.wordgame.example"), 
		          string.Format(LocalizationManager.Localize("ACHIEVEMENT_SHARE_FACEBOOK"), title).ToUpper(), 
		              description, 
		          new System.Uri ("http://web.wordgame.example/facebook/img/achievements/achievement_icon_"+ achievement.name.ToLower() +".png"));
	}

	public static void BeatFBFriendOpenGraph(string message, string friendID){
		// Without the permission it asks first and posts only if the callback reports true, so a
		// declined login posts nothing.
		if (!FacebookSharing.publishActions) {
			AskForPublishPermissions((result)=>{
				if(result)
					ShareBeatFriendOpenGraph(message, friendID);
			});
		} else {
			ShareBeatFriendOpenGraph(message, friendID);
		}
	}
	
	private static void ShareBeatFriendOpenGraph(string message, string friendID){
		Dictionary<string, string> args = new Dictionary<string, string> ();
		args ["profile"] = friendID;
		args["fb:explicitly_shared"] = "true";
		args["message"] = message;
		// The action path's namespace is chosen by comparing the app id with a fixed string. Both
		// branches post the same arguments and only log the raw result.
		if(Facebook.Unity.FB.AppId.Equals("YOUR_STAGING_FACEBOOK_APP_ID")){
			FB.API ("/me/ruzzlestaging:beat", HttpMethod.POST, delegate(IGraphResult r) {
				Debug.Log ("Result: " + r.RawResult);
			}, args);
		} else {
			FB.API ("/me/rumble_app:beat", HttpMethod.POST, delegate(IGraphResult r) {
				Debug.Log ("Result: " + r.RawResult);
			}, args);
		}
	}

	public static void AskForPublishPermissions(PublishActionsCallback callback = null){
		var perms = new List< string >(){"publish_actions"};
		FB.LogInWithPublishPermissions(perms, delegate(ILoginResult response) {
			Debug.Log(response.RawResult);
			// The callback gets the flag's current value, so a failed login that follows an
			// earlier success still reports true.
			if (response.Error != null)
				Util.LogError(response.RawResult);
			else
				FacebookSharing.publishActions = true;
			if (callback != null)
				callback(FacebookSharing.publishActions);
		});
	}

	/// <summary>
	/// The static class cannot run coroutines itself, so the caller's MonoBehaviour hosts the
	/// capture.
	/// </summary>
	public static void ShareScreenShot(MonoBehaviour instance){
		if (!FacebookSharing.publishActions) {
			AskForPublishPermissions((result)=>{
				if(result)
					instance.StartCoroutine(TakeScreenshot());
			});
		} else {
			instance.StartCoroutine(TakeScreenshot());
		}
	}

	private static IEnumerator TakeScreenshot(){
		// ReadPixels must wait until the frame has finished rendering, or it would capture an
		// incomplete back buffer.
		yield return new WaitForEndOfFrame();
		
		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		UnityEngine.Object.Destroy(tex);

		var wwwForm = new WWWForm();
		// The PNG bytes go out as a multipart "image" field with a fixed file name and a fixed
		// message.
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		wwwForm.AddField("message", "herp derp.  I did a thing!  Did I do this right?");
		
		FB.API("me/photos", HttpMethod.POST, delegate(IGraphResult result) {
			Debug.Log(result.RawResult);
			// Logging order: error text first, then raw text, then a texture-only response.
			if (!string.IsNullOrEmpty(result.Error)) {
				Debug.Log(result.Error);
			} else if (!string.IsNullOrEmpty(result.RawResult)) {
				Debug.Log(result.RawResult);
			} else if (result.Texture != null) {
				Debug.Log("Success - Failed to display details since response was a texture");
			} else {
				Debug.Log(result.RawResult);
			}
		}, wwwForm);
	}
}
