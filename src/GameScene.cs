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
		typeof(TournamentWelcomeController), typeof(TutorialController), typeof(TutorialViewController), typeof(WallpaperViewController),
		typeof(TeamJoinViewController), typeof(TeamSelectShirtController), typeof(TeamSettingsController), typeof(TeamMemberInfoController),
		typeof(TeamInviteFriendsController), typeof(PreviousOpponentsController),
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

		// The dashboard: its game list is a scroll view whose content takes copies of the cell prefabs.
		Transform prefabs = SceneBuilder.Create("DashboardPrefabs").transform;
		prefabs.gameObject.SetActive(false);
		GameObject gameCell = Part("GameCard", prefabs, typeof(Image), typeof(LayoutElement));
		SceneBuilder.Add<GameCardCellController>(gameCell, "levelStar", Labelled("LevelStar", gameCell.transform, typeof(Image)).GetComponent<Image>(),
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
		foreach (Type type in s_modalViews) View(type.Name, true, type);

		// The cells of the lists of players to invite: a row's button has its label as first child.
		GameObject genericCell = Part("GenericUserCell", prefabs, typeof(Image));
		SceneBuilder.Add<GenericUserCellController>(genericCell, "playButton", Labelled("PlayButton", genericCell.transform, typeof(Button)).GetComponent<Button>());
		GameObject userCell = Part("UserCell", prefabs, typeof(Image));
		SceneBuilder.Add<UserCellController>(userCell, "playButton", Labelled("PlayButton", userCell.transform, typeof(Button)).GetComponent<Button>());
		foreach (MonoBehaviour list in new MonoBehaviour[] { UnityEngine.Object.FindObjectOfType<InvitedListController>(), UnityEngine.Object.FindObjectOfType<PreviousOpponentsController>() })
			SceneBuilder.Set(list, "cellPrefab", genericCell.GetComponent<GenericUserCellController>());
		foreach (MonoBehaviour list in new MonoBehaviour[] { UnityEngine.Object.FindObjectOfType<RuzzleFriendsController>(), UnityEngine.Object.FindObjectOfType<FacebookInvitesController>() })
		{
			SceneBuilder.Set(list, "friendPrefab", userCell.GetComponent<UserCellController>());
			SceneBuilder.Set(list, "headerPrefab", Part("HeaderCell", prefabs, typeof(HeaderCellController)).GetComponent<HeaderCellController>());
		}
		SceneBuilder.Set(UnityEngine.Object.FindObjectOfType<RuzzleFriendsController>(), "searchPrefab", Part("SearchCell", prefabs, typeof(Image), typeof(SearchFieldCellController)).GetComponent<SearchFieldCellController>());
		SceneBuilder.Set(UnityEngine.Object.FindObjectOfType<FacebookInvitesController>(), "loadingPrefab", Part("LoadingCell", prefabs, typeof(EmptyCellController)).GetComponent<EmptyCellController>());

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

	// An object whose first child is its label.
	static GameObject Labelled(string name, Transform parent, params Type[] components)
	{
		GameObject go = Part(name, parent, components);
		Part("Text", go.transform, typeof(Text));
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
