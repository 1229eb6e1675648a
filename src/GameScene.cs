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
		typeof(BuyCoinsController), typeof(BuyInkController), typeof(BuyChipsController), typeof(TeamPromoteDemotePopup),
	};

	static readonly Type[] s_views =
	{
		typeof(AboutController), typeof(AchievementDetailsController), typeof(BeatFriendController), typeof(BlockedUserListController),
		typeof(ChatController), typeof(ClassicGameSummaryController), typeof(FacebookInvitesController),
		typeof(InvitedListController), typeof(LanguagePickerViewController), typeof(NewGameController), typeof(PlayerDetailController),
		typeof(PlayerStatsController), typeof(ProfileController), typeof(ReplayController), typeof(RuzzleFriendsController),
		typeof(SelectAvatarController), typeof(SettingsAccountController), typeof(SettingsMobileController), typeof(SettingsNotificationController),
		typeof(ShopViewController), typeof(StatsController), typeof(TeamInfoViewController),
		typeof(TeamInviteController), typeof(TeamTutorialController),
		typeof(TournamentOverviewController), typeof(TournamentRewardController), typeof(TournamentTopListController),
		typeof(TutorialController), typeof(TutorialViewController), typeof(WallpaperViewController),
		typeof(TeamSettingsController), typeof(TeamMemberInfoController),
	};

	[RuntimeInitializeOnLoadMethod]
	public static void Load()
	{
		SceneBuilder.Add<EventSystem>(SceneBuilder.Create("EventSystem"));
		GameObject world = SceneBuilder.Create("WorldScripts");
		world.SetActive(false);
		AvatarFlagResources art = SceneBuilder.Add<AvatarFlagResources>(world,
			"teamplayGradientTopColors", new[] { Color.white, Color.white, Color.white }, "teamplayGradientBotColors", new[] { Color.black, Color.black, Color.black });
		// Blank art under the names and in the numbers that the team views read.
		SceneBuilder.Set(art, "teamAvatars", Sprites(art.defaultTeamAvatar, "teamplay_shirt_set_01_", 4));
		SceneBuilder.Set(art, "divisionIcons", Sprites(art.defaultTeamAvatar, "division_", 3));
		SceneBuilder.Set(art, "divisionTrophyIcons", Sprites(art.defaultTeamAvatar, "division_trophy_", 3));
		world.SetActive(true);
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

		RuzzleViewController main = View("MainView", false, typeof(MainViewController), typeof(PullToRefreshController),
			typeof(ToggleUserImage), typeof(DashboardEventHandler), typeof(AdsBannerController));
		SceneBuilder.Add<MainTableViewContoller>(main.gameObject);

		GameOverController gameOver = View("GameOverView", false, typeof(GameOverController)).GetComponent<GameOverController>();
		View("GameView", false).gameObject.AddComponent<AdsInterstitialController>();
		SceneBuilder.Add<GameController>(GameObject.Find("GameView"));
		foreach (Type type in s_views) View(type.Name, false, type);
		foreach (Type type in s_modalViews) View(type.Name, true, type);
		TeamViews();

		SceneBuilder.Add<AlertViewManagerNew>(SceneBuilder.Create("AlertViewManager", s_canvas));
		SceneBuilder.Add<RuzzleNavigationManager>(SceneBuilder.Create("NavigationManager"),
			"rootViewController", splash, "m_headerController", header);
		// Starts after the splash view has set up the server client that it listens to.
		Singleton(typeof(NotificationManager));
	}

	// The team and tournament views with the prefabs of their rows and cards, and their boosters.
	static void TeamViews()
	{
		GameObject teamCell = Part("TeamCell", null, typeof(Image), typeof(TeamLeagueCellController));
		Controller(typeof(TeamJoinViewController), false, "m_cellPrefab", teamCell);
		Controller(typeof(TeamSelectShirtController), false, "m_prefab", Part("ShirtButton", null, typeof(AvatarButtonController)));
		Controller(typeof(TeamCreateViewController), false, "m_saveButton", Part("SaveButton", null, typeof(Image), typeof(Button)));
		Controller(typeof(TeamRewardPopup), true, "cellPrefab", teamCell);

		GameObject friend = Part("FriendCell", null, typeof(Image), typeof(UserCellController));
		Part("Label", friend.GetComponent<UserCellController>().playButton.transform, typeof(Text));
		Controller(typeof(TeamInviteFriendsController), false, "friendPrefab", friend.GetComponent<UserCellController>());

		RuzzleViewController team = View("TeamViewController", false);
		GameObject league = SceneBuilder.Create("LeagueContent", team.transform);
		SceneBuilder.Add<LeagueViewController>(league, "m_cellPrefab", teamCell);
		GameObject tabs = SceneBuilder.Create("TopButtons", team.transform);
		GameObject left = Part("LeftButton", tabs.transform, typeof(Image), typeof(LayoutElement));
		GameObject right = Part("RightButton", tabs.transform, typeof(Image), typeof(LayoutElement));
		TopBarButtonsController topButtons = SceneBuilder.Add<TopBarButtonsController>(tabs, "leftButton", left, "rightButton", right,
			"leftButtonText", Part("Text", left.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>(),
			"rightButtonText", Part("Text", right.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>());
		SceneBuilder.Share(SceneBuilder.Add<TeamViewController>(team.gameObject, "myTeamContent", Part("MyTeamContent", team.transform, typeof(TeamInfoController)),
			"leaugeContent", league, "topButtonsController", topButtons));

		Controller(typeof(ChooseOpponentController), false, "opponentCardPrefab", Part("OpponentCard", null, typeof(TeamMemberCardController)),
			"spinningLoaderPrefab", SceneBuilder.Create("SpinningLoader"));
		RuzzleViewController summary = View("TeamGameSummaryController", false);
		GameObject boosters = SceneBuilder.Create("TeamBoosters", summary.transform);
		SceneBuilder.Add<TeamBoostersController>(boosters, "teamHelpBooster", Part("TeamHelpBooster", boosters.transform, typeof(BoosterButton)));
		SceneBuilder.Share(SceneBuilder.Add<TeamGameSummaryController>(summary.gameObject, "teamHelpBoostersController", boosters.GetComponent<TeamBoostersController>(),
			"timeBoosterButton", Booster(summary.transform, Spitfire.CommerceMethods.TimeBoostProductName)));

		RuzzleViewController welcome = View("TournamentWelcomeController", false);
		SceneBuilder.Share(SceneBuilder.Add<TournamentWelcomeController>(welcome.gameObject,
			"timeBoosterButton", Booster(welcome.transform, Spitfire.CommerceMethods.TimeBoostProductName),
			"bonusBoosterButton", Booster(welcome.transform, Spitfire.CommerceMethods.BonusBoostProductName)));
	}

	// A booster's button, selling the product of that name.
	static BoosterButton Booster(Transform parent, string product)
	{
		return SceneBuilder.Add<BoosterButton>(Part(product, parent, typeof(Image), typeof(Button)), "m_boosterName", product);
	}

	static void Controller(Type type, bool modal, params object[] fields)
	{
		SceneBuilder.Share(SceneBuilder.Add(View(type.Name, modal).gameObject, type, fields));
	}

	static Sprite[] Sprites(Sprite blank, string prefix, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = UnityEngine.Object.Instantiate(blank);
			sprites[i].name = prefix + i;
		}
		return sprites;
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

	// An alert prefab: inactive and outside the canvas, copied by AlertViewManagerNew to show it.
	static T Prefab<T>() where T : Component
	{
		GameObject go = SceneBuilder.Create(typeof(T).Name);
		go.SetActive(false);
		return SceneBuilder.Add<T>(go);
	}
}
