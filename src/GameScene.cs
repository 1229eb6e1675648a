/*
 * The game's one scene, as the scene file builds it in the editor: the objects that scripts find
 * by type, name or tag, the alert prefabs, the header, and every view (a RuzzleViewController, its
 * activator and its controllers) under the canvas. All views start active, so each Awake sets its
 * static view controller; NavigationManager then hides all but the root, the splash view. Fields
 * that the scene file sets are given by name, references to the scene's objects are shared, and the
 * engine fills the rest.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fenlera;

public static class GameScene
{
	static Transform s_canvas;
	static AlertViewNew s_choiceAlert;
	static AlertViewNew s_singleAlert;

	// Views pushed over the screen beneath them.
	static readonly Type[] s_modalViews =
	{
		typeof(GamePausePopupController), typeof(InfoPopupController), typeof(RateUsController), typeof(LevelUpController),
		typeof(BuyCoinsController), typeof(BuyInkController), typeof(BuyChipsController), typeof(TeamPromoteDemotePopup), typeof(TeamRewardPopup),
	};

	static readonly Type[] s_views =
	{
		typeof(AboutController), typeof(AchievementDetailsController), typeof(BeatFriendController), typeof(BlockedUserListController),
		typeof(ChatController), typeof(ChooseOpponentController), typeof(ClassicGameSummaryController), typeof(FacebookInvitesController),
		typeof(InvitedListController), typeof(LanguagePickerViewController), typeof(NewGameController), typeof(PlayerDetailController),
		typeof(PlayerStatsController), typeof(ProfileController), typeof(ReplayController), typeof(RuzzleFriendsController),
		typeof(SelectAvatarController), typeof(SettingsAccountController), typeof(SettingsMobileController), typeof(SettingsNotificationController),
		typeof(ShopViewController), typeof(StatsController), typeof(TeamCreateViewController), typeof(TeamGameSummaryController),
		typeof(TeamInfoViewController), typeof(TeamInviteController), typeof(TeamTutorialController), typeof(TeamViewController),
		typeof(TournamentOverviewController), typeof(TournamentRewardController), typeof(TournamentTopListController),
		typeof(TournamentWelcomeController), typeof(TutorialViewController), typeof(WallpaperViewController),
		typeof(TeamJoinViewController), typeof(TeamSelectShirtController), typeof(TeamSettingsController), typeof(TeamMemberInfoController),
		typeof(TeamInviteFriendsController),
	};

	[RuntimeInitializeOnLoadMethod]
	public static void Load()
	{
		SceneBuilder.Add<EventSystem>(SceneBuilder.Create("EventSystem"));
		GameObject world = SceneBuilder.Create("WorldScripts");
		SceneBuilder.Add<AvatarFlagResources>(world);
		GameObject results = SceneBuilder.Create("GameResultData");
		results.tag = "GameResultData";
		SceneBuilder.Share(SceneBuilder.Add<GameResultData>(results));
		GameObject facebook = SceneBuilder.Create("Facebook");
		facebook.tag = "Facebook";
		SceneBuilder.Add<FacebookIntegration>(facebook);
		foreach (Type type in new[] { typeof(SpitfireGameObject), typeof(LocalizationManager), typeof(SoundPlayer), typeof(AdTracker),
			typeof(AndroidPermissions), typeof(AndroidFileStorageResolver), typeof(RuzzleIABManager),
			typeof(RuzzleSocial), typeof(ExceptionHandler), typeof(AdjustMultiplatform), typeof(IncomingCallManager), typeof(DashboardController) })
			Singleton(type);

		s_choiceAlert = Prefab<MessageChoiceAlertView>();
		s_singleAlert = Prefab<SingleButtonAlertView>();
		MultipleChoiceAlertView multipleChoiceAlert = Prefab<MultipleChoiceAlertView>();
		s_canvas = SceneBuilder.Create("Canvas").transform;
		GameObject headerObject = SceneBuilder.Create("Header", s_canvas);
		HeaderController header = SceneBuilder.Add<HeaderController>(headerObject, "m_title", Part("Title", headerObject.transform, typeof(Text)));
		SceneBuilder.Share(header);

		RuzzleViewController splash = View("SplashView", false, typeof(RuzzleSplashController));
		RuzzleViewController login = View("LoginView", false);
		Transform panels = login.transform;
		GameObject usernamePanel = Panel("LoginWithRuzzleAccount", panels);
		GameObject registerPanel = Panel("RegisterRuzzleAccount", panels);
		GameObject forgotPanel = Panel("ForgotPassword", panels);
		LoginViewController loginController = SceneBuilder.Add<LoginViewController>(login.gameObject,
			"m_mainButtonsView", Panel("MainButtons", panels).GetComponent<CanvasGroup>(),
			"m_loginWithRuzzleAccountView", usernamePanel.GetComponent<CanvasGroup>(),
			"m_registerRuzzleAccountView", registerPanel.GetComponent<CanvasGroup>(),
			"m_forgotPasswordView", forgotPanel.GetComponent<CanvasGroup>());
		SceneBuilder.Share(loginController);
		SceneBuilder.Add<FacebookLogin>(login.gameObject, "loginViewController", loginController);
		SceneBuilder.Add<UsernameLoginView>(usernamePanel, "loginViewController", loginController);
		SceneBuilder.Add<RegisterUserViewController>(registerPanel, "loginViewController", loginController,
			"m_usernamePopupPrefab", multipleChoiceAlert);
		SceneBuilder.Add<ResetPasswordLoginView>(forgotPanel);

		// The tutorial's two page rows, the snapper's scroll content.
		RuzzleViewController tutorial = View(typeof(TutorialController).Name, false);
		GameObject snapper = Part("Pages", tutorial.transform, typeof(ScrollViewSnapper));
		SceneBuilder.Share(SceneBuilder.Add<TutorialController>(tutorial.gameObject, "m_snapper", snapper.GetComponent<ScrollViewSnapper>(),
			"m_tutorialContainer", Pages("TutorialPages", snapper.transform, 5), "m_tutorialCoinsInkContainer", Pages("CoinsInkPages", snapper.transform, 6)));

		RuzzleViewController main = View("MainView", false, typeof(MainViewController), typeof(PullToRefreshController),
			typeof(ToggleUserImage), typeof(DashboardEventHandler));
		SceneBuilder.Add<MainTableViewContoller>(main.gameObject);
		SceneBuilder.Add<AdsBannerController>(main.gameObject, "m_bannerPlacement", "dashboard");

		GameOverController gameOver = View("GameOverView", false, typeof(GameOverController)).GetComponent<GameOverController>();
		View("GameView", false).gameObject.AddComponent<AdsInterstitialController>();
		SceneBuilder.Add<GameController>(GameObject.Find("GameView"));
		foreach (Type type in s_views) View(type.Name, false, type);
		// Leaving a round's summary shows an interstitial.
		SceneBuilder.Add<AdsInterstitialController>(GameObject.Find("ClassicGameSummaryController"), "showAdOnBack", true);
		SceneBuilder.Add<AdsInterstitialController>(GameObject.Find("TeamGameSummaryController"), "showAdOnBack", true);
		foreach (Type type in s_modalViews) View(type.Name, true, type);

		SceneBuilder.Add<AlertViewManagerNew>(SceneBuilder.Create("AlertViewManager", s_canvas));
		SceneBuilder.Add<RuzzleNavigationManager>(SceneBuilder.Create("NavigationManager"),
			"rootViewController", splash, "m_headerController", header);
		// Starts after the splash view has set up the server client that it listens to.
		Singleton(typeof(NotificationManager));
	}

	static Component Singleton(Type type)
	{
		return SceneBuilder.Add(SceneBuilder.Create(type.Name), type);
	}

	static RuzzleViewController View(string name, bool modal, params Type[] controllers)
	{
		GameObject go = SceneBuilder.Create(name, s_canvas);
		RuzzleViewController view = SceneBuilder.Add<RuzzleViewController>(go, "isModal", modal,
			"m_confirmationPopupPrefab", s_choiceAlert, "m_noChoicePopupPrefab", s_singleAlert);
		if (!modal)
			SceneBuilder.Add<RuzzleSlideActivator>(go);
		foreach (Type type in controllers)
			SceneBuilder.Share(SceneBuilder.Add(go, type));
		return view;
	}

	// An object of the scene with the components that the scripts expect on it.
	static GameObject Part(string name, Transform parent, params Type[] components)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		foreach (Type type in components)
			SceneBuilder.Add(go, type);
		return go;
	}

	static GameObject Panel(string name, Transform parent)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		SceneBuilder.Add<CanvasGroup>(go);
		return go;
	}

	static GameObject Pages(string name, Transform parent, int count)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		for (int i = 0; i < count; i++)
			SceneBuilder.Create("Page" + (i + 1), go.transform);
		return go;
	}

	// An alert prefab: inactive and outside the canvas, copied by AlertViewManagerNew to show it.
	static T Prefab<T>() where T : Component
	{
		GameObject go = SceneBuilder.Create(typeof(T).Name);
		go.SetActive(false);
		return SceneBuilder.Add<T>(go);
	}
}
