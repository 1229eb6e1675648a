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
	static DashboardController s_dashboard;

	// Views pushed over the screen beneath them.
	static readonly Type[] s_modalViews =
	{
		typeof(GamePausePopupController), typeof(InfoPopupController), typeof(RateUsController),
		typeof(TeamPromoteDemotePopup),
	};

	static readonly Type[] s_views =
	{
		typeof(AboutController), typeof(BeatFriendController),
		typeof(LanguagePickerViewController), typeof(NewGameController),
		typeof(PlayerStatsController),
		typeof(SettingsAccountController), typeof(SettingsNotificationController),
		typeof(TeamInviteController), typeof(TeamTutorialController), typeof(TutorialIntroViewController), typeof(TeamSettingsController),
		typeof(TeamMemberInfoController),
	};

	[RuntimeInitializeOnLoadMethod]
	public static void Load()
	{
		SceneBuilder.Add<EventSystem>(SceneBuilder.Create("EventSystem"));
		// Prefabs wait under an inactive holder outside the canvas.
		s_prefabs = SceneBuilder.Create("Prefabs").transform;
		s_prefabs.gameObject.SetActive(false);
		GameObject camera = SceneBuilder.Create("Main Camera");
		camera.tag = "MainCamera";
		SceneBuilder.Add<Camera>(camera);
		GameObject world = SceneBuilder.Create("WorldScripts");
		world.SetActive(false);
		AvatarFlagResources art = SceneBuilder.Add<AvatarFlagResources>(world,
			"teamplayGradientTopColors", new[] { Color.white, Color.white, Color.white }, "teamplayGradientBotColors", new[] { Color.black, Color.black, Color.black });
		// Blank art under the names and in the numbers that the team views read.
		SceneBuilder.Set(art, "teamAvatars", Sprites(art.defaultTeamAvatar, "teamplay_shirt_set_01_", 4));
		SceneBuilder.Set(art, "divisionIcons", Sprites(art.defaultTeamAvatar, "division_", 3));
		SceneBuilder.Set(art, "divisionTrophyIcons", Sprites(art.defaultTeamAvatar, "division_trophy_", 3));
		// A flag for each board language.
		art.flags = Array.ConvertAll(new int[Enum.GetValues(typeof(BoardConstants.Language)).Length], i => UnityEngine.Object.Instantiate(art.defaultAvatar));
		world.SetActive(true);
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
		s_dashboard = UnityEngine.Object.FindObjectOfType<DashboardController>();
		SceneBuilder.Share(s_dashboard);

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

		// The tutorial's two page rows, the snapper's scroll content.
		RuzzleViewController tutorial = View(typeof(TutorialController).Name, false);
		GameObject snapper = Part("Pages", tutorial.transform, typeof(ScrollViewSnapper));
		SceneBuilder.Share(SceneBuilder.Add<TutorialController>(tutorial.gameObject, "m_snapper", snapper.GetComponent<ScrollViewSnapper>(),
			"m_tutorialContainer", Pages("TutorialPages", snapper.transform, 5), "m_tutorialCoinsInkContainer", Pages("CoinsInkPages", snapper.transform, 6)));

		// The dashboard: its game list is a scroll view whose content takes copies of the cell prefabs.
		GameObject gameCell = Part("GameCard", s_prefabs, typeof(Image), typeof(LayoutElement));
		SceneBuilder.Add<GameCardCellController>(gameCell, "levelStar", Labelled("LevelStar", gameCell.transform, typeof(Image)).GetComponent<Image>(),
			"lastUpdated", Labelled("LastUpdated", gameCell.transform), "chatNotification", Labelled("ChatNotification", gameCell.transform));
		GameObject refreshCell = Part("PullToRefresh", s_prefabs, typeof(LayoutElement));
		refreshCell.GetComponent<LayoutElement>().preferredHeight = 100f;
		SceneBuilder.Add<PullToRefreshCell>(refreshCell, "refreshArrow", Part("Arrow", refreshCell.transform, typeof(Image), typeof(Shadow)).GetComponent<Image>());
		RuzzleViewController main = View("MainView", false);
		DashboardMode(main, DashboardController.DashboardMode.Default);
		SceneBuilder.Add<AdsBannerController>(main.gameObject, "m_bannerPlacement", "dashboard");
		PullToRefreshController pullToRefresh = SceneBuilder.Add<PullToRefreshController>(main.gameObject, "pullToRefreshCell", refreshCell.GetComponent<PullToRefreshCell>());
		// The list and the view point at each other: both are set up before the view wakes.
		main.gameObject.SetActive(false);
		GameObject scroll = Part("GameList", main.transform, typeof(ScrollRect));
		RectTransform content = SceneBuilder.Create("Content", scroll.transform).GetComponent<RectTransform>();
		scroll.GetComponent<ScrollRect>().content = content;
		MainTableViewContoller table = scroll.AddComponent<MainTableViewContoller>();
		MainViewController mainController = SceneBuilder.Add<MainViewController>(main.gameObject, "m_tableView", table,
			"m_profileImage", SceneBuilder.Add<ToggleUserImage>(main.gameObject), "m_teamPlayRibbon", Labelled("TeamPlayRibbon", main.transform).GetComponentInChildren<Text>(true),
			"m_chatNotifiationTeamPlay", Labelled("TeamChatBadge", main.transform));
		SceneBuilder.Share(mainController);
		object[] tableFields = { "m_parentContent", content, "m_pullToRefreshController", pullToRefresh, "m_mainViewController", mainController,
			"m_gameCellPrefab", gameCell, "m_refreshPrefab", refreshCell, "m_headerPrefab", Part("Header", s_prefabs, typeof(HeaderCellController)),
			"m_footerPrefab", Part("Footer", s_prefabs, typeof(FooterContoller)) };
		for (int i = 0; i < tableFields.Length; i += 2)
			SceneBuilder.Set(table, (string)tableFields[i], tableFields[i + 1]);
		main.gameObject.SetActive(true);

		s_tilePrefab = ActivePrefab<TileController>();
		// The round's result, a modal over the round, and the level up after it leave the history: back from the statistics
		// returns to the summary, not to the results, which would send the round again.
		RuzzleViewController gameOverView = View("GameOverView", true);
		gameOverView.shouldKeepInHistory = false;
		var meters = new System.Collections.Generic.List<object>();
		foreach (string meter in new[] { "experienceMeter", "accuracyMeter", "longestWordMeter", "inkGanedMeter", "swipeDistanceMeter", "bestWordMeter" })
			meters.AddRange(new object[] { meter, Meter(meter, gameOverView.transform) });
		GameOverController gameOver = SceneBuilder.Add<GameOverController>(gameOverView.gameObject,
			"m_boardController", Board("Board", gameOverView.transform),
			"m_gameOverStats", SceneBuilder.Add<GameOverStats>(SceneBuilder.Create("Stats", gameOverView.transform), meters.ToArray()));
		SceneBuilder.Share(gameOver);
		DashboardMode(gameOverView, DashboardController.DashboardMode.Hidden);
		RuzzleViewController gameView = View("GameView", false);
		// The header shows the round's score, from 0.
		gameView.HeaderTitle = "0";
		gameView.shouldKeepInHistory = false;
		DashboardMode(gameView, DashboardController.DashboardMode.Game);
		// The round's end loads an interstitial; leaving its statistics for the summary shows it.
		SceneBuilder.Add<AdsInterstitialController>(gameView.gameObject);
		PlayedBoard<GameController>(gameView, "gamePauseView", Panel("GamePauseView", gameView.transform),
			"m_widgetController", SceneBuilder.Add<WidgetController>(SceneBuilder.Create("WidgetController", gameView.transform), "widgets", GameWidgets()));
		RuzzleViewController replay = View("ReplayController", false);
		SceneBuilder.Share(SceneBuilder.Add<ReplayController>(replay.gameObject, "boardController", Board("Board", replay.transform),
			"opponentBoardController", Board("OpponentBoard", replay.transform),
			"playerPortrait", PlayerData("PlayerPortrait", replay.transform), "opponentPortrait", PlayerData("OpponentPortrait", replay.transform),
			"storeCellToggler", StoreCell(replay.transform, Spitfire.GameFeature.Replay)));
		RuzzleViewController stats = View("StatsController", false);
		DashboardMode(stats, DashboardController.DashboardMode.Hidden);
		SceneBuilder.Add<AdsInterstitialController>(stats.gameObject, "showAdOnBack", true);
		GameObject mini = Part("MiniBoard", stats.transform, typeof(GridLayoutGroup));
		((RectTransform)mini.transform).sizeDelta = new Vector2(400f, 400f);
		BoardMiniController miniBoard = SceneBuilder.Add<BoardMiniController>(mini, "tilePrefab", ActivePrefab<TileMiniController>(), "parentContent", mini);
		SceneBuilder.Share(SceneBuilder.Add<StatsController>(stats.gameObject, "m_boardMiniController", miniBoard,
			"m_foundWordsText", Part("FoundWordsText", stats.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>(),
			"m_allWordsText", Part("AllWordsText", stats.transform, typeof(Text), typeof(Shadow)).GetComponent<Text>(),
			"m_tableViewController", SceneBuilder.Add<StatsTableViewController>(Part("TableView", stats.transform, typeof(LayoutElement)), "boardMiniController", miniBoard,
				"storeCellToggler", StoreCell(stats.transform, Spitfire.GameFeature.AllWords))));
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
		foreach (Type type in s_views) View(type.Name, false, type);
		TutorialView();
		ProfileView();
		ShopView();
		WallpaperView();
		SettingsView();
		PlayerDetailView();
		RuzzleViewController selectAvatar = View(typeof(SelectAvatarController).Name, false);
		SceneBuilder.Share(SceneBuilder.Add<SelectAvatarController>(selectAvatar.gameObject, "prefab",
			Template("AvatarButton", typeof(Image), typeof(Button), typeof(AvatarButtonController)),
			"storeCellToggler", StoreCell(selectAvatar.transform, Spitfire.GameFeature.AvatarPack1)));
		SceneBuilder.Set(GameObject.Find("SettingsAccountController").GetComponent<SettingsAccountController>(), "m_usernamePopupPrefab", multipleChoiceAlert);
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
		// The level-up view's animator and its three feature cards.
		RuzzleViewController levelUp = View(typeof(LevelUpController).Name, false, typeof(Animator));
		levelUp.shouldKeepInHistory = false;
		var cards = new System.Collections.Generic.List<LevelUpFeatureCardController>();
		for (int i = 1; i <= 3; i++)
			cards.Add(SceneBuilder.Add<LevelUpFeatureCardController>(SceneBuilder.Create("FeatureCard" + i, levelUp.transform)));
		SceneBuilder.Share(SceneBuilder.Add<LevelUpController>(levelUp.gameObject, "featureCards", cards));
		StorePopups();
		TeamViews();
		TournamentViews();

		// The cells of the lists of players to invite: a row's button has its label as first child.
		GameObject genericCell = Part("GenericUserCell", s_prefabs, typeof(Image));
		SceneBuilder.Add<GenericUserCellController>(genericCell, "playButton", Labelled("PlayButton", genericCell.transform, typeof(Button)).GetComponent<Button>());
		GameObject userCell = Part("UserCell", s_prefabs, typeof(Image));
		SceneBuilder.Add<UserCellController>(userCell, "playButton", Labelled("PlayButton", userCell.transform, typeof(Button)).GetComponent<Button>());
		UserCellController friendCell = userCell.GetComponent<UserCellController>();
		HeaderCellController headerCell = Part("HeaderCell", s_prefabs, typeof(HeaderCellController)).GetComponent<HeaderCellController>();
		EmptyCellController loadingCell = Part("LoadingCell", s_prefabs, typeof(EmptyCellController)).GetComponent<EmptyCellController>();
		Controller(typeof(BlockedUserListController), false, "friendPrefab", friendCell, "loadingPrefab", loadingCell);
		foreach (Type list in new[] { typeof(InvitedListController), typeof(PreviousOpponentsController) })
			Controller(list, false, "cellPrefab", genericCell.GetComponent<GenericUserCellController>());
		Controller(typeof(RuzzleFriendsController), false, "friendPrefab", friendCell, "headerPrefab", headerCell,
			"searchPrefab", Part("SearchCell", s_prefabs, typeof(Image), typeof(SearchFieldCellController)).GetComponent<SearchFieldCellController>());
		Controller(typeof(FacebookInvitesController), false, "friendPrefab", friendCell, "headerPrefab", headerCell, "loadingPrefab", loadingCell);

		SceneBuilder.Add<AlertViewManagerNew>(SceneBuilder.Create("AlertViewManager", s_canvas));
		SceneBuilder.Add<RuzzleNavigationManager>(SceneBuilder.Create("NavigationManager"),
			"rootViewController", splash, "m_headerController", header);
		// Starts after the splash view has set up the server client that it listens to.
		Singleton(typeof(NotificationManager));
	}

	// The team and tournament views with the prefabs of their rows and cards, and their boosters.
	static void TeamViews()
	{
		GameObject teamCell = Template("TeamCell", typeof(Image), typeof(TeamLeagueCellController));
		Controller(typeof(TeamJoinViewController), false, "m_cellPrefab", teamCell);
		Controller(typeof(TeamSelectShirtController), false, "m_prefab", Template("ShirtButton", typeof(AvatarButtonController)));
		RuzzleViewController create = View("TeamCreateViewController", false);
		SceneBuilder.Share(SceneBuilder.Add<TeamCreateViewController>(create.gameObject, "m_saveButton", Part("SaveButton", create.transform, typeof(Image), typeof(Button))));
		RuzzleViewController reward = View("TeamRewardPopup", true);
		TeamPodiumCell[] podium = new TeamPodiumCell[3];
		for (int i = 0; i < podium.Length; i++)
			podium[i] = SceneBuilder.Add<TeamPodiumCell>(SceneBuilder.Create("Podium" + i, reward.transform));
		SceneBuilder.Share(SceneBuilder.Add<TeamRewardPopup>(reward.gameObject, "cellPrefab", teamCell, "podiumCells", podium,
			"memberCellPrefab", Template("TeamMemberCell", typeof(Image), typeof(TeamMemberCellController)),
			"earningAmount", Part("EarningAmount", reward.transform, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"pathSystem", SceneBuilder.Add<PathParticleSystem>(Part("PathSystem", reward.transform, typeof(ParticleSystem)))));

		GameObject friend = Template("FriendCell", typeof(Image), typeof(UserCellController));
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
		SceneBuilder.Share(SceneBuilder.Add<TeamViewController>(team.gameObject, "myTeamContent", TeamInfo("MyTeamContent", team.transform).gameObject,
			"leaugeContent", league, "topButtonsController", topButtons));
		// Beside the chips' refill timer, a tooltip that tells how the chips refill.
		SceneBuilder.Add<InfoPopupButton>(Part("ChipsRefillInfo", team.transform, typeof(Image)), "message", "TEAM_CHIPS_REFILL_INFO");

		RuzzleViewController info = View("TeamInfoViewController", false);
		SceneBuilder.Share(SceneBuilder.Add<TeamInfoViewController>(info.gameObject, "teamContent", TeamInfo("TeamContent", info.transform)));

		RuzzleViewController opponents = View("ChooseOpponentController", false);
		GameObject betting = SceneBuilder.Create("Betting", opponents.transform);
		BettingButton[] bets = new BettingButton[3];
		for (int i = 0; i < bets.Length; i++)
			bets[i] = SceneBuilder.Add<BettingButton>(SceneBuilder.Create("Bet" + i, betting.transform));
		SceneBuilder.Share(SceneBuilder.Add<ChooseOpponentController>(opponents.gameObject, "opponentCardPrefab", Template("OpponentCard", typeof(TeamMemberCardController)),
			"spinningLoaderPrefab", Template("SpinningLoader", typeof(Image), typeof(SpinningLoaderController)),
			"m_bettingGroup", SceneBuilder.Add<BettingGroup>(betting, "m_arrayOfBettingValues", new[] { 10, 20, 50 }, "m_arrayOfButtons", bets)));

		RuzzleViewController summary = View("TeamGameSummaryController", false);
		GameObject boosters = SceneBuilder.Create("TeamBoosters", summary.transform);
		// The team help booster, sold as the server's team boost: bought, it deals a card for each member who may help.
		BoosterButton teamHelp = Booster(boosters.transform, "TeamBoostTeamHelp");
		GameObject[] cards = new GameObject[4];
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i] = Part("MemberCard" + i, boosters.transform, typeof(Button), typeof(CanvasGroup));
			Part("Back", cards[i].transform, typeof(Image));
			Part("Member", cards[i].transform, typeof(TeamMemberCardController));
		}
		SceneBuilder.Add<TeamBoostersController>(boosters, "teamHelpBooster", teamHelp.gameObject, "teamMemberCards", cards);
		Transform bottom = SceneBuilder.Create("Bottom", summary.transform).transform;
		SceneBuilder.Share(SceneBuilder.Add<TeamGameSummaryController>(summary.gameObject, "teamHelpBoostersController", boosters.GetComponent<TeamBoostersController>(),
			"timeBoosterButton", Booster(summary.transform, Spitfire.CommerceMethods.TimeBoostProductName),
			"teamHelpBoosterButton", teamHelp,
			"roundController1", Round("Round1", summary.transform), "roundController2", Round("Round2", summary.transform), "roundController3", Round("Round3", summary.transform),
			"mySide", PlayerData("MySide", summary.transform), "opponentSide", PlayerData("OpponentSide", summary.transform),
			"gameSummaryBottomController", SceneBuilder.Add<GameSummaryBottomController>(bottom.gameObject,
				"playButton", Labelled("PlayButton", bottom, typeof(Button)).GetComponent<Button>(),
				"resignButton", Labelled("ResignButton", bottom, typeof(Button)).GetComponent<Button>(),
				"rematchButton", Labelled("RematchButton", bottom, typeof(Button)).GetComponent<Button>())));
		// The result: the win panel splits the winnings and offers the claim; a loss or a draw shows its line.
		RuzzleViewController won = View("TeamGameWonPopup", true);
		Transform win = SceneBuilder.Create("WinPopup", won.transform).transform;
		GameObject claim = Part("ClaimButton", win, typeof(Image), typeof(Button));
		GameObject defeat = SceneBuilder.Create("DefeatPopup", won.transform), draw = SceneBuilder.Create("DrawPopup", won.transform);
		SceneBuilder.Share(SceneBuilder.Add<TeamGameWonPopup>(won.gameObject, "m_winPopup", win.gameObject, "m_defeatPopup", defeat, "m_drawPopup", draw,
			"teamname", Part("TeamName", win, typeof(Text)).GetComponent<Text>(), "splittingWinningsText", Part("SplittingWinnings", win, typeof(Text)).GetComponent<Text>(),
			"teamEarningAmount", Part("TeamEarningAmount", win, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"userEarningAmount", Part("UserEarningAmount", win, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"totalEarningAmount", Part("TotalEarningAmount", win, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"claimButton", claim.GetComponent<Button>(), "claimButtonText", Part("Text", claim.transform, typeof(Text)).GetComponent<Text>(),
			"m_defeatText", Part("Text", defeat.transform, typeof(Text)).GetComponent<Text>(), "m_drawText", Part("Text", draw.transform, typeof(Text)).GetComponent<Text>()));

		RuzzleViewController welcome = View("TournamentWelcomeController", false);
		SceneBuilder.Share(SceneBuilder.Add<TournamentWelcomeController>(welcome.gameObject,
			"timeBoosterButton", Booster(welcome.transform, Spitfire.CommerceMethods.TimeBoostProductName),
			"bonusBoosterButton", Booster(welcome.transform, Spitfire.CommerceMethods.BonusBoostProductName)));
	}

	// The tournament's standings, its overview of the player's day and its prize, with their rows.
	static void TournamentViews()
	{
		GameObject opponent = Template("TournamentOpponentCell", typeof(RawImage), typeof(TournamentOpponentCell));
		Controller(typeof(TournamentTopListController), false, "cellPrefab", opponent.GetComponent<TournamentOpponentCell>());
		RuzzleViewController overview = View("TournamentOverviewController", false);
		// The week's slider: a label a day.
		GameObject days = SceneBuilder.Create("DayLabels", overview.transform);
		for (int i = 1; i <= 7; i++)
			Part("Day" + i, days.transform, typeof(Text));
		SceneBuilder.Share(SceneBuilder.Add<TournamentOverviewController>(overview.gameObject, "dayLabels", days,
			"placeDaily", Part("PlaceDaily", overview.transform, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"scoreDaily", Part("ScoreDaily", overview.transform, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"placeTotal", Part("PlaceTotal", overview.transform, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"scoreTotal", Part("ScoreTotal", overview.transform, typeof(Text), typeof(AnimateLabel)).GetComponent<Text>(),
			"tableViewController", SceneBuilder.Add<TournamentTableViewController>(SceneBuilder.Create("Table", overview.transform), "cellPrefab", opponent),
			"timeBoosterButton", Booster(overview.transform, Spitfire.CommerceMethods.TimeBoostProductName),
			"bonusBoosterButton", Booster(overview.transform, Spitfire.CommerceMethods.BonusBoostProductName)));
		// A tournament round's statistics show the climb past the players near the player, an icon each.
		SceneBuilder.Set(UnityEngine.Object.FindObjectOfType<TournamentStatsViewController>(), "indicatorPrefab", Template("ClimbingIcon", typeof(TournamentClimbingIcon)));
		RuzzleViewController reward = View("TournamentRewardController", false);
		SceneBuilder.Share(SceneBuilder.Add<TournamentRewardController>(reward.gameObject,
			"tableViewController", SceneBuilder.Add<TournamentTableViewController>(SceneBuilder.Create("Table", reward.transform), "cellPrefab", opponent)));
	}

	// The dashboard's mode for a view, set each time the view shows.
	static void DashboardMode(RuzzleViewController view, DashboardController.DashboardMode mode)
	{
		var setMode = new DashboardEventHandler.DashboardModeEvent();
		setMode.AddListener(s_dashboard.SetMode);
		SceneBuilder.Add<DashboardEventHandler>(view.gameObject, "m_mode", mode, "m_setModeEvent", setMode);
	}

	// The round's widgets, hidden under the dashboard: its Game mode lists them (each shown when
	// its feature fills a widget slot), its Default and Hidden modes list none.
	static BaseWidgetController[] GameWidgets()
	{
		Transform parent = SceneBuilder.Create("Widgets", s_dashboard.transform).transform;
		GameObject[] items = Array.ConvertAll(new[] { "WordcountWidget", "SpeedometerWidget", "PeepingtomWidget", "FunkySpeedometerWidget" }, name =>
		{
			GameObject go = SceneBuilder.Create(name, parent);
			go.SetActive(false);
			return go;
		});
		BaseWidgetController[] widgets = { SceneBuilder.Add<WordcountWidgetController>(items[0]), SceneBuilder.Add<SpeedometerWidgetController>(items[1]),
			SceneBuilder.Add<PeepingtomWidgetController>(items[2], "leadingColor", Color.green, "losingColor", Color.red),
			SceneBuilder.Add<FunkySpeedometerWidgetController>(items[3], "bars", Enumerable.Range(0, 10).Select(i => Part("Bar" + i, items[3].transform, typeof(RawImage)).GetComponent<RawImage>()).ToList()) };
		Type option = typeof(DashboardController).GetNestedType("DashboardModeOption", System.Reflection.BindingFlags.NonPublic);
		DashboardController.DashboardMode[] modeList = { DashboardController.DashboardMode.Default, DashboardController.DashboardMode.Game, DashboardController.DashboardMode.Hidden };
		Array modes = Array.CreateInstance(option, modeList.Length);
		for (int i = 0; i < modeList.Length; i++)
		{
			object config = Activator.CreateInstance(option);
			SceneBuilder.Set(config, "mode", modeList[i]);
			SceneBuilder.Set(config, "items", modeList[i] == DashboardController.DashboardMode.Game ? items : new GameObject[0]);
			modes.SetValue(config, i);
		}
		SceneBuilder.Set(s_dashboard, "m_dashboardConfigurations", modes);
		SceneBuilder.Set(s_dashboard, "m_widgetParent", parent);
		return widgets;
	}

	// The shop cell floating over what a feature unlocks while it is locked.
	static FloatingStoreCellToggler StoreCell(Transform parent, Spitfire.GameFeature feature)
	{
		FloatingStoreCellToggler toggler = SceneBuilder.Add<FloatingStoreCellToggler>(SceneBuilder.Create("StoreCell", parent), "feature", feature,
			"shopCellPrefab", Template("FloatingShopCell", typeof(Image), typeof(LayoutElement), typeof(ShopCellController)));
		// The scene sets no cell: the toggler makes its own from the prefab.
		UnityEngine.Object.DestroyImmediate(toggler.cellController.gameObject);
		return toggler;
	}

	// A booster's button, selling the product of that name.
	static BoosterButton Booster(Transform parent, string product)
	{
		return SceneBuilder.Add<BoosterButton>(Part(product, parent, typeof(Image), typeof(Button)), "m_boosterName", product);
	}

	// A team's details with its six member slots.
	static TeamInfoController TeamInfo(string name, Transform parent)
	{
		GameObject go = SceneBuilder.Create(name, parent);
		TeamPlayerAvatarController[] members = new TeamPlayerAvatarController[6];
		for (int i = 0; i < members.Length; i++)
			members[i] = SceneBuilder.Add<TeamPlayerAvatarController>(SceneBuilder.Create("Member" + i, go.transform));
		return SceneBuilder.Add<TeamInfoController>(go, "members", members);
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

	// The interactive tutorial: a board and word label as in the round's view, the instruction on a
	// background that fades, the hint's cursor and the score.
	static void TutorialView()
	{
		RuzzleViewController view = View(typeof(TutorialViewController).Name, false);
		Part("Score", view.transform, typeof(Text), typeof(ScoreController));
		PlayedBoard<TutorialViewController>(view, "tileAimationDelay", 0.4f,
			"instructionText", Part("Instruction", Panel("InstructionBackground", view.transform).transform, typeof(Text)).GetComponent<Text>(),
			"cursor", Part("Cursor", view.transform, typeof(Image)).GetComponent<Image>());
	}

	// A board that takes swipes and its word label, played by the view's controller of type T.
	static T PlayedBoard<T>(RuzzleViewController view, params object[] fields) where T : Component
	{
		BoardController board = Board("Board", view.transform);
		SceneBuilder.Add<BoardInputController>(board.gameObject);
		WordController word = SceneBuilder.Add<WordController>(SceneBuilder.Create("WordController", view.transform));
		SceneBuilder.Set(board, "wordController", word);
		SceneBuilder.Set(word.commentController, "wordController", word);
		T controller = (T)SceneBuilder.Add(view.gameObject, typeof(T),
			new object[] { "boardController", board, "wordController", word, "wordControllerPosition", word.transform }.Concat(fields).ToArray());
		SceneBuilder.Set(board, "gameController", controller);
		return controller;
	}

	// My profile: four tabs, each a toggle of the view's group (its second child the label) and a content.
	static void ProfileView()
	{
		RuzzleViewController view = View("ProfileController", false);
		Transform t = view.transform;
		SceneBuilder.Add<ToggleGroup>(view.gameObject);
		TopBarButtonsController topBar = TopBar();
		GameObject moreLevels = Template("MoreLevelsPage", typeof(LayoutElement));
		foreach (string label in new[] { "Title", "Arrow", "Text" })
			Part(label, moreLevels.transform, typeof(Text));
		ProfileController profile = SceneBuilder.Add<ProfileController>(view.gameObject,
			"statsContent", StatsContent("StatsContent", t),
			"rewardContent", Part("RewardsContent", t, typeof(RewardsContentContoller)),
			"achivementsContent", Content<AchievementsContentController>("AchievementsContent", t, topBar, "achievementPrefab", AchievementCell()),
			"topListContent", Content<TopListContentController>("TopListContent", t, topBar,
				"userPrefab", Template("TopListCell", typeof(RawImage), typeof(TopListCellController)).GetComponent<TopListCellController>()),
			"statsButton", Tab("StatsButton", t), "rewardButton", Tab("RewardsButton", t),
			"achivementsButton", Tab("AchievementsButton", t), "topListButton", Tab("TopListButton", t));
		SceneBuilder.Share(profile);
		// A tab's toggle shows its content as it turns on.
		profile.statsButton.onValueChanged.AddListener(on => profile.ShowStatsContent());
		profile.rewardButton.onValueChanged.AddListener(on => profile.ShowRewardsContent());
		profile.achivementsButton.onValueChanged.AddListener(on => profile.ShowAchievementsContent());
		profile.topListButton.onValueChanged.AddListener(on => profile.ShowTopListContent());
		RewardsContentContoller rewards = view.GetComponentInChildren<RewardsContentContoller>();
		rewards.pagingPrefab = Template("RewardsPage", typeof(LayoutElement), typeof(GridLayoutGroup));
		rewards.pagingMoreLevelsPrefab = moreLevels;
		rewards.tilePrefab = Template("RewardTile", typeof(Image), typeof(RewardTileController));
		// The statistics against each opponent: a header row, then a row an opponent on its own background.
		Controller(typeof(GameStatisticsController), false, "headerPrefab", Template("StatisticsHeaderCell", typeof(HeaderCellController)).GetComponent<HeaderCellController>(),
			"userPrefab", Template("UserStatisticsCell", typeof(RawImage), typeof(UserStatisticsCell)).GetComponent<UserStatisticsCell>());
	}

	// Another player's page: their statistics (without the player's own game statistics cell) and the play,
	// add and block buttons, each with its label first.
	static void PlayerDetailView()
	{
		RuzzleViewController view = View("PlayerDetailController", false);
		Transform t = view.transform;
		StatContentController stats = StatsContent("StatsContent", t).GetComponent<StatContentController>();
		stats.addGameStatisticsCell = false;
		var fields = new object[] { "statsContent", stats }.ToList();
		foreach (string holder in new[] { "playHolder", "addHolder", "blockHolder" })
		{
			GameObject button = Part(holder, t, typeof(Image), typeof(Button));
			Part("Label", button.transform, typeof(Text));
			fields.AddRange(new object[] { holder, button });
		}
		SceneBuilder.Share(SceneBuilder.Add<PlayerDetailController>(view.gameObject, fields.ToArray()));
	}

	// The shop: its table's section header and feature cell prefabs.
	static void ShopView()
	{
		RuzzleViewController view = View(typeof(ShopViewController).Name, false);
		SceneBuilder.Share(SceneBuilder.Add<ShopViewController>(view.gameObject,
			"headerPrefab", Template("ShopHeaderCell", typeof(ShopHeaderCell)).GetComponent<ShopHeaderCell>(),
			"cellPrefab", Template("ShopCell", typeof(Image), typeof(ShopCellController)).GetComponent<ShopCellController>()));
	}

	// The wallpapers, each a cell with its picture.
	static void WallpaperView()
	{
		RuzzleViewController view = View(typeof(WallpaperViewController).Name, false, typeof(WallpaperViewController));
		for (int i = 1; i <= 3; i++)
		{
			Image picture = Part("Picture", Part("Wallpaper" + i, view.transform).transform, typeof(Image)).GetComponent<Image>();
			picture.sprite = Resources.Load<Sprite>("Wallpapers/Wallpaper" + i);
			SceneBuilder.Add<WallpaperCellController>(picture.transform.parent.gameObject, "wallpaperImage", picture);
		}
	}

	// The settings, with a toggle for each in-game widget.
	static void SettingsView()
	{
		RuzzleViewController view = View(typeof(SettingsMobileController).Name, false);
		GameObject widgets = SceneBuilder.Create("Widgets", view.transform);
		foreach (Spitfire.GameFeature feature in new[] { Spitfire.GameFeature.WidgetWordCount, Spitfire.GameFeature.WidgetSpeedometer1,
			Spitfire.GameFeature.WidgetGhostScore, Spitfire.GameFeature.WidgetEqualizerSpeedometer })
			SceneBuilder.Add<WidgetToggle>(Part(feature.ToString(), widgets.transform, typeof(Image), typeof(LayoutElement), typeof(Toggle)), "feature", feature);
		SceneBuilder.Share(SceneBuilder.Add<SettingsMobileController>(view.gameObject, "m_widgetsController", SceneBuilder.Add<SettingsWidgetsController>(widgets)));
		// The frame-rate meter that the developer tools hide: the first child of the object tagged fps.
		GameObject fps = SceneBuilder.Create("FPS", s_canvas);
		fps.tag = Tags.fpsCounter;
		GameObject meter = Part("Meter", fps.transform, typeof(Text));
		SceneBuilder.Add<FPSDisplay>(meter, "text", meter.GetComponent<Text>());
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
		SceneBuilder.Share(SceneBuilder.Add<BuyCoinsController>(Popup(typeof(BuyCoinsController).Name),
			"packPrefab", Template("CoinPack", typeof(Image), typeof(LayoutElement), typeof(CoinPackController))));
		GameObject inkCell = Template("InkCell", typeof(Image), typeof(LayoutElement), typeof(ShopCellController));
		SceneBuilder.Share(SceneBuilder.Add<BuyInkController>(Popup(typeof(BuyInkController).Name),
			"inkPrefab", inkCell, "inRefillPrefab", inkCell));
		SceneBuilder.Share(SceneBuilder.Add<BuyChipsController>(Popup(typeof(BuyChipsController).Name),
			"packPrefab", Template("ChipPack", typeof(Image), typeof(LayoutElement), typeof(ChipPackController))));
	}

	// A popup that fades in and out.
	static GameObject Popup(string name)
	{
		GameObject go = View(name, true).gameObject;
		SceneBuilder.Add<FadeInActivator>(go);
		return go;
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
		SceneBuilder.Add<StatContentController>(content, "pagingPrefab", page, "storeCellToggler", StoreCell(content.transform, Spitfire.GameFeature.StatsPack1));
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
		go.GetComponent<Toggle>().group = parent.GetComponent<ToggleGroup>();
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
