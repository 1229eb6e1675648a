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
	static GameObject s_tilePrefab;
	static Transform s_prefabs;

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
		typeof(TeamInviteFriendsController),
	};

	[RuntimeInitializeOnLoadMethod]
	public static void Load()
	{
		SceneBuilder.Add<EventSystem>(SceneBuilder.Create("EventSystem"));
		GameObject camera = SceneBuilder.Create("Main Camera");
		camera.tag = "MainCamera";
		SceneBuilder.Add<Camera>(camera);
		GameObject world = SceneBuilder.Create("WorldScripts");
		SceneBuilder.Add<AvatarFlagResources>(world);
		GameObject results = SceneBuilder.Create("GameResultData");
		results.tag = "GameResultData";
		SceneBuilder.Share(SceneBuilder.Add<GameResultData>(results));
		GameObject facebook = SceneBuilder.Create("Facebook");
		facebook.tag = "Facebook";
		SceneBuilder.Add<FacebookIntegration>(facebook);
		foreach (Type type in new[] { typeof(SpitfireGameObject), typeof(LocalizationManager), typeof(AdTracker),
			typeof(AndroidPermissions), typeof(AndroidFileStorageResolver), typeof(RuzzleIABManager),
			typeof(RuzzleSocial), typeof(ExceptionHandler), typeof(AdjustMultiplatform), typeof(IncomingCallManager), typeof(DashboardController) })
			Singleton(type);

		// The sound clips, each named after the field that plays it.
		var sounds = new System.Collections.Generic.List<object>();
		foreach (string sound in new[] { "startSound", "endSound", "errorSound", "repeatSound", "correctSound1", "correctSound2", "correctSound3",
			"clickSound1", "clickSound2", "clickSound3", "clickSound4", "clickSound5", "clickSound6", "clickSound7", "tickSound1", "tickSound2", "tileHit", "levelUp" })
			sounds.AddRange(new object[] { sound, sound });
		sounds.AddRange(new object[] { "audioClips", sounds.Where((o, i) => i % 2 == 0).Cast<string>().ToArray() });
		SceneBuilder.Add<SoundPlayer>(SceneBuilder.Create("SoundPlayer"), sounds.ToArray());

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

		GameObject prefabs = SceneBuilder.Create("Prefabs");
		prefabs.SetActive(false);
		s_prefabs = prefabs.transform;
		s_tilePrefab = ActivePrefab<TileController>();
		RuzzleViewController gameOverView = View("GameOverView", false);
		var meters = new System.Collections.Generic.List<object>();
		foreach (string meter in new[] { "experienceMeter", "accuracyMeter", "longestWordMeter", "inkGanedMeter", "swipeDistanceMeter", "bestWordMeter" })
			meters.AddRange(new object[] { meter, Meter(meter, gameOverView.transform) });
		GameOverController gameOver = SceneBuilder.Add<GameOverController>(gameOverView.gameObject,
			"m_boardController", Board("Board", gameOverView.transform),
			"m_gameOverStats", SceneBuilder.Add<GameOverStats>(SceneBuilder.Create("Stats", gameOverView.transform), meters.ToArray()));
		SceneBuilder.Share(gameOver);
		RuzzleViewController gameView = View("GameView", false);
		gameView.gameObject.AddComponent<AdsInterstitialController>();
		BoardController board = Board("Board", gameView.transform);
		SceneBuilder.Add<BoardInputController>(board.gameObject);
		WordController word = SceneBuilder.Add<WordController>(SceneBuilder.Create("WordController", gameView.transform));
		SceneBuilder.Set(board, "wordController", word);
		SceneBuilder.Set(word.commentController, "wordController", word);
		SceneBuilder.Set(board, "gameController", SceneBuilder.Add<GameController>(gameView.gameObject,
			"boardController", board, "wordController", word, "wordControllerPosition", word.transform));
		RuzzleViewController replay = View("ReplayController", false);
		SceneBuilder.Share(SceneBuilder.Add<ReplayController>(replay.gameObject, "boardController", Board("Board", replay.transform),
			"opponentBoardController", Board("OpponentBoard", replay.transform),
			"playerPortrait", PlayerData("PlayerPortrait", replay.transform), "opponentPortrait", PlayerData("OpponentPortrait", replay.transform)));
		RuzzleViewController stats = View("StatsController", false);
		GameObject mini = Part("MiniBoard", stats.transform, typeof(GridLayoutGroup));
		((RectTransform)mini.transform).sizeDelta = new Vector2(400f, 400f);
		BoardMiniController miniBoard = SceneBuilder.Add<BoardMiniController>(mini, "tilePrefab", ActivePrefab<TileMiniController>(), "parentContent", mini);
		SceneBuilder.Share(SceneBuilder.Add<StatsController>(stats.gameObject, "m_boardMiniController", miniBoard,
			"m_foundWordsText", Part("FoundWordsText", stats.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>(),
			"m_allWordsText", Part("AllWordsText", stats.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>(),
			"m_tableViewController", SceneBuilder.Add<StatsTableViewController>(Part("TableView", stats.transform, typeof(LayoutElement)), "boardMiniController", miniBoard)));
		RuzzleViewController summary = View("ClassicGameSummaryController", false);
		Transform bottom = SceneBuilder.Create("Bottom", summary.transform).transform;
		SceneBuilder.Share(SceneBuilder.Add<ClassicGameSummaryController>(summary.gameObject, "roundController1", Round("Round1", summary.transform),
			"roundController2", Round("Round2", summary.transform), "roundController3", Round("Round3", summary.transform),
			"mySide", PlayerData("MySide", summary.transform), "opponentSide", PlayerData("OpponentSide", summary.transform),
			"gameSummaryBottomController", SceneBuilder.Add<GameSummaryBottomController>(bottom.gameObject,
				"playButton", Labelled("PlayButton", bottom, typeof(Button)).GetComponent<Button>(),
				"resignButton", Labelled("ResignButton", bottom, typeof(Button)).GetComponent<Button>(),
				"rematchButton", Labelled("RematchButton", bottom, typeof(Button)).GetComponent<Button>())));
		RuzzleViewController chat = View("ChatController", false);
		SceneBuilder.Share(SceneBuilder.Add<ChatController>(chat.gameObject, "cellPrefabLeft", ChatCell("ChatCellLeft", ChatController.CellKind.LeftCell),
			"cellPrefabRight", ChatCell("ChatCellRight", ChatController.CellKind.RightCell), "cellPrefabDayStamp", ChatCell("ChatCellDayStamp", ChatController.CellKind.DayStampCell)));
		foreach (Type type in s_views)
			if (type != typeof(ReplayController) && type != typeof(StatsController) && type != typeof(ClassicGameSummaryController) && type != typeof(ChatController))
				View(type.Name, false, type);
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

	// A 4x4 board: its tiles laid out by its grid, their lines under the line holder.
	static BoardController Board(string name, Transform parent)
	{
		GameObject go = Part(name, parent, typeof(GridLayoutGroup));
		((RectTransform)go.transform).sizeDelta = new Vector2(400f, 400f);
		return SceneBuilder.Add<BoardController>(go, "tilePrefab", s_tilePrefab, "parentContent", go, "lineHolder", SceneBuilder.Create("Lines", parent));
	}

	// An object whose first child is its label.
	static GameObject Labelled(string name, Transform parent, params Type[] components)
	{
		GameObject go = Part(name, parent, components);
		Part("Text", go.transform, typeof(Text));
		return go;
	}

	// A player's name, picture, score and level star (with its number as the star's first child).
	static PlayerDataController PlayerData(string name, Transform parent)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		return SceneBuilder.Add<PlayerDataController>(go, "levelStar", Labelled("LevelStar", go.transform, typeof(Image)).GetComponent<Image>());
	}

	// A round of the summary: its score bar (the left bar first), the two lines shown before it
	// is played, and the scores and word counts found by name.
	static RoundController Round(string name, Transform parent)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		GameObject slider = Part("Slider", go.transform, typeof(Slider));
		Part("LeftBar", slider.transform, typeof(Image));
		GameObject notYetPlayed = Part("NotYetPlayed", go.transform);
		Part("Current", notYetPlayed.transform, typeof(Text));
		Part("Other", notYetPlayed.transform, typeof(Text));
		GameObject scores = Part("Scores", go.transform);
		foreach (string label in new[] { "LeftScore", "LeftNumberOfWords", "RightScore", "RightNumberOfWords" })
			Part(label, scores.transform, typeof(Text));
		return SceneBuilder.Add<RoundController>(go, "slidergameObject", slider, "notYetPlayed", notYetPlayed, "hideForResignGame", scores);
	}

	// A prefab whose copies start active: active itself, under an inactive holder outside the canvas.
	static GameObject ActivePrefab<T>() where T : Component
	{
		GameObject go = SceneBuilder.Create(typeof(T).Name, s_prefabs);
		SceneBuilder.Add<T>(go);
		return go;
	}

	// A bar of the round's results: its slider with the fill that pops.
	static GameOverStatController Meter(string name, Transform parent)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		Slider slider = Part("Slider", go.transform, typeof(Slider)).GetComponent<Slider>();
		slider.fillRect = (RectTransform)SceneBuilder.Create("Fill", slider.transform).transform;
		return SceneBuilder.Add<GameOverStatController>(go, "slider", slider);
	}

	// A chat bubble prefab, with the event its height changes are reported through.
	static ChatCellController ChatCell(string name, ChatController.CellKind kind)
	{
		return SceneBuilder.Add<ChatCellController>(SceneBuilder.Create(name, s_prefabs), "cellKind", kind,
			"onCellHeightChanged", new ChatCellController.CellHeightChangedEvent());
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
