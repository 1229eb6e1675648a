/*
 * The game's one scene, as the scene file builds it in the editor: the objects that scripts find
 * by type, name or tag, the alert prefabs, the header, and every view (a RuzzleViewController, its
 * activator and its controllers) under the canvas. All views start active, so each Awake sets its
 * static view controller; NavigationManager then hides all but the root, the splash view. Fields
 * that the scene file sets are given by name, references to the scene's objects are shared, and the
 * engine fills the rest.
 */
using System;
using System.Linq;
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
		typeof(BuyCoinsController), typeof(BuyInkController), typeof(BuyChipsController), typeof(TeamPromoteDemotePopup), typeof(TeamRewardPopup),
	};

	static readonly Type[] s_views =
	{
		typeof(AboutController), typeof(GameStatisticsController), typeof(BeatFriendController), typeof(BlockedUserListController),
		typeof(ChatController), typeof(ChooseOpponentController), typeof(ClassicGameSummaryController), typeof(FacebookInvitesController),
		typeof(InvitedListController), typeof(LanguagePickerViewController), typeof(NewGameController), typeof(PlayerStatsController), typeof(ReplayController), typeof(RuzzleFriendsController),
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
		AvatarFlagResources avatarsAndFlags = SceneBuilder.Add<AvatarFlagResources>(world);
		// A flag for each board language.
		avatarsAndFlags.flags = Array.ConvertAll(new int[Enum.GetValues(typeof(BoardConstants.Language)).Length], i => UnityEngine.Object.Instantiate(avatarsAndFlags.defaultAvatar));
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

		// The dashboard: its game list is a scroll view whose content takes copies of the cell prefabs.
		Transform prefabs = SceneBuilder.Create("DashboardPrefabs").transform;
		prefabs.gameObject.SetActive(false);
		GameObject gameCell = Part("GameCard", prefabs, typeof(Image), typeof(LayoutElement));
		SceneBuilder.Add<GameCardCellController>(gameCell, "levelStar", Labelled("LevelStar", gameCell.transform).AddComponent<Image>(),
			"lastUpdated", Labelled("LastUpdated", gameCell.transform), "chatNotification", Labelled("ChatNotification", gameCell.transform));
		GameObject refreshCell = Part("PullToRefresh", prefabs, typeof(LayoutElement));
		refreshCell.GetComponent<LayoutElement>().preferredHeight = 100f;
		SceneBuilder.Add<PullToRefreshCell>(refreshCell, "refreshArrow", Part("Arrow", refreshCell.transform, typeof(Image), typeof(Shadow)).GetComponent<Image>());
		RuzzleViewController main = View("MainView", false, typeof(DashboardEventHandler), typeof(AdsBannerController));
		PullToRefreshController pullToRefresh = SceneBuilder.Add<PullToRefreshController>(main.gameObject, "pullToRefreshCell", refreshCell.GetComponent<PullToRefreshCell>());
		// The list and the view point at each other: both are set up before the view wakes.
		main.gameObject.SetActive(false);
		GameObject scroll = Part("GameList", main.transform, typeof(ScrollRect));
		RectTransform content = SceneBuilder.Create("Content", scroll.transform).GetComponent<RectTransform>();
		scroll.GetComponent<ScrollRect>().content = content;
		MainTableViewContoller table = scroll.AddComponent<MainTableViewContoller>();
		MainViewController mainController = SceneBuilder.Add<MainViewController>(main.gameObject, "m_tableView", table,
			"m_profileImage", SceneBuilder.Add<ToggleUserImage>(main.gameObject), "m_teamPlayRibbon", Labelled("TeamPlayRibbon", main.transform).GetComponentInChildren<Text>(),
			"m_chatNotifiationTeamPlay", Labelled("TeamChatBadge", main.transform));
		SceneBuilder.Share(mainController);
		object[] tableFields = { "m_parentContent", content, "m_pullToRefreshController", pullToRefresh, "m_mainViewController", mainController,
			"m_gameCellPrefab", gameCell, "m_refreshPrefab", refreshCell, "m_headerPrefab", Part("Header", prefabs, typeof(HeaderCellController)),
			"m_footerPrefab", Part("Footer", prefabs, typeof(FooterContoller)) };
		for (int i = 0; i < tableFields.Length; i += 2)
			SceneBuilder.Set(table, (string)tableFields[i], tableFields[i + 1]);
		main.gameObject.SetActive(true);

		GameOverController gameOver = View("GameOverView", false, typeof(GameOverController)).GetComponent<GameOverController>();
		View("GameView", false).gameObject.AddComponent<AdsInterstitialController>();
		SceneBuilder.Add<GameController>(GameObject.Find("GameView"));
		foreach (Type type in s_views) View(type.Name, false, type);
		ProfileView();
		PlayerDetailView();
		SceneBuilder.Set(GameObject.Find("SelectAvatarController").GetComponent<SelectAvatarController>(), "prefab",
			Template("AvatarButton", typeof(Image), typeof(Button), typeof(AvatarButtonController)));
		// A user's row: its button's label first.
		GameObject userCell = Template("UserCell", typeof(Image));
		GameObject userButton = Part("PlayButton", userCell.transform, typeof(Image), typeof(Button));
		Part("Label", userButton.transform, typeof(Text));
		SceneBuilder.Set(GameObject.Find("BlockedUserListController").GetComponent<BlockedUserListController>(), "friendPrefab",
			SceneBuilder.Add<UserCellController>(userCell, "playButton", userButton.GetComponent<Button>()));
		// A language's row: its toggle first, then its name; the toggles share the list's group.
		LanguagePickerViewController picker = GameObject.Find("LanguagePickerViewController").GetComponent<LanguagePickerViewController>();
		picker.languagePrefab = Template("LanguageCell", typeof(Button));
		Part("Toggle", picker.languagePrefab.transform, typeof(Toggle));
		Part("Name", picker.languagePrefab.transform, typeof(Text));
		SceneBuilder.Add<ToggleGroup>(picker.scrollViewContent);
		SceneBuilder.Add<ScrollRect>(picker.scrollView);
		GameObject achievementPage = Template("AchievementPage", typeof(LayoutElement));
		Part("Icon", Part("IconFrame", achievementPage.transform).transform, typeof(Image));
		Part("Title", achievementPage.transform, typeof(Text));
		Part("Description", achievementPage.transform, typeof(Text));
		SceneBuilder.Share(SceneBuilder.Add<AchievementDetailsController>(View("AchievementDetailsController", false).gameObject, "pagePrefab", achievementPage));
		foreach (Type type in s_modalViews) View(type.Name, true, type);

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
		TopBarButtonsController topBar = TopBar();
		GameObject moreLevels = Template("MoreLevelsPage", typeof(LayoutElement));
		foreach (string label in new[] { "Title", "Arrow", "Text" })
			Part(label, moreLevels.transform, typeof(Text));
		SceneBuilder.Share(SceneBuilder.Add<ProfileController>(view.gameObject,
			"statsContent", StatsContent("StatsContent", t),
			"rewardContent", Part("RewardsContent", t, typeof(RewardsContentContoller)),
			"achivementsContent", Content<AchievementsContentController>("AchievementsContent", t, topBar, "achievementPrefab", AchievementCell()),
			"topListContent", Content<TopListContentController>("TopListContent", t, topBar,
				"userPrefab", Template("TopListCell", typeof(RawImage), typeof(TopListCellController)).GetComponent<TopListCellController>()),
			"statsButton", Tab("StatsButton", t), "rewardButton", Tab("RewardsButton", t),
			"achivementsButton", Tab("AchievementsButton", t), "topListButton", Tab("TopListButton", t)));
		RewardsContentContoller rewards = view.GetComponentInChildren<RewardsContentContoller>();
		rewards.pagingPrefab = Template("RewardsPage", typeof(LayoutElement), typeof(GridLayoutGroup));
		rewards.pagingMoreLevelsPrefab = moreLevels;
		rewards.tilePrefab = Template("RewardTile", typeof(Image), typeof(RewardTileController));
	}

	// Another player's page: their statistics and the play, add and block buttons, each with its label first.
	static void PlayerDetailView()
	{
		RuzzleViewController view = View("PlayerDetailController", false);
		Transform t = view.transform;
		var fields = new object[] { "statsContent", StatsContent("StatsContent", t).GetComponent<StatContentController>() }.ToList();
		foreach (string holder in new[] { "playHolder", "addHolder", "blockHolder" })
		{
			GameObject button = Part(holder, t, typeof(Image), typeof(Button));
			Part("Label", button.transform, typeof(Text));
			fields.AddRange(new object[] { holder, button });
		}
		SceneBuilder.Share(SceneBuilder.Add<PlayerDetailController>(view.gameObject, fields.ToArray()));
	}

	// Statistics pages, one a language: each a ProfileStatsView with its chart, data and game statistics cells.
	static GameObject StatsContent(string name, Transform parent)
	{
		GameObject page = Template("StatsPage", typeof(LayoutElement));
		GameObject chart = Template("ChartCell");
		GameObject dates = Part("XAxisLabels", chart.transform);
		for (int i = 0; i < 5; i++)
			Part("Date" + i, dates.transform, typeof(Text));
		SceneBuilder.Add<ChartRankingProfileView>(chart, "xAxisLabels", dates);
		SceneBuilder.Add<ProfileStatsView>(page, "chartPrefab", chart,
			"dataCellPrefab", Template("DataCell", typeof(RawImage), typeof(DataCellController)),
			"gameStatsPrefab", Template("GameStatisticsCell", typeof(GameStatisticsCellController)));
		GameObject content = SceneBuilder.Create(name, parent);
		SceneBuilder.Add<StatContentController>(content, "pagingPrefab", page);
		return content;
	}

	static GameObject Content<T>(string name, Transform parent, TopBarButtonsController topBar, params object[] fields) where T : Component
	{
		GameObject go = SceneBuilder.Create(name, parent);
		SceneBuilder.Add(go, typeof(T), new object[] { "topButtonsPrefab", topBar }.Concat(fields).ToArray());
		return go;
	}

	// An achievement's row: the icon, or the greyed icon when not completed, and a dot a level.
	static AchievementsCellController AchievementCell()
	{
		GameObject cell = Template("AchievementCell", typeof(RawImage));
		GameObject notCompleted = Part("NotCompleted", cell.transform);
		Part("Icon", notCompleted.transform, typeof(Image));
		GameObject dots = Part("Indicators", cell.transform);
		return SceneBuilder.Add<AchievementsCellController>(cell, "notCompleted", notCompleted, "indicatorParent", dots,
			"indicators", Array.ConvertAll(new int[5], i => Part("Indicator" + i, dots.transform, typeof(Image))));
	}

	// A cell of two tabs, each an image with its label (a Text with a Shadow) first.
	static TopBarButtonsController TopBar()
	{
		GameObject bar = Template("TopBarButtons");
		GameObject left = Part("LeftButton", bar.transform, typeof(Image), typeof(LayoutElement));
		GameObject right = Part("RightButton", bar.transform, typeof(Image), typeof(LayoutElement));
		return SceneBuilder.Add<TopBarButtonsController>(bar, "leftButton", left, "rightButton", right,
			"leftButtonText", Part("Text", left.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>(),
			"rightButtonText", Part("Text", right.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>());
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

	// An object with a child Text, as the cells' badges and labels have.
	static GameObject Labelled(string name, Transform parent)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		Part("Text", go.transform, typeof(Text));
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
