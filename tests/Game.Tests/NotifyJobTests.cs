using System.Linq;
using ObvoTec;
using Spitfire;
using Fenlera;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class NotifyJobTests
{
	// A new player registers, passes the tutorial and reaches the dashboard.
	static void SignUp(GameRun game, string name)
	{
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		// RegisterUser opens the registration view, and the one-second run lets it appear before
		// its fields are filled in.
		Object.FindObjectOfType<LoginViewController>().RegisterUser();
		game.Run(1f);
		RegisterUserViewController register = Object.FindObjectOfType<RegisterUserViewController>();
		register.usernameInputField.text = name;
		register.passwordInputField.text = "secret1";
		register.emailInputField.text = name + "@example.com";
		register.RegisterAction();
		game.RunUntil(() => GameRun.Top<TutorialController>() != null);
		game.Run(1f);
		// The tutorial's last Next.
		MainViewController.Open();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null);
	}

	[Fact]
	public void PushIdIsRegisteredAndRemindersWaitWhileAway()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "nora");
			// The push id counts as registered once the server holds a device token for some user.
			game.RunUntil(() => game.Server.State.Users.Any(u => (string)u["deviceToken"] != null));
			// The settings have to be loaded before focus is lost, and the other reminder tests
			// wait for them in the same way.
			game.RunUntil(() => Spitfire.CommonMethods.GetSettings() != null);
			// Losing focus schedules exactly one reminder, and regaining focus removes it.
			EngineLoop.SendApplicationFocus(false);
			Assert.Single(AndroidJavaObject.ScheduledReminders);
			EngineLoop.SendApplicationFocus(true);
			Assert.Empty(AndroidJavaObject.ScheduledReminders);
		}
	}

	[Fact]
	public void NotificationRefreshesTheDashboard()
	{
		using (var game = new GameRun())
		{
			int refreshes = 0;
			System.Action counter = () => refreshes++;
			// The counter is subscribed after the GameRun is built, because GameRun clears the
			// listeners on this event when it starts.
			GameMethods.GameListRefreshedEvent += counter;
			SignUp(game, "olle");
			// The dashboard's own reads of the lists are done.
			game.RunUntil(() => refreshes >= 1);
			// The counter is removed before the notification, so the last wait depends only on the
			// cached lists.
			GameMethods.GameListRefreshedEvent -= counter;
			game.Run(2f);
			GameServer.State state = game.Server.State;
			// The server answers in real time on its own thread, so its state is locked while the
			// invite is added.
			lock (state)
				GameServer.Games.Invite(state, state.Users.First(u => u["_bot"] != null), UserMethods.Player.userId, 0, GameServer.Games.HeadToHead);
			NotificationManager notifications = Object.FindObjectOfType<NotificationManager>();
			notifications.NotificationEvent("2");
			// The notification alone must make the game read the lists again; within five seconds
			// the cache holds exactly that one invite.
			game.RunUntil(() => GameMethods.GetAllGameListsFromCache().Invites.Count == 1, 5f);
		}
	}

	[Fact]
	public void RemindersOnlyWhenEnabled()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "pia");
			game.RunUntil(() => CommonMethods.GetSettings() != null);
			// With notifications turned off, losing focus schedules no reminder at all.
			NotificationManager.SetHasEnabledNotifications(false);
			EngineLoop.SendApplicationFocus(false);
			Assert.Empty(AndroidJavaObject.ScheduledReminders);
		}
	}

	[Fact]
	public void QuietHoursMoveAReminder()
	{
		var start = new System.TimeSpan(22, 0, 0);
		var end = new System.TimeSpan(8, 0, 0);
		// This window runs past midnight, from 22:00 to 08:00. 23:30 and 02:00 fall inside it and
		// 12:00 falls outside it.
		Assert.True(NotificationManager.IsTimeBetweenTwoTimes(new System.TimeSpan(23, 30, 0), start, end));
		Assert.True(NotificationManager.IsTimeBetweenTwoTimes(new System.TimeSpan(2, 0, 0), start, end));
		Assert.False(NotificationManager.IsTimeBetweenTwoTimes(new System.TimeSpan(12, 0, 0), start, end));
	}

	[Fact]
	public void BannerOnTheDashboardUntilAdsAreRemoved()
	{
		int banners = 0;
		System.Action<float> bannerCounter = h => banners++;
		// The counter is attached before the GameRun is created, so the first banner the dashboard
		// loads is counted.
		AdSupport.Banner.OnBannerLoaded += bannerCounter;
		try
		{
			using (var game = new GameRun())
			{
				SignUp(game, "rut");
				game.RunUntil(() => banners == 1);
				// The remove-ads product is added only to the local inventory. Leaving the
				// dashboard and coming back must then load no second banner, so the count stays at
				// 1.
				UserMethods.AddLocallyToInventory(new DavinciConnector.CommerceProduct { name = GameFeature.RuzzleRemoveAds.ToString() });
				game.Run(1f);
				NewGameController.Open();
				game.RunUntil(() => GameRun.Top<NewGameController>() != null);
				game.Run(1f);
				NavigationManager.Instance.Pop();
				game.RunUntil(() => GameRun.Top<MainViewController>() != null);
				game.Run(1f);
				Assert.Equal(1, banners);
			}
		}
		finally
		{
			AdSupport.Banner.OnBannerLoaded -= bannerCounter;
		}
	}

	// A random opponent's game, played from its summary.
	static void StartRound(GameRun game)
	{
		GameMethods.RequestRandomOpponent(FilePersistantManager.GetCurrentLanguage());
		Spitfire.Game random = null;
		// Waits for a game with a real id, one the server has created, to show up in the cached
		// lists.
		game.RunUntil(() => (random = GameMethods.GetAllGameListsFromCache().Games.FirstOrDefault(g => g.id > 0)) != null);
		game.Run(1f);
		ClassicGameSummaryController.Open(random);
		game.RunUntil(() => GameRun.Top<ClassicGameSummaryController>() != null);
		game.Run(1f);
		GameRun.Top<ClassicGameSummaryController>().OnPlayClicked();
		// The round counts as started only once its clock is running.
		game.RunUntil(() => GameRun.Top<GameController>() != null && GameRun.Top<GameController>().TimeController.isTimeRunning);
	}

	[Fact]
	public void InterstitialAfterARound()
	{
		int interstitials = 0;
		System.Action<string> counter = p => interstitials++;
		AdSupport.Interstitial.OnInterstitialShown += counter;
		try
		{
			using (var game = new GameRun())
			{
				SignUp(game, "vera");
				StartRound(game);
				GameRun.Top<GameController>().OnDoneButton();
				game.RunUntil(() => GameRun.Top<StatsController>() != null);
				game.Run(1f);
				// Reaching the statistics shows no ad yet. The interstitial comes only when the
				// player backs out with Escape, and the summary follows it.
				Assert.Equal(0, interstitials);
				Input.PressKey(KeyCode.Escape);
				game.RunUntil(() => interstitials == 1);
				game.RunUntil(() => GameRun.Top<ClassicGameSummaryController>() != null);
			}
		}
		finally
		{
			AdSupport.Interstitial.OnInterstitialShown -= counter;
		}
	}

	[Fact]
	public void InterstitialsKeepToTheDailyCap()
	{
		using (var game = new GameRun())
		{
			game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
			// This sets up one interstitial placement whose interval has a tick delay of 1 and a
			// cap of 2 impressions.
			AdSupport.Initialize("{\"interstitial\":{\"placements\":[{\"name\":\"gamesummaryA\",\"adUnitId\":\"unit\",\"intervalId\":\"daily\"}],"
				+ "\"intervals\":[{\"id\":\"daily\",\"tickDelay\":1,\"maxImpressions\":2}]},\"banner\":{\"placements\":[]},\"rewardedVideo\":{\"placements\":[]}}");
			var shown = new System.Collections.Generic.List<bool>();
			for (int round = 0; round < 6; round++)
			{
				AdSupport.Interstitial.LoadPlacement("gamesummaryA");
				bool due = AdSupport.Interstitial.IsTimeForInterstitial("gamesummaryA");
				// An ad is shown only when one is due, so only the ads actually shown count toward
				// the cap.
				if (due)
					AdSupport.Interstitial.ShowPlacement("gamesummaryA");
				shown.Add(due);
			}
			// One round between two ads, and no more than two a day.
			Assert.Equal(new[] { false, true, false, true, false, false }, shown);
			// AdSupport is static, so the test config is cleared before the next run.
			AdSupport.Clear();
		}
	}

	static void ReadyForPausePopup(GameRun game, string name)
	{
		SignUp(game, name);
		game.RunUntil(() => CommonMethods.GetSettings() != null);
		game.Run(1f);
		// Level 3 and three rounds in this version are the least that lets the popup show. The
		// next test lowers each one by one and expects no popup.
		UserMethods.Player.userProgress.userExperienceLevel = 3;
		PlayerPrefs.SetInt("userRoundsForThisVersion:" + TrackedBundleVersion.CurrentAndroidBundleVersionCode, 3);
	}

	[Fact]
	public void PausePermissionPopupAndItsAnswers()
	{
		using (var game = new GameRun())
		{
			ReadyForPausePopup(game, "tove");
			Assert.True(GamePausePermissionManager.TryShowGamePausePopup());
			game.RunUntil(() => GameRun.Top<GamePausePopupController>() != null);
			game.Run(1f);
			// After Later, the popup is not offered again on a normal check. It is offered again
			// when the check passes true, as on a return from suspension.
			GameRun.Top<GamePausePopupController>().OnLaterClicked();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			// Asked again only a week later, unless the game comes back from a suspension.
			Assert.False(GamePausePermissionManager.TryShowGamePausePopup());
			Assert.True(GamePausePermissionManager.TryShowGamePausePopup(true));
			game.RunUntil(() => GameRun.Top<GamePausePopupController>() != null);
			game.Run(1f);
			GameRun.Top<GamePausePopupController>().OnCancelClicked();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			Assert.False(GamePausePermissionManager.TryShowGamePausePopup());
			game.Run(1f);
			Assert.True(GamePausePermissionManager.TryShowGamePausePopup(true));
			game.RunUntil(() => GameRun.Top<GamePausePopupController>() != null);
			game.Run(1f);
			GameRun.Top<GamePausePopupController>().OnAcceptClicked();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			// Accepting grants the phone-state permission, and after that the popup is never
			// offered, not even with true.
			Assert.True(AndroidPermissions.Instance.HasPermission(AndroidPermissions.Permission.READ_PHONE_STATE));
			Assert.False(GamePausePermissionManager.TryShowGamePausePopup(true));
		}
	}

	[Fact]
	public void PausePopupWaitsForLevelAndRounds()
	{
		using (var game = new GameRun())
		{
			ReadyForPausePopup(game, "uno");
			UserMethods.Player.userProgress.userExperienceLevel = 2;
			Assert.False(GamePausePermissionManager.TryShowGamePausePopup());
			UserMethods.Player.userProgress.userExperienceLevel = 3;
			PlayerPrefs.SetInt("userRoundsForThisVersion:" + TrackedBundleVersion.CurrentAndroidBundleVersionCode, 2);
			Assert.False(GamePausePermissionManager.TryShowGamePausePopup());
		}
	}

	// Back on the dashboard with the pause popup due and two new achievements: the achievements
	// show one at a time, then the pause popup, then the dashboard.
	[Fact]
	public void DashboardShowsNewAchievementsOneAtATimeThenThePausePopup()
	{
		using (var game = new GameRun())
		{
			ReadyForPausePopup(game, "vera");
			GameAchievement[] kinds = { GameAchievement.TIE, GameAchievement.LEMON };
			foreach (GameAchievement kind in kinds)
				AchievementMethods.newlyCompletedAchievements.Add(new System.Collections.Generic.List<Achievement> { new Achievement { name = kind.ToString(),
					achievement = kind, level = 1, steps = 1, userAchievement = new UserAchievement { completed = true, stepsComplete = 1 } } });
			GameRun.Top<MainViewController>().ShowProfileView();
			game.RunUntil(() => GameRun.Top<ProfileController>() != null);
			game.Run(1f);
			// Escape from the profile returns to the dashboard, and that return starts the queued
			// views.
			Input.PressKey(KeyCode.Escape);
			foreach (GameAchievement kind in kinds)
			{
				// Top can be null while views change, so the check uses ?. and compares with true.
				game.RunUntil(() => GameRun.Top<AchievementDetailsController>()?.isActiveAndEnabled == true);
				game.Run(1f);
				Assert.Equal(kind, GameRun.Top<AchievementDetailsController>().achievements[0].achievement);
				GameRun.Top<AchievementDetailsController>().CloseAchievementsDetails();
			}
			game.RunUntil(() => GameRun.Top<GamePausePopupController>() != null);
			game.Run(1f);
			GameRun.Top<GamePausePopupController>().OnLaterClicked();
			game.RunUntil(() => GameRun.Top<MainViewController>()?.isActiveAndEnabled == true);
		}
	}

	[Fact]
	public void PhoneCallPausesTheRoundUntilResume()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "siv");
			StartRound(game);
			GameController round = GameRun.Top<GameController>();
			AndroidJavaObject.IncomingCall();
			// Half a second lets the pause take hold before the frozen time is read.
			game.Run(0.5f);
			float paused = round.TimeController.GetTime();
			game.Run(2f);
			Assert.False(round.TimeController.isTimeRunning);
			Assert.Equal(paused, round.TimeController.GetTime());
			round.ResumeGameClicked();
			game.Run(1f);
			Assert.True(round.TimeController.isTimeRunning);
			// The clock counts down: after a second of running it is more than half a second below
			// the paused value.
			Assert.True(round.TimeController.GetTime() < paused - 0.5f);
		}
	}
}
