using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The tournament and team-play jobs as a new player runs them: the game's scene on a manual clock
// against the server stand-in, reached through the views' own methods (the buttons' targets).
[Collection("Engine")]
public class TeamJobTests
{
	// Signs a new player up through the game's client and reaches the main view at the given level
	// (the game's development level override).
	static void SignUp(GameRun game, string name, int level)
	{
		UnityEngine.Debug.Logged += (m, st, t) => System.IO.File.AppendAllText("/tmp/teamlog.txt", t + ": " + m + "\n" + (t == LogType.Exception ? st + "\n" : ""));
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(1f);
		bool signedUp = false;
		UserMethods.RegisterUser(name, "secret1", name + "@example.com", (user, error) => { Assert.Null(error); signedUp = true; });
		game.RunUntil(() => signedUp);
		PlayerPrefs.SetInt("developmentLevelOverride", level);
		MainViewController.Open();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null && TeamplayHelper.IsTeamPlayEnabled());
		game.Run(1f);
	}

	JObject ServerUser(GameRun game)
	{
		return game.Server.State.UserById(UserMethods.Player.userId);
	}

	[Fact]
	public void NewPlayerJoinsAnOpenTeamFromTheIntro()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Joiner", 10);
			GameRun.Top<MainViewController>().ShowTeamPlayView();
			Assert.True(TeamplayHelper.IsTeamPlayUnlocked());
			game.RunUntil(() => GameRun.Top<TeamTutorialController>() != null);
			game.Run(1f);
			GameRun.Top<TeamTutorialController>().JoinTeamClicked();
			game.RunUntil(() => GameRun.Top<TeamJoinViewController>() != null);
			game.Run(1f);
			TeamJoinViewController join = GameRun.Top<TeamJoinViewController>();
			game.RunUntil(() => join.GetComponentsInChildren<TeamLeagueCellController>().Length > 0);
			join.OnClickQuickJoin();
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null && TeamplayHelper.IsTeamFetched());
			long teamId = TeamplayMethods.team.teamId;
			Assert.Equal(teamId, (long)ServerUser(game)["teamDetails"]["teamId"]);
		}
	}
}
