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
			game.RunUntil(() => game.Server.State.Users.Any(u => (string)u["deviceToken"] != null));
			game.RunUntil(() => Spitfire.CommonMethods.GetSettings() != null);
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
			SignUp(game, "olle");
			game.Run(2f);
			int refreshes = 0;
			System.Action counter = () => refreshes++;
			GameMethods.GameListRefreshedEvent += counter;
			try
			{
				NotificationManager notifications = Object.FindObjectOfType<NotificationManager>();
				// Not a group number: nothing happens.
				notifications.NotificationEvent("chat");
				game.Run(3f);
				Assert.Equal(0, refreshes);
				notifications.NotificationEvent("2");
				game.RunUntil(() => refreshes > 0, 5f);
			}
			finally
			{
				GameMethods.GameListRefreshedEvent -= counter;
			}
		}
	}

	[Fact]
	public void RemindersOnlyWhenEnabled()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "pia");
			game.RunUntil(() => CommonMethods.GetSettings() != null);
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
		Assert.True(NotificationManager.IsTimeBetweenTwoTimes(new System.TimeSpan(23, 30, 0), start, end));
		Assert.True(NotificationManager.IsTimeBetweenTwoTimes(new System.TimeSpan(2, 0, 0), start, end));
		Assert.False(NotificationManager.IsTimeBetweenTwoTimes(new System.TimeSpan(12, 0, 0), start, end));
	}

	[Fact]
	public void BannerOnDashboardAndInterstitialAfterARound()
	{
		int banners = 0, interstitials = 0;
		System.Action<float> bannerCounter = h => banners++;
		System.Action<string> interstitialCounter = p => interstitials++;
		AdSupport.Banner.OnBannerLoaded += bannerCounter;
		AdSupport.Interstitial.OnInterstitialShown += interstitialCounter;
		try
		{
			using (var game = new GameRun())
			{
				SignUp(game, "rut");
				game.RunUntil(() => banners == 1);
				PlayRound(game);
				Assert.Equal(1, interstitials);
			}
		}
		finally
		{
			AdSupport.Banner.OnBannerLoaded -= bannerCounter;
			AdSupport.Interstitial.OnInterstitialShown -= interstitialCounter;
		}
	}

	// From the dashboard's New game, a practice round starts.
	static void StartPractice(GameRun game)
	{
		game.Run(1f);
		NewGameController.Open();
		game.RunUntil(() => GameRun.Top<NewGameController>() != null);
		GameRun.Top<NewGameController>().PracticeModeClicked();
		game.RunUntil(() => GameRun.Top<GameController>() != null && GameRun.Top<GameController>().TimeController.isTimeRunning);
	}

	// A practice round ended with Done; Back leaves its summary.
	static void PlayRound(GameRun game)
	{
		StartPractice(game);
		GameRun.Top<GameController>().OnDoneButton();
		game.RunUntil(() => GameRun.Top<ClassicGameSummaryController>() != null);
		Input.PressKey(KeyCode.Escape);
		game.Run(1f);
	}

	[Fact]
	public void PhoneCallPausesTheRoundUntilResume()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "siv");
			StartPractice(game);
			GameController round = GameRun.Top<GameController>();
			AndroidJavaObject.IncomingCall();
			game.Run(0.5f);
			float paused = round.TimeController.GetTime();
			game.Run(2f);
			Assert.False(round.TimeController.isTimeRunning);
			Assert.Equal(paused, round.TimeController.GetTime());
			round.ResumeGameClicked();
			game.Run(1f);
			Assert.True(round.TimeController.isTimeRunning);
			Assert.True(round.TimeController.GetTime() < paused - 0.5f);
		}
	}
}
