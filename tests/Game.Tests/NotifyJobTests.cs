using System.Linq;
using Fenlera;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class NotifyJobTests
{
	// A new player registers and reaches the dashboard.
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
		game.Run(5f);
		System.Console.Error.WriteLine("TOP " + NavigationManager.Instance.CurrentView.name);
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
}
