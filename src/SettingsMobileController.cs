/*
 * Runs the main settings screen, which holds the sound and social-login toggles and leads to the
 * account, notification, blocked-user, about, rating, tutorial and level-up screens. It also opens
 * social pages and a support e-mail, and offers developer tools that appear only in development
 * builds. Awake caches the view controller in a static field for Open and sets the section titles
 * once. OnWillShow refreshes the logged-in name, the widgets and the toggle states every time the
 * screen appears. The social integration found in Awake is reused for logins started from the
 * toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;
using DavinciConnector;
using Facebook.Unity;

using DUtility = DavinciConnector.Utils;

using Fenlera.Localization;

[RequireComponent(typeof(ViewController))]
public class SettingsMobileController : MonoBehaviour {

    [SerializeField]
    private GameObject developerHolder;

    [SerializeField]
    private SettingsWidgetsController m_widgetsController;

    private int time;
    private int level;

    public Toggle facebookToggle;
    public Toggle soundToggle;

    public Text accountSettings;

    public Text titleSettings;
    public Text titleSocial;
    public Text titleWidgets;
    public Text titleHelp;

    private FacebookIntegration facebook;
    private bool halfResolution;

    public GameObject notificationSettingsButton;

    /// <summary>
    /// Static so Open can push this screen; it is set in Awake, so Open needs this object to have
    /// awoken first.
    /// </summary>
    private static ViewController s_viewController;

    /// <summary>
    /// Starts true, so the first click hides the meter.
    /// </summary>
    private bool fpsMeterVisible = true;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    void Awake()
    {
        s_viewController = GetComponent<ViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShow;
        // Needs an object tagged Facebook with a FacebookIntegration component in the scene when
        // this awakes.
        facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookIntegration>();

        titleSettings.text = LocalizationManager.Localize("Settings").ToUpper();
        titleSocial.text = LocalizationManager.Localize("SETTINGS_SOCIAL_HEADER").ToUpper();
        titleWidgets.text = LocalizationManager.Localize("STORE_SECTION_WIDGETS_HEADER").ToUpper();
        titleHelp.text = LocalizationManager.Localize("Help").ToUpper();
    }

    void OnWillShow()
    {
        accountSettings.DoEmojiText(string.Format(LocalizationManager.Localize("Currently logged in as {0}"), UserMethods.Player.usernameStripped));

        m_widgetsController.OnWillShow();

        // Developer tools stay hidden outside the development environment.
        if (Ruzzle.Environment.IsDevelopment())
        {
            developerHolder.SetActive(true);
        }
        else
        {
            developerHolder.SetActive(false);
        }

        notificationSettingsButton.SetActive(true);

        // Setting isOn can fire onFacebookToggleChanged, which then makes no call because the
        // value already matches the login state.
        facebookToggle.isOn = FB.IsLoggedIn;
        soundToggle.isOn = FilePersistantManager.IsSoundOn();
    }

    void OnShow()
    {
        // Shows pending achievements only after the screen has fully appeared.
        if (AchievementMethods.newlyCompletedAchievements.Count > 0)
        {
            AchievementHelper.ShowAchievementDetailPopup();
        }
    }

    public void OnSoundButtonClicked(bool isOn)
    {
        // Persists the choice first, then mutes or unmutes the sound player at once.
        if (isOn)
        {
            FilePersistantManager.SetSoundOn();
            SoundPlayer.soundPlayerInstance.UnMute();
        }
        else
        {
            FilePersistantManager.SetSoundOff();
            SoundPlayer.soundPlayerInstance.Mute();
        }
    }

    #region  Settings Button Functions

    public void onClickAccountSettings()
    {
        SettingsAccountController.Open();
    }

    public void onClickNotificationsSettings()
    {
        SettingsNotificationController.Open();
    }

    public void onClickBlockedUsers()
    {
        BlockedUserListController.Open();
    }

    public void onClickConnectWithFacebook()
    {

    }

    public void onFacebookToggleChanged(bool isOn)
    {
        // Both checks compare the toggle with the real login state, so a change that already
        // matches it makes no call.
        if (isOn && !FB.IsLoggedIn)
        {
            facebook.Login(onFacebookLoginDone);
        }

        if (!isOn && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    public void onFacebookLoginDone(bool success)
    {
		if (!success)
		{
		    // Resetting the toggle fires onFacebookToggleChanged(false); while logged out that
		    // makes no call, so there is no loop.
		    facebookToggle.isOn = false;
	    }
    }

    public void onClickLikeUsOnFacebook()
    {
        Application.OpenURL("https://www.facebook.com/examplewordgame");
    }

    public void onClickFollowUsOnTwitter()
    {
        Application.OpenURL("https://twitter.com/examplewordgame");
    }

    public void onClickSendRuzzleToYourFriends()
    {
    }

    public void onClickAbout()
    {
        AboutController.Open();
    }

    public void onClickSupport()
    {
        string email = "support@wordgame.example";
        string subject = MyEscapeURL("Ruzzle Feedback");

        // The body lists user id, app version, device model and OS, and username, followed by
        // blank lines for the player's message.
        string body = MyEscapeURL(System.Environment.NewLine +
                      "UserId: " + UserMethods.Player.userId + System.Environment.NewLine +
                      "Version: " + TrackedBundleVersion.Current.version + System.Environment.NewLine +
                      "Device: " + SystemInfo.deviceModel + " " + SystemInfo.operatingSystem + System.Environment.NewLine +
                      "Username: " + UserMethods.Player.username + System.Environment.NewLine + System.Environment.NewLine);

        // Subject and body are escaped separately so spaces and line breaks survive inside the
        // mailto link.
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public void onClickGiveUsRating()
    {
        RateUsController.Open();
    }

    public void onClickTutorial()
    {
        // The achievement is updated before the tutorial opens.
        Noob.UpdateNoobAchievement();
        TutorialController.Open(false, false);
    }

    public void onClickLevelCoinsAndInk()
    {
        // Opens the same tutorial screen as onClickTutorial, but with the second flag true and no
        // achievement update.
        TutorialController.Open(false, true);
    }

    public void onClickShowLevelupView()
    {
        GameLevelConfiguration playerLevel = UserMethods.GetCurrentLevel();
        LevelUpController.Open(playerLevel.level, true);
    }

    public void onClickHideFpsMeter()
    {
        if (fpsMeterVisible) {
            // Only the first child of the object tagged fps is toggled, so the tagged object
            // itself stays active.
            GameObject.FindGameObjectWithTag("fps").transform.GetChild(0).gameObject.SetActive(false);
            fpsMeterVisible = false;
        } else {
            GameObject.FindGameObjectWithTag("fps").transform.GetChild(0).gameObject.SetActive(true);
            fpsMeterVisible = true;
        }
    }

    public void onClickCastException()
    {
        // Sends a non-fatal test exception to Crashlytics so error reporting can be checked from a
        // device.
        Fabric.Crashlytics.Crashlytics.ThrowNonFatal();
    }

    string MyEscapeURL(string url)
    {
                return WWW.EscapeURL(url).Replace("+","%20");
    }

    /// <summary>
    /// Alternates between halving and doubling the current size in full screen; halving uses
    /// integer division, so a width of 1081 becomes 540 and doubling gives 1080.
    /// </summary>
    public void HalfResolutionDeveloperTool()
    {
        if (halfResolution)
        {
            Screen.SetResolution(Screen.width * 2, Screen.height * 2, true);
            halfResolution = false;
        }
        else
        {
            Screen.SetResolution(Screen.width / 2, Screen.height / 2, true);
            halfResolution = true;
        }
    }

    #endregion

}
