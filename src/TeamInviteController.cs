/*
 * Offers ways to invite people to a team from a pushed view. Two buttons open
 * TeamInviteFriendsController with true or false. A third button sends a plain-text share request
 * through Android. Open uses the view controller that Awake stored, so this component must have
 * woken first.
 */
using UnityEngine;
using Fenlera;
using Spitfire;
using UnityEngine.UI;

[RequireComponent (typeof (ViewController))]
public class TeamInviteController : MonoBehaviour {

   
	private static RuzzleViewController s_viewController;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);

    }

	void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
	
    }

    public void OnClickClose()
    {
        NavigationManager.Instance.Pop();
    }

    public void OnClickInviteRuzzleFriends()
    {
        TeamInviteFriendsController.Open(true);
    }

    public void OnClickInviteFacebookFriends()
    {
        TeamInviteFriendsController.Open(false);
    }

    /// <summary>
    /// Logs the interaction and builds a localized subject and a body that carries the player's
    /// username. It then hands an ACTION_SEND intent of type text/plain to Unity's current
    /// activity, so the system routes it to an app that accepts text. After that the view closes.
    /// These calls go through the Android Java bridge, so this path runs only on an Android device.
    /// </summary>
    public void OnClickInviteFriends()
    {
    
		
		DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "TeamInviteView", "NativeInviteFriendsToRuzzle", "1");
		
		string subject = LocalizationManager.Localize("Download Rumble");
		string title = string.Empty;
		string body = string.Format(LocalizationManager.Localize("NEW_GAME_TWITTER_TWEET_TEXT"), UserMethods.Player.usernameStripped);
		
		
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
		intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
		intentObject.Call<AndroidJavaObject>("setType", "text/plain");
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
		intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);
		AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
		currentActivity.Call("startActivity",intentObject);
		
		OnClickClose();
	}
}
