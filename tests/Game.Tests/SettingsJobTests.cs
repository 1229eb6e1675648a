/*
 * Drives the settings menu and the screens it leads to through a running game, from a player who
 * is signed up and already in settings. Each test builds its own GameRun and disposes it, while
 * engine state such as PlayerPrefs, the environment type and Facebook login is shared within the
 * Engine collection. Open invokes a handler, then advances game time so that views, animations and
 * server replies settle before anything is asserted. Results are checked in three places: the view
 * on top of the navigation stack, the server's stored records, and the game's log, which records
 * URLs and device calls instead of performing them.
 */
using System.Collections.Generic;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, account and avatar, notifications, blocked users, language, tutorials, rate us and info tooltips.</summary>
[Collection("Engine")]
public class SettingsJobTests
{
	// A signed-up player in the settings menu.
	static GameRun InSettings()
	{
		// Signs up a fresh account on this game's server, so each test starts at level 1 with
		// default settings.
		GameRun game = ProfileJobTests.SignedIn("alice");
		Open(game, SettingsMobileController.Open);
		return game;
	}

	static void Open(GameRun game, System.Action action)
	{
		action();
		// 1.5 seconds covers a view's transition and a round trip to the server; tests that need
		// longer waits use RunUntil or Run directly.
		game.Run(1.5f);
	}

	static Component TopView()
	{
		// Used only in assertion messages, to name the view that is on top when the expected one
		// is not.
		return NavigationManager.Instance.CurrentView;
	}

	[Fact]
	public void SettingsSoundAndLinks()
	{
		using (var game = InSettings())
		{
			var settings = GameRun.Top<SettingsMobileController>();
			// The sound state is persisted, so it is read back from FilePersistantManager rather
			// than from the view.
			settings.OnSoundButtonClicked(false);
			Assert.False(FilePersistantManager.IsSoundOn());
			settings.OnSoundButtonClicked(true);
			Assert.True(FilePersistantManager.IsSoundOn());

			settings.onClickLikeUsOnFacebook();
			settings.onClickFollowUsOnTwitter();
			settings.onClickSupport();
			// The link handlers only log their URL, so these checks search game.Log. The support
			// mail check looks for the player's username in the percent-encoded body.
			Assert.Contains(game.Log, l => l.StartsWith("Application.OpenURL: https://www.facebook.com/"));
			Assert.Contains(game.Log, l => l.StartsWith("Application.OpenURL: https://twitter.com/"));
			Assert.Contains(game.Log, l => l.StartsWith("Application.OpenURL: mailto:") && l.Contains("Username%3A%20alice"));
			Open(game, settings.onClickAbout);
			Assert.NotNull(GameRun.Top<AboutController>());
		}
	}

	// The toggle as its scene wiring moves it: on logs in through the Facebook stand-in (a
	// cancelled login turns it back off), off logs out.
	static void FlipFacebookToggle(GameRun game, SettingsMobileController settings, bool isOn)
	{
		// The toggle is set first and the handler is called second, matching the scene's order.
		// The handler can then set the toggle back off when the login does not complete.
		settings.facebookToggle.isOn = isOn;
		settings.onFacebookToggleChanged(isOn);
		game.Run(1f);
	}

	[Fact]
	public void FacebookToggleLogsInAndOut()
	{
		using (var game = InSettings())
		{
			var settings = GameRun.Top<SettingsMobileController>();
			// No Facebook user has been set up yet, so the login fails and the toggle returns to
			// off.
			FlipFacebookToggle(game, settings, true);
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
			Assert.False(settings.facebookToggle.isOn);

			GameRun.FacebookUser("1001", "Alice Fb");
			FlipFacebookToggle(game, settings, true);
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			// Leaving for About and popping back shows settings again, so the toggle is checked on
			// a fresh appearance: it reflects the login state, not only the last click.
			Open(game, settings.onClickAbout);
			Open(game, () => NavigationManager.Instance.Pop());
			Assert.True(settings.facebookToggle.isOn);
			FlipFacebookToggle(game, settings, false);
			Assert.False(Facebook.Unity.FB.IsLoggedIn);
		}
	}

