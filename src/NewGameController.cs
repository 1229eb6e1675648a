/*
 * Handles the new-game screen's buttons. Three of them open friend-picking screens, one requests a
 * random opponent in the current language and returns to the previous view, and one builds a
 * practice game locally and starts it. The rest share the same localized invite text, which
 * includes the player's username, through an Android send intent, an sms: or mailto: URI, or a
 * Twitter post. Open pushes the view controller that Awake stored in a static field, so an
 * instance must have woken first.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenlera;
using Spitfire;

public class NewGameController: MonoBehaviour
{
	private static RuzzleViewController s_viewController;

	private GameBoard practiceGameBoard;
	
	public static void Open()
	{
		NavigationManager.Instance.Push(s_viewController);
	}
		
	void Awake() 
	{
		s_viewController = GetComponent<RuzzleViewController>();
	}

	public void FacebookButtonClicked()
	{
		FacebookInvitesController.Open();
	}

	public void RuzzleFriendsClicked()
	{
		RuzzleFriendsController.Open();
	}
	
	public void PreviousOpponentsClicked()
	{
		PreviousOpponentsController.Open();
	}
	
	public void GetRandomOpponent()
	{
		GameMethods.RequestRandomOpponent(FilePersistantManager.GetCurrentLanguage());
		NavigationManager.Instance.Pop();
	}
	
	public void PracticeModeClicked()
	{
		Game game;
		
		// A practice game needs only a language and a single empty round, and it is built here
		// rather than fetched.
		game = new Game () { 
			language = FilePersistantManager.GetCurrentLanguage(),
			rounds = new List<GameRound>(){ new GameRound() }
		};

		GameController.Open(game, AbstractGameController.GameMode.PracticeMode);
	}
	
	
	//*************************
	// Invite Friend methods
	//*************************
	
	
	public void SendWhatsAppMessage()
	{
		string subject = string.Empty;
		string body = string.Empty;
		string message = string.Format(LocalizationManager.Localize("NEW_GAME_TWITTER_TWEET_TEXT"), UserMethods.Player.usernameStripped);
		
		// Uses Unity's Java bridge, so this only works on Android. It fills an ACTION_SEND intent
		// with a plain-text type, an empty subject and the message, then starts it from Unity's
		// current activity; no package is set, so the intent is not tied to one app.
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"),subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity", intentObject);
	}
	
	public void SendTextMessage()
	{
		string number = string.Empty;
		string subject = string.Empty;
		string body = MyEscapeURL(string.Format(LocalizationManager.Localize("NEW_GAME_TWITTER_TWEET_TEXT"), UserMethods.Player.usernameStripped));
		
		// The Android form puts ?subject= before &body=, while the iOS form puts &body= straight
		// after the empty number, for example sms:&body=Hi%20Bob.
		if (Ruzzle.Environment.IsAndroid() == true)
		{
			// Android devices
			Application.OpenURL("sms:" + number + "?subject=" + subject + "&body=" + body);
		}
		else
		{
			// iPhone devices
			Application.OpenURL("sms:" + number + "&body=" + body);
		}
	}

	public void SendEmailMessage()
	{
		string mailto = string.Empty;
		string subject = MyEscapeURL(LocalizationManager.Localize("SHARE_RUZZLE_MESSAGE_CAPTION"));
		string body = MyEscapeURL(string.Format(LocalizationManager.Localize("NEW_GAME_TWITTER_TWEET_TEXT"), UserMethods.Player.usernameStripped));
		
		// With mailto empty, the URI has no recipient: mailto:?subject=...&body=...
		Application.OpenURL("mailto:" + mailto + "?subject=" + subject + "&body=" + body);
	}
	
	private string MyEscapeURL(string url)
	{
		return WWW.EscapeURL(url).Replace("+", "%20");
	}
	//*************************
	// Twitter Challenge method
	//*************************
	
	public void TwitterFollowersClicked()
	{
		// Does nothing when Twitter is unavailable. After a successful share the challenge
		// achievement is updated, and the detail popup shows if any achievements are newly
		// completed.
		if (SocialManager.Instance.IsTwitterAvailable() == true)
		{
			string message = string.Format(LocalizationManager.Localize("NEW_GAME_TWITTER_TWEET_TEXT"), UserMethods.Player.usernameStripped);
			
			SocialManager.Instance.TwitterShare(message, delegate(bool success){
				if (success)
				{
					Challenge.UpdateChallengeAchievement();
					if (AchievementMethods.newlyCompletedAchievements.Count > 0)
					{
						AchievementHelper.ShowAchievementDetailPopup();
					}
				}
			}, null, null);
		}
	}
}
