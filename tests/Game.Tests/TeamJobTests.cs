using System.Collections.Generic;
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

	// A finger down on the first tile, over each, up on the last, one frame a step, as the Player's swipe.
	static void Swipe(GameRun game, BoardController board, IList<int> ids)
	{
		foreach (int id in ids)
		{
			Input.SetMouse(board.GetTileFromId(id).transform.position, true);
			game.Run(1f / 30f);
		}
		Input.SetMouse(board.GetTileFromId(ids[ids.Count - 1]).transform.position, false);
		game.Run(2f / 30f);
	}

	static JObject ServerUser(GameRun game)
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

	// The open single-button alert's title, or null.
	static string AlertTitle()
	{
		SingleButtonAlertView alert = Object.FindObjectsOfType<SingleButtonAlertView>().FirstOrDefault();
		return alert == null ? null : alert.GetComponentsInChildren<Text>(true).First(t => t.name == "m_titleText").text;
	}

	// A new team: invite-only, with a chosen shirt; a short name is refused before any request and
	// a taken name by the server, each with its alert.
	[Fact]
	public void CaptainCreatesAnInviteOnlyTeamAndTakenOrShortNamesAreRefused()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Captain", 10);
			GameRun.Top<MainViewController>().ShowTeamPlayView();
			game.RunUntil(() => GameRun.Top<TeamTutorialController>() != null);
			game.Run(1f);
			GameRun.Top<TeamTutorialController>().JoinTeamClicked();
			game.RunUntil(() => GameRun.Top<TeamJoinViewController>() != null && game.Server.State.Teams.Count > 0);
			game.Run(1f);
			GameRun.Top<TeamJoinViewController>().OnClickCreateTeam();
			game.RunUntil(() => GameRun.Top<TeamCreateViewController>() != null);
			game.Run(1f);
			TeamCreateViewController create = GameRun.Top<TeamCreateViewController>();
			InputField name = create.GetComponentsInChildren<InputField>(true).First(f => f.name == "m_teamName");

			int teams = game.Server.State.Teams.Count;
			name.text = "Ab";
			create.OnClickCreateTeam();
			game.Run(1f);
			Assert.Equal(LocalizationManager.Localize("TEAM_CREATE_NAME_TOO_SHORT_TITLE"), AlertTitle());
			Assert.Equal(teams, game.Server.State.Teams.Count);
			Object.FindObjectsOfType<SingleButtonAlertView>().First().Confirm();
			game.Run(1f);

			string taken = (string)game.Server.State.Teams[0]["name"];
			name.text = taken.ToUpper();
			create.OnClickCreateTeam();
			game.RunUntil(() => AlertTitle() == LocalizationManager.Localize("TEAM_CREATE_NAME_ALREADY_TAKEN_TITLE"));
			Object.FindObjectsOfType<SingleButtonAlertView>().First().Confirm();
			game.Run(1f);

			name.text = "Night Owls";
			create.OnClickPrivacy();
			create.ShirtSelected(103);
			create.OnClickCreateTeam();
			game.RunUntil(() => TeamplayHelper.IsInTeam());
			JObject team = game.Server.State.Teams.Last();
			Assert.Equal("Night Owls", (string)team["name"]);
			Assert.Equal(0, (int)team["privacy"]);
			Assert.Equal(103, (int)team["icon"]);
			Assert.Equal(UserMethods.Player.userId, (long)team["captainId"]);
			game.RunUntil(() => GameRun.Top<TeamViewController>() != null);
		}
	}

	// A player who has not played this week's tournament is offered to join it; the extra time
	// booster is bought with ink and used up by the round, whose result enters the player.
	[Fact]
	public void PlayerJoinsTheTournamentWithTheTimeBoosterAndTheRoundReachesTheServer()
	{
		using (var game = new GameRun())
		{
			SignUp(game, "Racer", 7);
			PlayerPrefs.SetInt("developmentGameTime", 1);
			Assert.True(TournamentHelper.IsTournamentPending());
			GameRun.Top<MainViewController>().ShowTournamentView();
			game.RunUntil(() => GameRun.Top<TournamentWelcomeController>() != null);
			game.Run(1f);
			TournamentWelcomeController welcome = GameRun.Top<TournamentWelcomeController>();
			long ink = game.Server.State.Balance(ServerUser(game), 6);
			welcome.timeBoosterButton.BoosterButtonPressed();
			Assert.True(welcome.timeBoosterButton.IsActivated());
			Assert.False(welcome.bonusBoosterButton.IsActivated());
			game.RunUntil(() => game.Server.State.Balance(ServerUser(game), 6) == ink - 40);

			welcome.onClickPlayTournament();
			Assert.False(welcome.timeBoosterButton.IsActivated());
			game.RunUntil(() => GameRun.Top<GameController>() != null);
			Assert.Equal(21f, Object.FindObjectOfType<TimeController>().GetTime());
			GameController play = GameRun.Top<GameController>();
			game.RunUntil(() => play.TimeController.isTimeRunning);
			var words = new List<string>();
			var moves = new List<GameRoundMove>();
			new Solver().FindAllWords(play.board, words, moves);
			Swipe(game, play.boardController, moves.OrderByDescending(m => m.Sequence.Count).First().Sequence);
			int score = GameResultData.Instance.totalScore;
			Assert.True(score > 0);

			game.RunUntil(() => GameRun.Top<GameOverController>() != null, 40f);
			JObject tournament = game.Server.State.Tournaments.Last();
			game.RunUntil(() => (int?)tournament["_scores"][UserMethods.Player.userId.ToString()] == score);
			Assert.True(TournamentHelper.IsTournamentActive());
			Assert.Equal((long)tournament["tournamentId"], TournamentMethods.tournament.tournamentId);
		}
	}
}
