/*
 * Drives Facebook sign-in for the login screen. A tap starts a login through FacebookIntegration.
 * A successful result with no existing session then signs in to the game server with the Facebook
 * user id and token. The server callback either opens the main menu or registers a username: the
 * first word of the profile name, or the first name the server suggests when a name is taken.
 * Registration reports through a second callback that opens the tutorial instead. The
 * loginInProgress flag is shared across these steps to block repeated taps.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FacebookLogin : MonoBehaviour {

	private FacebookIntegration facebookIntegration;

	public LoginViewController loginViewController;

	private bool loginInProgress;

	// Use this for initialization
	void Start () {
		// Requires a scene object tagged "Facebook" that carries FacebookIntegration; without one,
		// this line throws when the component starts.
		facebookIntegration = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookIntegration>();
	}

	/// <summary>
	/// Guards against double taps while a login is running; the flag is cleared when the Facebook
	/// login fails or in the sign-in callback.
	/// </summary>
	public void LoginWithFacebookClicked()
	{
		if (loginInProgress)
		{
			return;
		}

		loginInProgress = true;
		facebookIntegration.Login(OnFacebookLoggedIn);
	}

	/// <summary>
	/// Server sign-in is attempted only after a Facebook login and when not already logged in.
	/// </summary>
	private void OnFacebookLoggedIn(bool success)
	{
		if (!success)
		{
			loginInProgress = false;
		}
		else if (!Spitfire.UserMethods.IsLoggedIn)
		{
			Spitfire.UserMethods.LoginWithFacebook(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, LoggedInSpitfireCallback);
		}
	}

	void LoggedInSpitfireCallback (DavinciConnector.SessionUser user, DavinciConnector.Error error)
	{
		if (error != null)
		{
			// An unknown username means the Facebook account has no server user yet. A name is
			// registered from the profile when the profile has loaded, and the flag records that
			// the account still lacks a username.
			if (DavinciConnector.Utils.IsServerError (error, "unknown username")) {
				Debug.Log ("unknown username");
				if (FacebookIntegration.profile != null)
				{
                    SetUsernameFromFBName();
				}
				facebookIntegration.userDontHaveUsername = true;
			} else if (DavinciConnector.Utils.IsServerError (error, "user already exists")) {
				Debug.Log ("Choose another username and try again...");
				// A taken name: the error body carries suggested names, and the first of them is
				// registered.
				SelectUsernameFromSuggestions(error);
			} else {
				Debug.Log ("Something went wrong (normally connection issues)...");
			}

		} 
		else
		{

			Debug.Log ("Sessions are set and you are ready to go");
			Spitfire.DavinciEvents.LogEvent(global::Spitfire.Event.GuiInteraction, "FBLoginDone", string.Empty , string.Empty);


            base.GetComponent<LoginViewController>().GotoMainMenu();
			facebookIntegration.userDontHaveUsername = false;

			// Friend ids queued from Facebook app requests start games once a player exists. The
			// list is cleared so the same requests do not start games again on a later sign-in.
			if (FacebookIntegration.facebookIdsAppRequests.Count > 0 &&
			    Spitfire.UserMethods.Player != null)
			{
				Spitfire.GameMethods.AutoCreateGame(
					FacebookIntegration.facebookIdsAppRequests,
					FilePersistantManager.GetCurrentLanguage());
				FacebookIntegration.facebookIdsAppRequests.Clear();
			}
		}

		// Reached on every outcome, so a failed sign-in lets the button be tapped again.
		loginInProgress = false;
	}

    /// <summary>
    /// Handles the reply to a username registration with the same error branches as sign-in. A
    /// taken name therefore registers the next first suggestion, which reports back through this
    /// same callback. Success opens the tutorial rather than the main menu and does not touch
    /// loginInProgress.
    /// </summary>
    private void RegisterFacebookUserSpitfireCallback (DavinciConnector.SessionUser user, DavinciConnector.Error error)
	{
		if (error != null)
		{
			
			if (DavinciConnector.Utils.IsServerError (error, "unknown username")) {
				Debug.Log ("unknown username");
				if (FacebookIntegration.profile != null)
				{
                    SetUsernameFromFBName();
				}
				facebookIntegration.userDontHaveUsername = true;
			} else if (DavinciConnector.Utils.IsServerError (error, "user already exists")) {
				Debug.Log ("Choose another username and try again...");
                SelectUsernameFromSuggestions(error);
			} else {
				Debug.Log ("Something went wrong (normally connection issues)...");
			}

		} 
		else
		{
			
			Debug.Log ("Sessions are set and you are ready to go");
			facebookIntegration.userDontHaveUsername = false;
			TutorialController.Open(true, false);
            
			if (FacebookIntegration.facebookIdsAppRequests.Count > 0 &&
			    Spitfire.UserMethods.Player != null)
			{
				Spitfire.GameMethods.AutoCreateGame(
					FacebookIntegration.facebookIdsAppRequests, 
					FilePersistantManager.GetCurrentLanguage());
				FacebookIntegration.facebookIdsAppRequests.Clear();
			}
		}
	}

    public void SelectUsernameFromSuggestions(DavinciConnector.Error error) {
        // The explicit cast throws if the error is not a ServerError. Its description must be a
        // JSON array of strings with at least one entry, since entry 0 is used without a check.
        var serverError = (DavinciConnector.ServerError)error;
        string serverDescription = serverError.ServerDescription;
        List<string> usernameSuggestions = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(serverDescription);

        Spitfire.UserMethods.RegisterUsernameToFacebook(usernameSuggestions[0],
            Facebook.Unity.AccessToken.CurrentAccessToken.UserId, 
            Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, RegisterFacebookUserSpitfireCallback);
    }

    public void SetUsernameFromFBName()
    {
        string nameFB = FacebookIntegration.profile["name"];
        if (string.IsNullOrEmpty(nameFB))
        {
            nameFB = "RuzzleMaster test";
        }
        // Keeps the text before the first space: "Anna Lee" has its space at 4 and becomes "Anna".
        // A name with no space (IndexOf gives -1) or one starting with a space (index 0) is used
        // unchanged.
        var indexOfName = nameFB.IndexOf(' ');
        if (indexOfName < nameFB.Length && indexOfName > 0)
        {
           nameFB = nameFB.Remove(indexOfName);
           nameFB = nameFB.Replace(" ",string.Empty);
        }
        Spitfire.UserMethods.RegisterUsernameToFacebook(nameFB,
            Facebook.Unity.AccessToken.CurrentAccessToken.UserId, 
            Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, RegisterFacebookUserSpitfireCallback);
    }
}
