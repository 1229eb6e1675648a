using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 20: settings, account and avatar, notifications, blocked users, language, tutorials, rate us and info tooltips.</summary>
[Collection("Engine")]
public class SettingsJobTests
{
	// A signed-up player in the settings menu, with the device's log (links, Java calls) kept.
	static GameRun InSettings(List<string> log)
	{
		GameRun game = ProfileJobTests.SignedIn("alice");
		UnityEngine.Debug.Logged += (m, st, t) => { if (t == LogType.Log) lock (log) log.Add(m); };
		Open(game, SettingsMobileController.Open);
		return game;
	}

	static void Open(GameRun game, System.Action action)
	{
		action();
		game.Run(1.5f);
	}

	static Component TopView()
	{
		return NavigationManager.Instance.CurrentView;
	}

	[Fact]
	public void SettingsSoundAndLinks()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			var settings = GameRun.Top<SettingsMobileController>();
			settings.OnSoundButtonClicked(false);
			Assert.False(FilePersistantManager.IsSoundOn());
			settings.OnSoundButtonClicked(true);
			Assert.True(FilePersistantManager.IsSoundOn());

			settings.onClickLikeUsOnFacebook();
			settings.onClickFollowUsOnTwitter();
			settings.onClickSupport();
			Assert.Contains(log, l => l.StartsWith("Application.OpenURL: https://www.facebook.com/"));
			Assert.Contains(log, l => l.StartsWith("Application.OpenURL: https://twitter.com/"));
			Assert.Contains(log, l => l.StartsWith("Application.OpenURL: mailto:") && l.Contains("Username%3A%20alice"));
			Open(game, settings.onClickAbout);
			Assert.NotNull(GameRun.Top<AboutController>());
		}
	}

	[Fact]
	public void AccountRenameSavedOnServerAndTakenNameRefused()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickAccountSettings);
			var account = GameRun.Top<SettingsAccountController>();
			account.UpdateUsername("bob");
			account.OnSave();
			game.Run(1.5f);
			Assert.True(Singleton<AlertViewManagerNew>.Instance.IsShowingAlert);
			Assert.Equal("alice@example.com", (string)ProfileJobTests.OnServer(game, "alice")["email"]);
			Singleton<AlertViewManagerNew>.Instance.DismissCurrentAlert();
			game.Run(1f);

			account.UpdateUsername("alice2");
			account.SetEmail("a2@example.com");
			account.OnSave();
			game.Run(1.5f);
			JObject renamed = ProfileJobTests.OnServer(game, "alice2");
			Assert.Equal("a2@example.com", (string)renamed["email"]);
			Assert.Equal("alice2", UserMethods.Player.username);
		}
	}

	[Fact]
	public void AvatarChosenFromSetIsSaved()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickAccountSettings);
			var account = GameRun.Top<SettingsAccountController>();
			Open(game, account.AvatarsMalesClicked);
			var picker = GameRun.Top<SelectAvatarController>();
			Assert.Equal(35, picker.GetComponentsInChildren<AvatarButtonController>().Length);
			Open(game, () => picker.AvatarSelected(1003));
			Assert.NotNull(GameRun.Top<SettingsAccountController>());
			account.OnSave();
			game.Run(1.5f);
			Assert.Equal(1003, (int)ProfileJobTests.OnServer(game, "alice")["avatarId"]);
		}
	}

	[Fact]
	public void NotificationSettingsSavedAndPassedToDevice()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickNotificationsSettings);
			var notifications = GameRun.Top<SettingsNotificationController>();
			notifications.SetNotificationsVibrateEnabled(false);
			notifications.SetNotificationsSoundEnabled(false);
			Assert.False(notifications.IsNotificationsVibrateEnabled());
			Assert.False(notifications.IsNotificationsSoundEnabled());
			Assert.True(notifications.IsNotificationsEnabled());
			Assert.Contains(log, l => l.Contains("setPushVibrateEnabled(False)"));
		}
	}

	[Fact]
	public void BlockedUsersListedAndUnblocked()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			JObject bob = ProfileJobTests.OnServer(game, "bob");
			UserMethods.BlockUser(new DavinciConnector.User { userId = (long)bob["userId"], username = "bob" }, (u, e) => { });
			game.Run(1f);
			Open(game, GameRun.Top<SettingsMobileController>().onClickBlockedUsers);
			var list = GameRun.Top<BlockedUserListController>();
			game.RunUntil(() => list.tableView.GetComponentsInChildren<UserCellController>().Any(c => c.playerName.text.ToLower() == "bob"));
			list.tableView.GetComponentsInChildren<UserCellController>().First(c => c.playerName.text.ToLower() == "bob").OnPlayClicked();
			game.Run(1.5f);
			Assert.Empty(ProfileJobTests.OnServer(game, "alice")["blockedUsers"]);
			Assert.True(GameRun.Top<SettingsMobileController>() != null, TopView().name);
		}
	}

	[Fact]
	public void ChosenLanguageSavedShownAndUsedByTheBoard()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, LanguagePickerViewController.Open);
			var picker = GameRun.Top<LanguagePickerViewController>();
			Button german = picker.scrollViewContent.GetComponentsInChildren<Button>().First(b => b.GetComponentsInChildren<Text>().Any(t => t.text == "Deutsch"));
			german.onClick.Invoke();
			game.Run(1.5f);
			Assert.Equal((int)BoardConstants.Language.German, FilePersistantManager.GetCurrentLanguage());
			Assert.Equal(BoardConstants.Language.German, Board.language);
			Assert.Equal("Deutsch", picker.GetComponentInChildren<LanguageButtonController>(true).GetComponentInChildren<Text>(true).text);
			Assert.True(GameRun.Top<SettingsMobileController>() != null, TopView().name);
		}
	}

	[Fact]
	public void TutorialFromSettingsThenItsAchievement()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickTutorial);
			Assert.NotNull(GameRun.Top<TutorialController>());
			Open(game, () => NavigationManager.Instance.Pop());
			Assert.Equal("NOOB", GameRun.Top<AchievementDetailsController>().achievements[0].achievement.ToString());
		}
	}

	[Fact]
	public void RateUsHighStarsOpenStoreLowStarsAskFeedback()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickGiveUsRating);
			var rate = GameRun.Top<RateUsController>();
			rate.OnStarsClicked(4);
			rate.OnSubmitReviewClicked();
			game.Run(1f);
			Assert.Contains(log, l => l.StartsWith("Application.OpenURL: market://details"));
			lock (game.Server.State)
				Assert.Contains(game.Server.State.Events, e => e.ToString().Contains("Rating"));
			Open(game, rate.OnDoneClicked);
			Assert.NotNull(GameRun.Top<SettingsMobileController>());
		}
	}

	[Fact]
	public void RateUsLowStarsSendFeedbackToTheServer()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickGiveUsRating);
			var rate = GameRun.Top<RateUsController>();
			rate.OnStarsClicked(2);
			rate.OnGiveFeedbackClicked();
			rate.GetComponentsInChildren<InputField>().Single().text = "Too hard";
			rate.OnSubmitClicked();
			game.Run(1f);
			lock (game.Server.State)
				Assert.Contains(game.Server.State.Events, e => e.ToString().Contains("Too hard"));
			Assert.DoesNotContain(log, l => l.StartsWith("Application.OpenURL: market://"));
			Open(game, rate.OnCloseClicked);
			Assert.NotNull(GameRun.Top<SettingsMobileController>());
		}
	}

	[Fact]
	public void InfoTooltipOpensWithTextAndCloses()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			GameObject holder = new GameObject("Info");
			InfoPopupButton button = holder.AddComponent<InfoPopupButton>();
			button.message = "Hello tip";
			Open(game, button.ButtonPressed);
			var popup = GameRun.Top<InfoPopupController>();
			Assert.Equal("Hello tip", popup.description.text);
			Open(game, popup.ConfirmClicked);
			Assert.NotNull(GameRun.Top<SettingsMobileController>());
		}
	}

	// The tutorial's board once its instruction has faded and input is back.
	static BoardController TutorialBoard(GameRun game)
	{
		BoardController board = GameRun.Top<TutorialViewController>().boardController;
		game.Run(0.5f);
		game.RunUntil(() => !board.inputDisabled);
		return board;
	}

	// The guided words first (a wrong one is not taken), then free play: a word of the dictionary
	// counts once, a string that is none counts as wrong; the time runs out into the round's end and its stats.
	[Fact]
	public void InteractiveTutorialGuidedWordsThenFreePlayEndInStats()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, TutorialIntroViewController.Open);
			Open(game, GameRun.Top<TutorialIntroViewController>().OnPlayPressed);
			var tutorial = GameRun.Top<TutorialViewController>();
			Assert.Equal("WORDCASEMGIZTEBP", string.Concat(tutorial.boardController.tileArray.Select(t => t.letterLabel.text)));
			// The hint traces the first word with the cursor.
			game.RunUntil(() => tutorial.cursor.enabled && tutorial.boardController.GetTileFromId(3).connectionLine.gameObject.activeSelf);

			PlayJobTests.Swipe(game, TutorialBoard(game), new[] { 0, 1, 2 });
			Assert.Equal(0, GameResultData.Instance.numberOfRightWords);
			PlayJobTests.Swipe(game, TutorialBoard(game), new[] { 0, 1, 2, 3 });
			PlayJobTests.Swipe(game, TutorialBoard(game), new[] { 9, 5, 8, 13 });
			Assert.Equal(2, GameResultData.Instance.numberOfRightWords);
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			tutorial.solver.FindAllWords(tutorial.board, words, moves);
			GameRoundMove free = moves.First(m => m.Word != "WORD" && m.Word != "GAME");
			PlayJobTests.Swipe(game, TutorialBoard(game), free.Sequence);
			PlayJobTests.Swipe(game, tutorial.boardController, free.Sequence);
			PlayJobTests.Swipe(game, tutorial.boardController, new[] { 15, 14, 13 });
			Assert.Equal(3, GameResultData.Instance.numberOfRightWords);
			Assert.Equal(1, GameResultData.Instance.numberOfWrongWords);

			game.RunUntil(() => GameRun.Top<GameOverController>() != null, 80f);
			game.Run(2f);
			GameRun.Top<GameOverController>().Close();
			game.RunUntil(() => GameRun.Top<StatsController>() != null);
			game.Run(1f);
			Assert.Contains(free.Word, GameRun.Top<StatsController>().GetComponentInChildren<StatsTableViewController>().allFoundMoves.Select(m => m.Word));
			Assert.Equal(words.Count, GameResultData.Instance.allWords.Count);
			Assert.True(FilePersistantManager.IsTutorialPlayed());
		}
	}

	// Skipped from the intro or from the board, the tutorial counts as played and leads to the new-game menu.
	[Fact]
	public void InteractiveTutorialSkippedLeadsToNewGameMenu()
	{
		var log = new List<string>();
		using (var game = InSettings(log))
		{
			Open(game, TutorialIntroViewController.Open);
			Open(game, GameRun.Top<TutorialIntroViewController>().OnSkipPressed);
			Assert.NotNull(GameRun.Top<NewGameController>());
			Assert.True(FilePersistantManager.IsTutorialPlayed());

			FilePersistantManager.SetTutorialNotPlayed();
			Open(game, TutorialIntroViewController.Open);
			Open(game, GameRun.Top<TutorialIntroViewController>().OnPlayPressed);
			GameRun.Top<TutorialViewController>().SkipTutorial();
			game.Run(3f);
			Assert.NotNull(GameRun.Top<NewGameController>());
			Assert.True(FilePersistantManager.IsTutorialPlayed());
		}
	}
}
