/*
 * Drives the whole game through GameRun for sign-up, login, logout, Facebook and quit flows, and
 * checks the views, alerts and session that each flow leaves. Each test advances frames with Run
 * and RunUntil, and calls the game's own view methods where a person would tap. It then reads the
 * result from the static singletons (NavigationManager, AlertViewManagerNew, UserMethods) and from
 * the fake server's state. Relaunch(true) is followed by the stored-credential login, and
 * Relaunch(false) by the fresh-start offers. The helpers chain in a fixed order: Login waits for
 * the view, Register and UsernameLogin fill its panels, and RegisterToDashboard and
 * ReinstallOffersAccount build on them.
 */
using System;
using System.Linq;
using DavinciConnector;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit runs classes in the same collection one after another, so tests never overlap on the
/// shared static singletons, PlayerPrefs and Input.
/// </summary>
[Collection("Engine")]
public class AccountJobTests
{
	#region Helpers

	static LoginViewController Login(GameRun game)
	{
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null, 60f);
		// The view slides in; a push meanwhile is refused, as a tap would be.
		game.Run(1f);
		return GameRun.Top<LoginViewController>();
	}

	// The texts of the open alert, joined by "|".
	internal static string Alert()
	{
		// Null when no alert is open, which callers use to wait for a dismissal. Empty texts are
		// dropped, so indexes into the split count only visible texts.
		return AlertViewManagerNew.Instance.IsShowingAlert
			? string.Join("|", AlertViewManagerNew.Instance.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.Length > 0))
			: null;
	}

	static void WaitForAlert(GameRun game, string text)
	{
		// Contains makes a fragment of the alert's text enough. The null check comes first because
		// the alert can close between frames.
		game.RunUntil(() => Alert() != null && Alert().Contains(text), 60f);
	}

	static void Register(GameRun game, string username, string password, string email)
	{
		// The extra 0.6 s of frames lets the form open before its fields are set directly.
		// RegisterAction only submits the form, so callers wait for the outcome themselves.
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
		game.RunUntil(() => GameRun.Top<TutorialController>() != null, 60f);
		game.Run(1f);
		// Five Next clicks take the tutorial to its end. The button is looked up again on each
		// click.
		for (int page = 0; page < 5; page++)
			UnityEngine.Object.FindObjectOfType<NextButtonController>().OnNextClicked();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null, 60f);
		game.Run(1f);
	}

	// An account made on this device, then the game reinstalled: its start offers that account.
	static MessageChoiceAlertView ReinstallOffersAccount(GameRun game, string username)
	{
		// The password secret1 is the one the later username logins use.
		RegisterToDashboard(game, username, "secret1");
		game.Relaunch(false);
		// The offer names the account in single quotes, e.g. 'alice'.
		WaitForAlert(game, "'" + username + "'");
		return UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>();
	}

	static void UsernameLogin(GameRun game, string username, string password)
	{
		LoginViewController login = GameRun.Top<LoginViewController>();
		// The username panel is opened only when hidden, because a second attempt on the same
		// login view finds it already shown.
		if (!login.m_loginWithRuzzleAccountView.gameObject.activeSelf)
		{
			login.UsernameLogin();
			game.Run(0.6f);
		}
		var panel = UnityEngine.Object.FindObjectOfType<UsernameLoginView>();
		panel.ShowKeyboard();
		// The name goes in through the on-screen keyboard, while the password is set directly on
		// its field.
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
			// Checking activeInHierarchy as well makes sure the splash is shown, not only pushed.
			game.RunUntil(() => GameRun.Top<RuzzleSplashController>() != null && NavigationManager.Instance.CurrentView.gameObject.activeInHierarchy, 60f);
			game.RunUntil(() => GameRun.Top<LoginViewController>() != null, 60f);
		}
	}

	[Fact]
	public void RegisterShowsTutorialThenDashboardWithWarmCaches()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			// The warm-up's answers arrive one by one after the dashboard shows.
			game.RunUntil(() => AchievementMethods.GetAchievementListFromCache() != null && GameMethods.GetAllGameListsFromCache() != null
				&& StatisticMethods.GetAllPlayerStatisticFromCache() != null && CommerceMethods.GetCachedCommerceWalletCoins() != null, 60f);
			Assert.Equal("alice", UserMethods.Player.username);
			// A new account starts with a positive coin balance.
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
			game.RunUntil(() => GameRun.Top<MainViewController>() != null, 60f);
			Assert.Equal("alice", UserMethods.Player.username);
		}
	}

	[Fact]
	public void FirstLaunchOnAKnownDeviceOffersItsAccount()
	{
		using (var game = new GameRun())
		{
			// Confirm takes the offered account straight to the dashboard, with no login form.
			ReinstallOffersAccount(game, "alice").Confirm();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null, 60f);
			Assert.Equal("alice", UserMethods.Player.username);
		}
	}

	[Fact]
	public void LoginWithUsernameAndPasswordOpensDashboard()
	{
		using (var game = new GameRun())
		{
			// Cancel declines the offer, which leaves the login view.
			ReinstallOffersAccount(game, "alice").Cancel();
			Login(game);
			UsernameLogin(game, "alice", "secret1");
			game.RunUntil(() => GameRun.Top<MainViewController>() != null, 60f);
			Assert.Equal("alice", UserMethods.Player.username);
		}
	}

	[Fact]
	public void ResetPasswordSendsTheRequestAndConfirms()
	{
		using (var game = new GameRun())
		{
			ReinstallOffersAccount(game, "alice").Cancel();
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
		using (var game = new GameRun())
		{
			// This must precede the click. The username becomes the first word of the display
			// name: "Ann Lee" gives "Ann".
			GameRun.FacebookUser("1001", "Ann Lee");
			Login(game).GetComponent<FacebookLogin>().LoginWithFacebookClicked();
			game.RunUntil(() => GameRun.Top<TutorialController>() != null, 60f);
			Assert.Equal("Ann", UserMethods.Player.username);
			// After the fresh start, the same Facebook id 1001 finds the existing account, so the
			// dashboard opens instead of the tutorial.
			game.Relaunch(false);
			Login(game).GetComponent<FacebookLogin>().LoginWithFacebookClicked();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null, 60f);
			Assert.Equal("Ann", UserMethods.Player.username);
		}
	}

	// The senders of the app requests that the player received (one of them a friend who plays) get a game each once
	// the Facebook login is done.
	[Fact]
	public void FacebookLoginStartsGamesWithTheSendersOfAppRequests()
	{
		using (var game = new GameRun())
		{
			// The server-side users carry the Facebook ids that the request senders below refer
			// to.
			JObject me = game.Server.State.NewUser("Ann", "pw");
			me["facebookId"] = "1001";
			var senders = new[] { game.Server.State.NewUser("Bo", "pw"), game.Server.State.NewUser("Cy", "pw") };
			senders[0]["facebookId"] = "2001";
			senders[1]["facebookId"] = "2002";
			// The later arguments are id:name pairs. Per the test's comment, 2001 is also a friend
			// who plays, and both 2001 and 2002 sent requests.
			GameRun.FacebookUser("1001", "Ann Lee", "2001:Bo Ek", "2001:Bo Ek,2002:Cy Dahl");
			Login(game).GetComponent<FacebookLogin>().LoginWithFacebookClicked();
			game.RunUntil(() => GameRun.Top<MainViewController>() != null);
			// The wait lasts up to 10 s, until each sender is in some game. The assert then
			// requires that game to include Ann too.
			game.RunUntil(() => senders.All(s => game.Server.State.Games.Any(g => game.Server.State.IsIn(g, s))), 10f);
			Assert.All(senders, s => Assert.Contains(game.Server.State.Games, g => game.Server.State.IsIn(g, s) && game.Server.State.IsIn(g, me)));
		}
	}

	[Fact]
	public void BackOnLoginViewAsksToQuitAndQuits()
	{
		using (var game = new GameRun())
		{
			Login(game);
			Input.PressKey(KeyCode.Escape);
			WaitForAlert(game, "Do you want to quit the game?");
			UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
			// This is checked right after Confirm, with no frames run, so the quit request is set
			// in the same call.
			Assert.True(EngineLoop.quitRequested);
		}
	}

	[Fact]
	public void LogoutClearsStoredCredentialsAndOpensLoginView()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			SettingsMobileController.Open();
			game.Run(1f);
			GameRun.Top<SettingsMobileController>().onClickAccountSettings();
			game.RunUntil(() => GameRun.Top<SettingsAccountController>() != null, 60f);
			game.Run(1f);
			GameRun.Top<SettingsAccountController>().LogoutClicked();
			Login(game);
			// The logout removed the stored credentials, so a relaunch would not log in by itself.
			Assert.False(UserMethods.CanAutologin());
			// A login in the same run sets the session up again: the wallets are read anew.
			UsernameLogin(game, "alice", "secret1");
			game.RunUntil(() => GameRun.Top<MainViewController>() != null && CommerceMethods.GetCachedCommerceWalletCoins() != null, 60f);
		}
	}

	[Fact]
	public void BackOnDashboardAsksToQuitAndQuits()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			Input.PressKey(KeyCode.Escape);
			WaitForAlert(game, "Do you want to quit the game?");
			UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>().Confirm();
			Assert.True(EngineLoop.quitRequested);
		}
	}

	#endregion

	#region Error paths

	[Fact]
	public void LoginErrorsShowTheirPopups()
	{
		using (var game = new GameRun())
		{
			ReinstallOffersAccount(game, "alice").Cancel();
			Login(game);

			// bob was never registered. The alert is dismissed and its closing awaited before the
			// next attempt.
			UsernameLogin(game, "bob", "secret1");
			WaitForAlert(game, "Unknown username");
			UnityEngine.Object.FindObjectOfType<SingleButtonAlertView>().Confirm();
			game.RunUntil(() => Alert() == null, 60f);

			UsernameLogin(game, "alice", "wrong11");
			WaitForAlert(game, "Incorrect password");
			// A wrong password leaves the login view on top.
			Assert.NotNull(GameRun.Top<LoginViewController>());
		}
	}

	[Fact]
	public void StoredCredentialsTheServerRefusesLeadToLoginView()
	{
		using (var game = new GameRun())
		{
			RegisterToDashboard(game, "alice", "secret1");
			game.Relaunch(true);
			// The stored password is overwritten with the stored username, so the autologin sends
			// alice/alice, which the server refuses.
			PlayerPrefs.SetString("password", PlayerPrefs.GetString("username"));
			game.RunUntil(() => GameRun.Top<LoginViewController>() != null, 60f);
		}
	}

	[Fact]
	public void RegisterChecksPasswordAndAsksOnceForMissingEmail()
	{
		using (var game = new GameRun())
		{
			// abcd has four characters, one short of the five required, and the email is left
			// empty.
			Register(game, "alice", "abcd", "");
			WaitForAlert(game, "Password must contain at least 5 characters");
			UnityEngine.Object.FindObjectOfType<SingleButtonAlertView>().Confirm();
			game.RunUntil(() => Alert() == null, 60f);

			var form = UnityEngine.Object.FindObjectOfType<RegisterUserViewController>();
			// abcde meets the minimum, so the next check is the missing email.
			form.passwordInputField.text = "abcde";
			form.RegisterAction();
			WaitForAlert(game, "Without an email address");
			UnityEngine.Object.FindObjectOfType<MessageChoiceAlertView>().Cancel();
			game.RunUntil(() => Alert() == null, 60f);

			// The same submit now goes through without asking about the email again.
			form.RegisterAction();
			game.RunUntil(() => GameRun.Top<TutorialController>() != null, 60f);
			Assert.Equal("alice", UserMethods.Player.username);
		}
	}

	[Fact]
	public void TakenNameOffersSuggestionsAndPickingOneRegistersIt()
	{
		using (var game = new GameRun())
		{
			ReinstallOffersAccount(game, "alice").Cancel();
			Register(game, "alice", "other11", "other@example.com");
			game.RunUntil(() => UnityEngine.Object.FindObjectOfType<MultipleChoiceAlertView>() != null, 60f);
			// This is the third non-empty text of the suggestion alert, which is expected to start
			// with alice and to become the username after ConfirmChoice1.
			string choice = Alert().Split('|')[2];
			Assert.StartsWith("alice", choice);
			UnityEngine.Object.FindObjectOfType<MultipleChoiceAlertView>().ConfirmChoice1();
			game.RunUntil(() => GameRun.Top<TutorialController>() != null, 60f);
			Assert.Equal(choice, UserMethods.Player.username);
		}
	}

	[Fact]
	public void ResetPasswordErrorsShowTheirPopups()
	{
		using (var game = new GameRun())
		{
			Login(game).ForgotPassword();
			game.Run(0.6f);
			var panel = UnityEngine.Object.FindObjectOfType<ResetPasswordLoginView>();
			// The email field is still empty here.
			panel.OnSubmit();
			WaitForAlert(game, "Enter your email address to reset your password.");
			UnityEngine.Object.FindObjectOfType<SingleButtonAlertView>().Confirm();
			game.RunUntil(() => Alert() == null, 60f);

			panel.emailInputField.text = "nobody@example.com";
			panel.OnSubmit();
			WaitForAlert(game, "No user found with this email address");
		}
	}

	[Fact]
	public void CancelledFacebookLoginStaysOnLoginViewAndCanRetry()
	{
		using (var game = new GameRun())
		{
			// No FacebookUser call precedes this click, and the test expects it to end as
			// cancelled.
			FacebookLogin facebook = Login(game).GetComponent<FacebookLogin>();
			facebook.LoginWithFacebookClicked();
			game.Run(1f);
			Assert.NotNull(GameRun.Top<LoginViewController>());
			Assert.False(UserMethods.IsLoggedIn);

			GameRun.FacebookUser("1002", "Bo Ek");
			facebook.LoginWithFacebookClicked();
			game.RunUntil(() => GameRun.Top<TutorialController>() != null, 60f);
			Assert.Equal("Bo", UserMethods.Player.username);
		}
	}

	[Fact]
	public void FacebookSignUpWithATakenNameTakesTheFirstSuggestion()
	{
		using (var game = new GameRun())
		{
			// Registering Ann first makes that name taken for the Facebook sign-up.
			ReinstallOffersAccount(game, "Ann").Cancel();
			GameRun.FacebookUser("1003", "Ann Lee");
			Login(game).GetComponent<FacebookLogin>().LoginWithFacebookClicked();
			game.RunUntil(() => GameRun.Top<TutorialController>() != null, 60f);
			Assert.NotEqual("Ann", UserMethods.Player.username);
			Assert.StartsWith("Ann", UserMethods.Player.username);
		}
	}

	#endregion
}
