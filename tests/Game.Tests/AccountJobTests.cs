using System;
using System.Linq;
using DavinciConnector;
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("Engine")]
public class AccountJobTests
{
	#region Helpers

	static LoginViewController Login(GameRun game)
	{
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		// The view slides in; a push meanwhile is refused, as a tap would be.
		game.Run(1f);
		return GameRun.Top<LoginViewController>();
	}

	// The texts of the open alert, joined by "|".
	static string Alert()
	{
		return AlertViewManagerNew.Instance.IsShowingAlert
			? string.Join("|", AlertViewManagerNew.Instance.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0))
			: null;
	}

	static void WaitForAlert(GameRun game, string text)
	{
		game.RunUntil(() => Alert() != null && Alert().Contains(text));
	}

	static void Register(GameRun game, string username, string password, string email)
	{
		Login(game).RegisterUser();
		game.Run(0.6f);
		var form = UnityEngine.Object.FindObjectOfType<RegisterUserViewController>();
		form.usernameInputField.text = username;
		form.passwordInputField.text = password;
		form.emailInputField.text = email;
		form.RegisterAction();
	}

	// Sign-up through the form, the tutorial's pages, then the dashboard.
	static void RegisterToDashboard(GameRun game, string username, string password)
	{
		Register(game, username, password, username + "@example.com");
		game.RunUntil(() => GameRun.Top<TutorialController>() != null);
		for (int page = 0; page < 5; page++)
			UnityEngine.Object.FindObjectOfType<NextButtonController>().OnNextClicked();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null);
	}

	static void UsernameLogin(GameRun game, string username, string password)
	{
		LoginViewController login = GameRun.Top<LoginViewController>();
		if (!login.m_loginWithRuzzleAccountView.gameObject.activeSelf)
		{
			login.UsernameLogin();
			game.Run(0.6f);
		}
		var panel = UnityEngine.Object.FindObjectOfType<UsernameLoginView>();
		panel.ShowKeyboard();
		TouchScreenKeyboard.Submit(username);
		game.Run(0.1f);
		panel.passwordInputField.text = password;
		panel.LoginAction();
	}

	#endregion

	#region Jobs

	[Fact]
	public void FirstLaunchShowsSplashThenLoginView()
	{
		using (var game = new GameRun())
		{
			game.RunUntil(() => GameRun.Top<RuzzleSplashController>() != null && NavigationManager.Instance.CurrentView.gameObject.activeInHierarchy);
			game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		}
	}

	[Fact]
	public void RegisterShowsTutorialThenDashboardWithWarmCaches()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			game.RunUntil(() => AchievementMethods.GetAchievementListFromCache() != null);
			Assert.Equal("alice", UserMethods.Player.username);
			Assert.NotNull(GameMethods.GetAllGameListsFromCache());
			Assert.NotNull(StatisticMethods.GetAllPlayerStatisticFromCache());
			Assert.NotNull(CommerceMethods.GetCachedCommerceDetails());
			Assert.True(CommerceMethods.GetCachedCommerceWalletCoins().amount > 0);
		}
	}

	[Fact]
	public void LaterLaunchLogsInWithStoredCredentials()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			game.Relaunch(true);
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			Assert.Equal("alice", UserMethods.Player.username);
		}
	}

	[Fact]
	public void FirstLaunchOnAKnownDeviceOffersItsAccount()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			game.Relaunch(false);
			WaitForAlert(game, "'alice'");
			UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			Assert.Equal("alice", UserMethods.Player.username);
		}
	}

	[Fact]
	public void LoginWithUsernameAndPasswordOpensDashboard()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			game.Relaunch(false);
			WaitForAlert(game, "'alice'");
			UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>().Cancel();
			Login(game);
			UsernameLogin(game, "alice", "secret1");
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			Assert.Equal("alice", UserMethods.Player.username);
		}
	}

	[Fact]
	public void ResetPasswordSendsTheRequestAndConfirms()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			game.Relaunch(false);
			WaitForAlert(game, "'alice'");
			UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>().Cancel();
			Login(game).ForgotPassword();
			game.Run(0.6f);
			var panel = UnityEngine.Object.FindObjectOfType<ResetPasswordLoginView>();
			panel.emailInputField.text = "alice@example.com";
			panel.OnSubmit();
			WaitForAlert(game, "An email has been sent");
		}
	}

	[Fact]
	public void FacebookSignUpTakesTheFirstNameThenLaterSignsIn()
	{
		System.Environment.SetEnvironmentVariable("FB_USER_ID", "1001");
		System.Environment.SetEnvironmentVariable("FB_USER_NAME", "Ann Lee");
		try
		{
			using (var game = new GameRun())
			{
				Login(game).GetComponent<FacebookLogin>().LoginWithFacebookClicked();
				game.RunUntil(() => GameRun.Top<TutorialController>() != null);
				Assert.Equal("Ann", UserMethods.Player.username);
				game.Relaunch(false);
				Login(game).GetComponent<FacebookLogin>().LoginWithFacebookClicked();
				game.RunUntil(() => GameRun.Top<MainViewController>() != null);
				Assert.Equal("Ann", UserMethods.Player.username);
			}
		}
		finally
		{
			System.Environment.SetEnvironmentVariable("FB_USER_ID", null);
			System.Environment.SetEnvironmentVariable("FB_USER_NAME", null);
		}
	}

	[Fact]
	public void BackOnLoginViewAsksToQuitAndQuits()
	{
		using (var game = new GameRun())
		{
			Login(game);
			Input.PressKey(KeyCode.Escape);
			WaitForAlert(game, "QUIT_APPLICATION_EXIT_BUTTON");
			UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
			Assert.True(EngineLoop.quitRequested);
		}
	}

	#endregion
}