	[Fact]
	public void DeveloperToolsOnlyInDevelopment()
	{
		using (var game = InSettings())
		{
			var settings = GameRun.Top<SettingsMobileController>();
			// developerHolder is private, so it is read by reflection. In the default Development
			// environment the tools are shown.
			GameObject tools = (GameObject)typeof(SettingsMobileController).GetField("developerHolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(settings);
			Assert.True(tools.activeSelf);
			GameObject meter = GameObject.FindGameObjectWithTag("fps").transform.GetChild(0).gameObject;
			settings.onClickHideFpsMeter();
			Assert.False(meter.activeSelf);
			settings.onClickHideFpsMeter();
			Assert.True(meter.activeSelf);
			int width = Screen.width;
			settings.HalfResolutionDeveloperTool();
			// The resolution tool halves the width with integer division and restores it on the
			// second call, for example 1080 to 540 and back to 1080.
			Assert.Equal(width / 2, Screen.width);
			settings.HalfResolutionDeveloperTool();
			Assert.Equal(width, Screen.width);
			// The level-up view, from the player's level on: continue shows the next level's.
			Open(game, settings.onClickShowLevelupView);
			var levelUp = GameRun.Top<LevelUpController>();
			// The new player is level 1, and Continue moves the view on to level 2.
			Assert.Equal("1", levelUp.levelText.text);
			levelUp.OnContinuePressed();
			Assert.Equal("2", levelUp.levelText.text);
			Open(game, () => NavigationManager.Instance.Pop());
			Assert.NotNull(GameRun.Top<SettingsMobileController>());

			// The environment is static, so it is restored in finally. Otherwise later tests in
			// the collection would run as Production.
			Ruzzle.Environment.Instance.type = Ruzzle.EnvironmentType.Production;
			try
			{
				// Settings decides on the developer tools when it appears, so it is left and shown
				// again after the environment changes.
				Open(game, settings.onClickAbout);
				Open(game, () => NavigationManager.Instance.Pop());
				Assert.False(tools.activeSelf);
			}
			finally
			{
				Ruzzle.Environment.Instance.type = Ruzzle.EnvironmentType.Development;
			}
		}
	}

	static SettingsAccountController OpenAccount(GameRun game)
	{
		Open(game, GameRun.Top<SettingsMobileController>().onClickAccountSettings);
		return GameRun.Top<SettingsAccountController>();
	}

	// A taken name brings the server's suggestions; picking one renames. A rename alone leaves the
	// rest of the player as it is.
	[Fact]
	public void AccountRenameSavedOnServerAndTakenNameRefused()
	{
		using (var game = InSettings())
		{
			var account = OpenAccount(game);
			account.UpdateUsername("bob");
			account.OnSave();
			game.RunUntil(() => Object.FindObjectOfType<MultipleChoiceAlertView>() != null);
			// The third '|'-separated part of the alert text is taken as the server's suggestion,
			// which ConfirmChoice1 then accepts.
			string choice = AccountJobTests.Alert().Split('|')[2];
			Assert.StartsWith("bob", choice);
			Object.FindObjectOfType<MultipleChoiceAlertView>().ConfirmChoice1();
			game.Run(1.5f);
			// The record is looked up under the suggested name and still carries the original
			// e-mail, so the rename moved the existing account rather than creating a new one.
			Assert.Equal("alice@example.com", (string)ProfileJobTests.OnServer(game, choice)["email"]);
			Assert.Equal(choice, account.usernameText.text);

			account.UpdateUsername("alice2");
			account.OnSave();
			game.Run(1.5f);
			Assert.NotNull(ProfileJobTests.OnServer(game, "alice2"));
			Assert.Equal("alice2", UserMethods.Player.username);
			Assert.Equal("alice@example.com", UserMethods.Player.email);
			// After the rename, the local player keeps its e-mail and level.
			Assert.Equal(1, UserMethods.Player.userProgress.userExperienceLevel);
		}
	}

	// A password is changed only when both boxes agree and are long enough; the e-mail goes with it.
	[Fact]
	public void PasswordAndEmailChangeSavedAndMistakesRefused()
	{
		using (var game = InSettings())
		{
			var account = OpenAccount(game);
			string before = (string)ProfileJobTests.OnServer(game, "alice")["password"];
			// Each case sets both fields and the pending password, then expects its message. A
			// 4-character password fails the 5-character minimum, and two different
			// 5-character-plus entries fail the match check.
			foreach (string[] mistake in new[] { new[] { "abcd", "abcd", "Password must contain at least 5 characters" }, new[] { "secret2", "secret3", "Passwords does not match" } })
			{
				account.passwordField.text = mistake[0];
				account.retypePasswordField.text = mistake[1];
				account.SetPassword(mistake[0]);
				account.OnSave();
				game.Run(1f);
				Assert.Contains(mistake[2], AccountJobTests.Alert());
				// The alert is dismissed so the next save can raise its own alert.
				Singleton<AlertViewManagerNew>.Instance.DismissCurrentAlert();
				game.Run(1f);
			}
			// Neither refused attempt reached the server, because the stored password is
			// unchanged.
			Assert.Equal(before, (string)ProfileJobTests.OnServer(game, "alice")["password"]);

			account.passwordField.text = account.retypePasswordField.text = "secret2";
			account.SetPassword("secret2");
			account.SetEmail("a2@example.com");
			account.OnSave();
			game.Run(1.5f);
			Assert.Equal("a2@example.com", (string)ProfileJobTests.OnServer(game, "alice")["email"]);
			// A change the server refuses can be saved again.
			var updateUser = game.Route("user/updateUser", GameRun.Refuse);
			account.SetEmail("a3@example.com");
			account.OnSave();
			game.Run(1.5f);
			game.Route("user/updateUser", updateUser);
			// The second save has no new input, so it passes only if the refused change was still
			// pending in the view.
			account.OnSave();
			game.Run(1.5f);
			Assert.Equal("a3@example.com", (string)ProfileJobTests.OnServer(game, "alice")["email"]);
			// The error starts out non-null so that a login callback that never runs also fails
			// the assertion.
			DavinciConnector.Error error = new DavinciConnector.Error("not answered");
			UserMethods.LoginWithUsername("alice", "secret2", (u, e) => error = e);
			game.Run(1.5f);
			Assert.Null(error);
		}
	}

	[Fact]
	public void AvatarChosenFromSetOrFacebookPictureIsSaved()
	{
		using (var game = InSettings())
		{
			var account = OpenAccount(game);
			Open(game, account.AvatarsMalesClicked);
			var picker = GameRun.Top<SelectAvatarController>();
			// The first set has 35 avatars.
			Assert.Equal(35, picker.GetComponentsInChildren<AvatarButtonController>().Length);
			// The third set comes with the avatar pack, which is not owned: its avatars cannot be picked.
			Open(game, () => NavigationManager.Instance.Pop());
			Open(game, account.AvatarsHalloweenClicked);
			AvatarButtonController[] packed = GameRun.Top<SelectAvatarController>().GetComponentsInChildren<AvatarButtonController>();
			Assert.NotEmpty(packed);
			// Every avatar button in the unowned set is disabled.
			Assert.All(packed, a => Assert.False(a.GetComponent<Button>().interactable));
			Open(game, () => NavigationManager.Instance.Pop());
			Open(game, account.AvatarsMalesClicked);
			// Picking an avatar closes the picker and returns to the account view. The choice is
			// saved only by OnSave.
			Open(game, () => picker.AvatarSelected(1003));
			Assert.NotNull(GameRun.Top<SettingsAccountController>());
			account.OnSave();
			game.Run(1.5f);
			Assert.Equal(1003, (int)ProfileJobTests.OnServer(game, "alice")["avatarId"]);

			// The Facebook picture: a cancelled login leaves the avatar as it is.
			account.FacebookAvatarSelected(true);
			// With no Facebook user set up, the login fails, so the saved flag stays false.
			game.Run(1f);
			account.OnSave();
			game.Run(1.5f);
			Assert.False((bool)ProfileJobTests.OnServer(game, "alice")["useFacebookImage"]);
			GameRun.FacebookUser("1001", "Alice Fb");
			account.FacebookAvatarSelected(true);
			game.Run(1f);
			Assert.True(Facebook.Unity.FB.IsLoggedIn);
			account.OnSave();
			game.Run(1.5f);
			Assert.True((bool)ProfileJobTests.OnServer(game, "alice")["useFacebookImage"]);
			// Deselecting needs no login and clears the flag at the next save.
			account.FacebookAvatarSelected(false);
			account.OnSave();
			game.Run(1.5f);
			Assert.False((bool)ProfileJobTests.OnServer(game, "alice")["useFacebookImage"]);
		}
	}

	[Fact]
	public void NotificationSettingsSavedAndPassedToDevice()
	{
		using (var game = InSettings())
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickNotificationsSettings);
			var notifications = GameRun.Top<SettingsNotificationController>();
			notifications.SetNotificationsVibrateEnabled(false);
			notifications.SetNotificationsSoundEnabled(false);
			Assert.False(notifications.IsNotificationsVibrateEnabled());
			Assert.False(notifications.IsNotificationsSoundEnabled());
			Assert.True(notifications.IsNotificationsEnabled());
			// The device call is checked in the log, where it is recorded with its argument.
			Assert.Contains(game.Log, l => l.Contains("setPushVibrateEnabled(False)"));

			// Switched off, the view shows it off when opened again, and no reminder waits while away.
			notifications.SetNotificationsEnabled(false);
			Open(game, () => NavigationManager.Instance.Pop());
			Open(game, GameRun.Top<SettingsMobileController>().onClickNotificationsSettings);
			// notifications still refers to the same view, now shown again. Its toggles were
			// reloaded from the saved settings.
			Assert.False(notifications.notificationsToggle.isOn);
			Assert.False(notifications.notificationsVibrateToggle.isOn);
			// Losing focus is when reminders would be scheduled. Focus is given back so later code
			// sees the app as active.
			EngineLoop.SendApplicationFocus(false);
			Assert.Empty(AndroidJavaObject.ScheduledReminders);
			EngineLoop.SendApplicationFocus(true);
		}
	}

	[Fact]
	public void BlockedUsersListedAndUnblocked()
	{
		using (var game = InSettings())
		{
			JObject bob = ProfileJobTests.OnServer(game, "bob");
			// Blocking is done through UserMethods directly. Its callback is ignored, and the
			// server record is checked instead.
			UserMethods.BlockUser(new DavinciConnector.User { userId = (long)bob["userId"], username = "bob" }, (u, e) => { });
			game.Run(1f);
			Open(game, GameRun.Top<SettingsMobileController>().onClickBlockedUsers);
			var list = GameRun.Top<BlockedUserListController>();
			// The list fills from the server asynchronously, so the test waits for the blocked
			// user's cell. Names are compared in lower case.
			game.RunUntil(() => list.tableView.GetComponentsInChildren<UserCellController>().Any(c => c.playerName.text.ToLower() == "bob"));
			// In this list the cell's play action unblocks the user.
			list.tableView.GetComponentsInChildren<UserCellController>().First(c => c.playerName.text.ToLower() == "bob").OnPlayClicked();
			game.Run(1.5f);
			Assert.Empty(ProfileJobTests.OnServer(game, "alice")["blockedUsers"]);
			// Unblocking returns to settings. TopView names the wrong view if it does not.
			Assert.True(GameRun.Top<SettingsMobileController>() != null, TopView().name);
		}
	}

	[Fact]
	public void ChosenLanguageSavedShownAndUsedByTheBoard()
	{
		using (var game = InSettings())
		{
			Open(game, LanguagePickerViewController.Open);
			var picker = GameRun.Top<LanguagePickerViewController>();
			// The German entry is found by its visible label rather than by position in the list.
			Button german = picker.scrollViewContent.GetComponentsInChildren<Button>().First(b => b.GetComponentsInChildren<Text>().Any(t => t.text == "Deutsch"));
			german.onClick.Invoke();
			game.Run(1.5f);
			// The choice is saved as the enum's integer value and also becomes the board's
			// language.
			Assert.Equal((int)BoardConstants.Language.German, FilePersistantManager.GetCurrentLanguage());
			Assert.Equal(BoardConstants.Language.German, Board.language);
			Assert.Equal("Deutsch", picker.GetComponentInChildren<LanguageButtonController>(true).GetComponentInChildren<Text>(true).text);
			Assert.True(GameRun.Top<SettingsMobileController>() != null, TopView().name);
		}
	}

	// From settings, Next pages through to Close, which returns to settings (the tutorial's
	// achievement then shows); the coins and ink tutorial has six pages.
	[Fact]
	public void TutorialPagesFromSettingsToTheEnd()
	{
		using (var game = InSettings())
		{
			var settings = GameRun.Top<SettingsMobileController>();
			// Each entry pairs a tutorial's opening handler with its page count.
			foreach (var entry in new[] { new { open = (System.Action)settings.onClickTutorial, pages = 5 }, new { open = (System.Action)settings.onClickLevelCoinsAndInk, pages = 6 } })
			{
				Open(game, entry.open);
				NextButtonController next = GameRun.Top<TutorialController>().GetComponentInChildren<NextButtonController>();
				// For 5 pages, Next is shown and pressed 4 times, and the fifth page shows Close.
				for (int page = 1; page < entry.pages; page++)
				{
					Assert.Equal("Next", next.GetComponentInChildren<Text>().text);
					Open(game, next.OnNextClicked);
				}
				Assert.Equal("Close", next.GetComponentInChildren<Text>().text);
				Open(game, next.OnNextClicked);
				// Only the first tutorial brings up the achievement view, which is popped before
				// checking for settings.
				if (entry.pages == 5)
				{
					Assert.Equal("NOOB", GameRun.Top<AchievementDetailsController>().achievements[0].achievement.ToString());
					Open(game, () => NavigationManager.Instance.Pop());
				}
				Assert.NotNull(GameRun.Top<SettingsMobileController>());
			}
		}
	}

	[Fact]
	public void RateUsHighStarsOpenStoreLowStarsAskFeedback()
	{
		using (var game = InSettings())
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickGiveUsRating);
			var rate = GameRun.Top<RateUsController>();
			// Four stars count as high, so submitting opens the store link and sends a Rating
			// event.
			rate.OnStarsClicked(4);
			rate.OnSubmitReviewClicked();
			game.Run(1f);
			Assert.Contains(game.Log, l => l.StartsWith("Application.OpenURL: market://details"));
			// The server state is locked because the server's handling also uses it.
			lock (game.Server.State)
				Assert.Contains(game.Server.State.Events, e => e.ToString().Contains("Rating"));
			Open(game, rate.OnDoneClicked);
			Assert.NotNull(GameRun.Top<SettingsMobileController>());
		}
	}

	[Fact]
	public void RateUsLowStarsSendFeedbackToTheServer()
	{
		using (var game = InSettings())
		{
			Open(game, GameRun.Top<SettingsMobileController>().onClickGiveUsRating);
			var rate = GameRun.Top<RateUsController>();
			// Two stars lead to the feedback form. The single input field holds the text that is
			// sent.
			rate.OnStarsClicked(2);
			rate.OnGiveFeedbackClicked();
			rate.GetComponentsInChildren<InputField>().Single().text = "Too hard";
			rate.OnSubmitClicked();
			game.Run(1f);
			lock (game.Server.State)
				Assert.Contains(game.Server.State.Events, e => e.ToString().Contains("Too hard"));
			// Low stars never open the store.
			Assert.DoesNotContain(game.Log, l => l.StartsWith("Application.OpenURL: market://"));
			Open(game, rate.OnCloseClicked);
			Assert.NotNull(GameRun.Top<SettingsMobileController>());
		}
	}

	// The dashboard asks once a version, when the server's settings turn it on and enough rounds are
	// played (20 for a player who registered in another version, as here: the sign-up skipped the form).
	[Fact]
	public void RateUsOnTheDashboardAfterEnoughRoundsOnceAVersion()
	{
		using (var game = InSettings())
		{
			Open(game, () => NavigationManager.Instance.Pop());
			Assert.NotNull(GameRun.Top<MainViewController>());
			// The round count is kept per bundle version code. At 19 rounds, returning to the
			// dashboard shows no prompt.
			PlayerPrefs.SetInt("userRoundsForThisVersion:" + TrackedBundleVersion.CurrentAndroidBundleVersionCode, 19);
			Open(game, SettingsMobileController.Open);
			Open(game, () => NavigationManager.Instance.Pop());
			Assert.NotNull(GameRun.Top<MainViewController>());
			PlayerPrefs.SetInt("userRoundsForThisVersion:" + TrackedBundleVersion.CurrentAndroidBundleVersionCode, 20);
			// At 20 rounds the first return shows the prompt, which is answered with Later. The
			// second return must show nothing, so only one RateUsLater event is sent.
			for (int i = 0; i < 2; i++)
			{
				Open(game, SettingsMobileController.Open);
				Open(game, () => NavigationManager.Instance.Pop());
				if (i == 0)
					Open(game, GameRun.Top<RateUsController>().OnLaterClicked);
				Assert.NotNull(GameRun.Top<MainViewController>());
			}
			lock (game.Server.State)
				Assert.Single(game.Server.State.Events, e => e.ToString().Contains("RateUsLater"));
		}
	}

	[Fact]
	public void InfoTooltipOpensWithTextAndCloses()
	{
		using (var game = InSettings())
		{
			// The button sits on a new object outside any view. It opens its popup on top of
			// whatever view is current.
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
		// Swipes made while input is disabled would be lost.
		game.RunUntil(() => !board.inputDisabled);
		return board;
	}

	// The guided words first (a wrong one is not taken), then free play: a word of the dictionary
	// counts once, a string that is none counts as wrong; the time runs out into the round's end and its stats.
	[Fact]
	public void InteractiveTutorialGuidedWordsThenFreePlayEndInStats()
	{
		using (var game = InSettings())
		{
			Open(game, TutorialIntroViewController.Open);
			Open(game, GameRun.Top<TutorialIntroViewController>().OnPlayPressed);
			var tutorial = GameRun.Top<TutorialViewController>();
			// The tutorial's board is fixed, so tile indices name known letters. Tiles 0,1,2,3
			// read WORD, and 9,5,8,13 read GAME.
			Assert.Equal("WORDCASEMGIZTEBP", string.Concat(tutorial.boardController.tileArray.Select(t => t.letterLabel.text)));
			// The hint traces the first word with the cursor.
			game.RunUntil(() => tutorial.cursor.enabled && tutorial.boardController.GetTileFromId(3).connectionLine.gameObject.activeSelf);

			// Tiles 0,1,2 give WOR, which is not the guided word, so no word is counted.
			PlayJobTests.Swipe(game, TutorialBoard(game), new[] { 0, 1, 2 });
			Assert.Equal(0, GameResultData.Instance.numberOfRightWords);
			PlayJobTests.Swipe(game, TutorialBoard(game), new[] { 0, 1, 2, 3 });
			PlayJobTests.Swipe(game, TutorialBoard(game), new[] { 9, 5, 8, 13 });
			Assert.Equal(2, GameResultData.Instance.numberOfRightWords);
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			// The solver lists every word on the board, so one word other than the guided words
			// can be picked for free play.
			tutorial.solver.FindAllWords(tutorial.board, words, moves);
			GameRoundMove free = moves.First(m => m.Word != "WORD" && m.Word != "GAME");
			PlayJobTests.Swipe(game, TutorialBoard(game), free.Sequence);
			// The same word again gets no second right count. After it, 15,14,13 give PBE, and the
			// counts end at 3 right and 1 wrong.
			PlayJobTests.Swipe(game, tutorial.boardController, free.Sequence);
			PlayJobTests.Swipe(game, tutorial.boardController, new[] { 15, 14, 13 });
			Assert.Equal(3, GameResultData.Instance.numberOfRightWords);
			Assert.Equal(1, GameResultData.Instance.numberOfWrongWords);

			// The round ends only when its clock runs out, so this wait passes a larger limit of
			// 80.
			game.RunUntil(() => GameRun.Top<GameOverController>() != null, 80f);
			game.Run(2f);
			GameRun.Top<GameOverController>().Close();
			game.RunUntil(() => GameRun.Top<StatsController>() != null);
			game.Run(1f);
			Assert.Contains(free.Word, GameRun.Top<StatsController>().GetComponentInChildren<StatsTableViewController>().allFoundMoves.Select(m => m.Word));
			// The result data's full word list matches the solver's.
			Assert.Equal(words.Count, GameResultData.Instance.allWords.Count);
			Assert.True(FilePersistantManager.IsTutorialPlayed());
		}
	}

	// Skipped from the intro or from the board, the tutorial counts as played and leads to the new-game menu.
	[Fact]
	public void InteractiveTutorialSkippedLeadsToNewGameMenu()
	{
		using (var game = InSettings())
		{
			Open(game, TutorialIntroViewController.Open);
			Open(game, GameRun.Top<TutorialIntroViewController>().OnSkipPressed);
			Assert.NotNull(GameRun.Top<NewGameController>());
			Assert.True(FilePersistantManager.IsTutorialPlayed());

			// The flag is reset so the intro can be played again and skipped from the board.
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
