/** Class containing unique tags identifying Checkmate game objects. */
public static class Tags
{
	//*************************** Unique tags *******************************

	public const string header 							= "Header";
	/// <summary>
	/// Each value is a Unity tag string and must match an entry in the project's Tag Manager
	/// exactly, including case. Code that looks up objects by tag matches the value, never the
	/// field name. Because these are const, the strings are copied into every caller at compile
	/// time, so changing one needs a rebuild of any assembly that uses it.
	/// </summary>
	public const string tutorialView 					= "TutorialView";
	public const string tutorialIntroView 				= "TutorialIntroView";
	public const string tutorialCoinsInk 				= "TutorialCoinsInk";
	public const string mainView 						= "MainView";
	public const string confirmPopup 					= "ConfirmPopup";
	public const string infoPopup 						= "InfoPopup";
	public const string facebook 						= "Facebook";
	public const string soundPlayer 					= "SoundPlayer";
	public const string popupBG 						= "PopupBG";
	public const string multipleFriendsSelector 		= "MultipleFriendsSelector";
	public const string invitesListView 				= "InvitesListView";
	public const string loginView 						= "LoginView";
	public const string topListView 					= "TopListView";
	public const string statsView 						= "StatsView";
	public const string profileView 					= "ProfileView";
	public const string gameStatisticsView 				= "GameStatisticsView";
	public const string playerAchievementsPieceView 	= "PlayerAchievementsPieceView";
	public const string playerRewardsPieceView 			= "PlayerRewardsPieceView";
	public const string playerStatsPieceView 			= "PlayerStatsPieceView";
	public const string playerDetailsView 				= "PlayerDetailsView";
	public const string achievementDetailsView 			= "AchievementDetailsView";
	public const string buyCoinsView 					= "BuyCoinsView";
	public const string buyInkView 						= "BuyInkView";
	public const string buyChipsView 					= "BuyChipsView";
	public const string wallpaperView 					= "WallpaperView";
	/// <summary>
	/// The value is ShopView, not StoreView, so a scene object must carry the ShopView tag to be
	/// found through this field.
	/// </summary>
	public const string storeView 						= "ShopView";
	public const string newGameView 					= "NewGameView";

	public const string previousOpponentsView 			= "PreviousOpponentsView";
	public const string languagePickerView 				= "LanguagePickerView";
	public const string ruzzleFriendsView 				= "RuzzleFriendsView";
	public const string facebookInvitesView 			= "FacebookInvitesView";
	public const string gameResultData 					= "GameResultData";
	public const string classicGameSummaryView 			= "ClassicGameSummaryView";

	/// <summary>
	/// The in-game view has its own tag; summary and pause screens use separate tags,
	/// classicGameSummaryView and gamePausePopup.
	/// </summary>
	public const string gameView 						= "GameView";

	public const string tournamentOverviewView 			= "TournamentOverviewView";
	public const string tournamentWelcomeView 			= "TournamentWelcomeView";
	public const string tournamentRewardView 			= "TournamentRewardView";
	public const string tournamentTopListView 			= "TournamentTopListView";

	public const string settingsView 					= "SettingsView";
	public const string settingsAccountView 			= "SettingsAccountView";
	/// <summary>
	/// Tag value is BlockedUsersView; the field name adds List.
	/// </summary>
	public const string blockedUsersListView 			= "BlockedUsersView";
	public const string settingsAvatarSelectionView 	= "SettingsAvatarSelectionView";
	public const string aboutRuzzleView 				= "AboutRuzzleView";
	public const string teamView 						= "TeamView";
	public const string teamChooseOpponentView	 		= "TeamChooseOpponentView";
	public const string teamGameSummaryView 			= "TeamGameSummaryView";
	public const string teamGameWonPopup 				= "TeamGameWonPopup";
	public const string teamJoinView 					= "TeamJoinView";
	public const string teamCreateView 					= "TeamCreateView";
	public const string teamSelectShirtPopup 			= "TeamSelectShirtPopup";
	public const string teamMemberInfoView 				= "TeamMemberInfoView";
	public const string teamSettingsView 				= "TeamSettingsView";
	public const string teamInfoView 					= "TeamInfoView";
	public const string teamTutorialView 				= "TeamTutorialView";
	public const string teamInviteView 					= "TeamInviteView";
	public const string teamInviteFriendsView 			= "TeamInviteFriendsView";
	public const string teamRewardPopup 				= "TeamRewardPopup";
	/// <summary>
	/// Tag value is TeamDemotePromote, with no Popup suffix and the two words in the opposite order
	/// from the field name.
	/// </summary>
	public const string teamPromoteDemotePopup 			= "TeamDemotePromote";

	public const string worldScripts 					= "WorldScripts";
	public const string splashScreen 					= "SplashScreen";

	public const string beatFriendView 					= "BeatFriendView";

	public const string chatView 						= "ChatView";
	/// <summary>
	/// Tag value is LevelUpScreenView, longer than the field name suggests.
	/// </summary>
	public const string levelUpView 					= "LevelUpScreenView";
	/// <summary>
	/// Tag value is UsernameSuggestionView, the field name's words reversed.
	/// </summary>
	public const string suggestedUsernameView 			= "UsernameSuggestionView";
	/// <summary>
	/// The tag is lowercase fps, the only value here that is not PascalCase; since tag matching is
	/// case-sensitive, FPS or Fps would not match.
	/// </summary>
	public const string fpsCounter 						= "fps";

	public const string millionContestPopup				= "MillionContestPopup";

	public const string oneHundredMillionManager = "OneHundredMillionManager";

	public const string gamePausePopup = "GamePausePopup";
	/// <summary>
	/// Popup tags end in Popup while most screen tags end in View, but several values break the
	/// field-name pattern, so always check the string itself.
	/// </summary>
	public const string rateUsPopup = "RateUsPopup";
}
