using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Spitfire;
using UnityEngine;
using Xunit;

// The join and leave rules that the join and settings views rest on: a quick join puts the player
// into the first of the teams offered, and leaving makes the player team-less at once, before the
// server answers. Through the game's own client (SpitfireGameObject, TeamplayMethods) against the
// game server stand-in on a free loopback port.
[Collection("Engine")]
public class TeamViewTests : IDisposable
{
	readonly GameServer.Server m_server;

	public TeamViewTests()
	{
		EngineLoop.Reset();
		m_server = new GameServer.Server(GameServer.Server.FreePort());
		m_server.Start();
		GameObject scripts = SceneBuilder.Create("Scripts");
		SceneBuilder.Add<AndroidPermissions>(scripts);
		SceneBuilder.Add<AndroidFileStorageResolver>(scripts);
		SceneBuilder.Add<AdTracker>(scripts);
		SpitfireGameObject spitfire = SceneBuilder.Add<SpitfireGameObject>(scripts);
		spitfire.InitSpitfire("en_US");
		// The client's server address points at the stand-in (the setting is shared with other tests).
		typeof(DavinciConnector.QueueExecutor).GetProperty("ApiUrl").SetValue(spitfire.QueueExecutor, "http://127.0.0.1:" + m_server.Port + "/api/");
	}

	public void Dispose()
	{
		EngineLoop.Reset();
		m_server.Dispose();
	}

	// Runs frames until the receiver has been called.
	static T Wait<T>(Action<DavinciConnector.RequestReceiver<T>> send) where T : DavinciConnector.Response
	{
		T answer = null;
		bool done = false;
		send((result, error) => { Assert.Null(error); answer = result; done = true; });
		RunUntil(() => done);
		return answer;
	}

	static void RunUntil(Func<bool> done)
	{
		var clock = Stopwatch.StartNew();
		while (!done() && clock.ElapsedMilliseconds < 10000)
		{
			EngineLoop.Run(0.05f);
			Thread.Sleep(2);
		}
		Assert.True(done(), "no answer");
	}

	[Fact]
	public void QuickJoinTakesTheFirstTeamAndLeavingDropsItAtOnce()
	{
		Wait<DavinciConnector.SessionUser>(r => UserMethods.RegisterUser("Joiner", "secret", "", r));
		List<Team> teams = Wait<TeamResult>(r => TeamplayMethods.RequestAvailableTeams(FilePersistantManager.GetCurrentLanguage(), UserMethods.Player.ranking, r)).teams;
		Assert.NotEmpty(teams);

		Wait<TeamResult>(r => TeamplayMethods.AutoJoinTeam(teams.ConvertAll(t => t.teamId), r));
		Assert.True(TeamplayHelper.IsTeamFetched());
		Assert.Equal(teams[0].teamId, TeamplayMethods.team.teamId);

		bool left = false;
		TeamplayMethods.LeaveTeam(teams[0].teamId, (result, error) => { Assert.Null(error); left = true; });
		Assert.False(TeamplayHelper.IsInTeam());
		Assert.Null(TeamplayMethods.team);
		RunUntil(() => left);
		Assert.False(TeamplayHelper.IsInTeam());
	}

	// A team round's experience enters once: the level goes up only when the round passes the level's end.
	[Fact]
	public void TeamRoundXpBelowTheLevelsEndKeepsTheLevel()
	{
		Wait<DavinciConnector.SessionUser>(r => UserMethods.RegisterUser("Climber", "secret", "", r));
		List<Team> teams = Wait<TeamResult>(r => TeamplayMethods.RequestAvailableTeams(FilePersistantManager.GetCurrentLanguage(), UserMethods.Player.ranking, r)).teams;
		Wait<TeamResult>(r => TeamplayMethods.AutoJoinTeam(teams.ConvertAll(t => t.teamId), r));
		// The header's chip counter listens to the wallet.
		CommerceMethods.RegisterChipWalletListener(wallet => { });
		TeamplayMethods.AcceptTeamGame(Wait<TeamResult>(TeamplayMethods.RequestTeamGame).games[0], 0);

		TeamplayMethods.PlayTeamplayRound(new GameRoundResult { Experience = 60, Moves = new List<GameRoundMove>() }, null);
		Assert.Equal(60, UserMethods.GetCurrentExperience());
		Assert.Equal(1, UserMethods.GetCurrentLevelNumber());
		TeamplayMethods.PlayTeamplayRound(new GameRoundResult { Experience = 50, Moves = new List<GameRoundMove>() }, null);
		Assert.Equal(110, UserMethods.GetCurrentExperience());
		Assert.Equal(2, UserMethods.GetCurrentLevelNumber());
	}
}
