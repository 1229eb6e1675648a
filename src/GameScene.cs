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
	static Transform s_prefabs;

	// Views pushed over the screen beneath them.
	static readonly Type[] s_modalViews =
	{
		typeof(GamePausePopupController), typeof(InfoPopupController), typeof(RateUsController), typeof(LevelUpController),
		typeof(TeamPromoteDemotePopup), typeof(TeamRewardPopup),
	};

	static readonly Type[] s_views =
	{
		typeof(AboutController), typeof(AchievementDetailsController), typeof(BeatFriendController), typeof(BlockedUserListController),
		typeof(ChatController), typeof(ChooseOpponentController), typeof(ClassicGameSummaryController), typeof(FacebookInvitesController),
		typeof(InvitedListController), typeof(LanguagePickerViewController), typeof(NewGameController), typeof(PlayerDetailController),
		typeof(PlayerStatsController), typeof(ReplayController), typeof(RuzzleFriendsController),
		typeof(SelectAvatarController), typeof(SettingsAccountController), typeof(SettingsMobileController), typeof(SettingsNotificationController),
		typeof(StatsController), typeof(TeamCreateViewController), typeof(TeamGameSummaryController),
		typeof(TeamInfoViewController), typeof(TeamInviteController), typeof(TeamTutorialController), typeof(TeamViewController),
		typeof(TournamentOverviewController), typeof(TournamentRewardController), typeof(TournamentTopListController),
		typeof(TournamentWelcomeController), typeof(TutorialController), typeof(TutorialViewController), typeof(WallpaperViewController),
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
		s_prefabs = SceneBuilder.Create("Prefabs").transform;
		s_prefabs.gameObject.SetActive(false);
		GameObject headerObject = SceneBuilder.Create("Header", s_canvas);
		HeaderController header = SceneBuilder.Add<HeaderController>(headerObject, "m_title", Part("Title", headerObject.transform, typeof(Text)));
		SceneBuilder.Share(header);
		GameObject wallet = SceneBuilder.Create("Wallet", headerObject.transform);
		SceneBuilder.Add<CoinCounter>(wallet, "m_coinText", Counter("Coins", wallet.transform));
		SceneBuilder.Add<InkCounter>(wallet, "m_inkText", Counter("Ink", wallet.transform));
		SceneBuilder.Add<ChipCounter>(wallet, "m_chipText", Counter("Chips", wallet.transform));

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
		ProfileView();
		ShopView();
		foreach (Type type in s_modalViews) View(type.Name, true, type);
		StorePopups();

		SceneBuilder.Add<AlertViewManagerNew>(SceneBuilder.Create("AlertViewManager", s_canvas));
		SceneBuilder.Add<RuzzleNavigationManager>(SceneBuilder.Create("NavigationManager"),
			"rootViewController", splash, "m_headerController", header);
		// Starts after the splash view has set up the server client that it listens to.
		Singleton(typeof(NotificationManager));
	}

	// My profile: four tabs, each a toggle (its second child the label) and a content.
	static void ProfileView()
	{
		RuzzleViewController view = View("ProfileController", false);
		Transform t = view.transform;
		GameObject moreLevels = Template("MoreLevelsPage", typeof(LayoutElement));
		foreach (string label in new[] { "Title", "Arrow", "Text" })
			Part(label, moreLevels.transform, typeof(Text));
		SceneBuilder.Share(SceneBuilder.Add<ProfileController>(view.gameObject,
			"statsContent", StatsContent("StatsContent", t),
			"rewardContent", Part("RewardsContent", t, typeof(RewardsContentContoller)),
			"achivementsContent", Part("AchievementsContent", t, typeof(AchievementsContentController)),
			"topListContent", Part("TopListContent", t, typeof(TopListContentController)),
			"statsButton", Tab("StatsButton", t), "rewardButton", Tab("RewardsButton", t),
			"achivementsButton", Tab("AchievementsButton", t), "topListButton", Tab("TopListButton", t)));
		RewardsContentContoller rewards = view.GetComponentInChildren<RewardsContentContoller>();
		rewards.pagingPrefab = Template("RewardsPage", typeof(LayoutElement));
		rewards.pagingMoreLevelsPrefab = moreLevels;
		rewards.tilePrefab = Template("RewardTile", typeof(Image), typeof(RewardTileController));
	}

	// The shop: its table's section header and feature cell prefabs.
	static void ShopView()
	{
		RuzzleViewController view = View(typeof(ShopViewController).Name, false);
		SceneBuilder.Share(SceneBuilder.Add<ShopViewController>(view.gameObject,
			"headerPrefab", Template("ShopHeaderCell", typeof(ShopHeaderCell)).GetComponent<ShopHeaderCell>(),
			"cellPrefab", Template("ShopCell", typeof(Image), typeof(ShopCellController)).GetComponent<ShopCellController>()));
	}

	// A wallet counter's label: a number from the start, animated as the wallet changes.
	static Text Counter(string name, Transform parent)
	{
		Text label = Part(name, parent, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>();
		label.text = "0";
		return label;
	}

	// The popups that sell coins, ink and chips, with their cell prefabs.
	static void StorePopups()
	{
		SceneBuilder.Share(SceneBuilder.Add<BuyCoinsController>(View(typeof(BuyCoinsController).Name, true).gameObject,
			"packPrefab", Template("CoinPack", typeof(Image), typeof(LayoutElement), typeof(CoinPackController))));
		GameObject inkCell = Template("InkCell", typeof(Image), typeof(LayoutElement), typeof(ShopCellController));
		SceneBuilder.Share(SceneBuilder.Add<BuyInkController>(View(typeof(BuyInkController).Name, true).gameObject,
			"inkPrefab", inkCell, "inRefillPrefab", inkCell));
		SceneBuilder.Share(SceneBuilder.Add<BuyChipsController>(View(typeof(BuyChipsController).Name, true).gameObject,
			"packPrefab", Template("ChipPack", typeof(Image), typeof(LayoutElement), typeof(ChipPackController))));
	}

	// Statistics pages, one a language: each a ProfileStatsView with its chart, data and game statistics cells.
	static GameObject StatsContent(string name, Transform parent)
	{
		GameObject page = Template("StatsPage", typeof(LayoutElement));
		SceneBuilder.Add<ProfileStatsView>(page, "chartPrefab", Template("ChartCell", typeof(ChartRankingProfileView)),
			"dataCellPrefab", Template("DataCell", typeof(RawImage), typeof(DataCellController)),
			"gameStatsPrefab", Template("GameStatisticsCell", typeof(GameStatisticsCellController)));
		GameObject content = SceneBuilder.Create(name, parent);
		SceneBuilder.Add<StatContentController>(content, "pagingPrefab", page);
		return content;
	}

	static Toggle Tab(string name, Transform parent)
	{
		GameObject go = Part(name, parent, typeof(Toggle));
		Part("Background", go.transform, typeof(Image));
		Part("Label", go.transform, typeof(Text));
		return go.GetComponent<Toggle>();
	}

	// A prefab of the scene: active, under an inactive holder, so that its copies start.
	static GameObject Template(string name, params Type[] components)
	{
		return Part(name, s_prefabs, components);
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
