using System.Linq;
using Fenlera;
using Xunit;

[Collection("Engine")]
public class AccountJobTests
{
	[Fact]
	public void FirstLaunchShowsSplashThenLoginView()
	{
		using (var game = new GameRun())
		{
			game.RunUntil(() => GameRun.Top<RuzzleSplashController>() != null && NavigationManager.Instance.CurrentView.gameObject.activeInHierarchy);
			game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		}
	}
}
