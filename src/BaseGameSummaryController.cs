/*
 * Fills a three-round game summary screen from `game` and keeps it current by polling the server.
 * `SetViewData` pushes round data to the three round controllers, then player names and scores to
 * both sides, then refreshes the bottom controller's buttons and total. `RefreshGameSummaryView`
 * fetches the game by id, and its callback swaps in the new game and redraws only when
 * `lastUpdated` has changed. `CheckWonOrLostGames` then records finished game ids in PlayerPrefs,
 * so the virtual `UpdateWonLostUI` hook runs only the first time a finished game is seen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using Fenlera;

using Spitfire;

public class BaseGameSummaryController : MonoBehaviour
{
    public RoundController roundController1;
    public RoundController roundController2;
    public RoundController roundController3;
    public PlayerDataController mySide;
    public PlayerDataController opponentSide;

    public Game game;

    protected GameResultData gameResultData;

    //Refresh stuff
    public static float refreshFrequency = 60;
    protected IEnumerator refreshGameSummaryView;

    public GameObject titleHeaderprefab;
    public GameObject ruzzleLogoHeaderprefab;

	[SerializeField]
	protected GameSummaryBottomController gameSummaryBottomController;

    protected virtual void UpdateWonLostUI()
    {
    }

    protected virtual void ResignConfirmButtonCallback(bool confirm)
    {
    }

    protected void SetViewData()
    {
        SetRoundData();
        SetPlayerData();

		gameSummaryBottomController.SetButtonStates();
		gameSummaryBottomController.SetTotalText();
    }

    private void SetPlayerData()
    {
		mySide.SetPlayerData(UserMethods.Player, true);
		mySide.SetScoreGameSummaryView(game.MyScore, game.IsGameResigned);

        opponentSide.SetPlayerData(game.Opponent, true);
		opponentSide.SetScoreGameSummaryView(CalculateOpponentScore(), game.IsGameResigned);
    }

    /// <summary>
    /// Sums the opponent's score over rounds 0 through the current round, counting a round only
    /// when both players are done, so the opponent's result in a round the local player has not
    /// played stays hidden. Example: current round 1, round 0 both done with opponent 40, round 1
    /// done by the opponent only gives 40.
    /// </summary>
    private int CalculateOpponentScore()
    {
        var score = 0;

        // The `<=` includes the current round, so `game.rounds` must hold at least
        // `CurrentRound.round + 1` entries.
        for (int i = 0; i <= game.CurrentRound.round; i++)
        {
            var round = game.rounds[i];
            if (round.OpponentDone && round.MeDone)
            {
                score += round.OpponentScore;
            }
        }

        return score;
    }

    /// <summary>
    /// Indexes 0, 1 and 2 directly, so `game.rounds` must hold at least three rounds.
    /// </summary>
    private void SetRoundData()
    {
		roundController1.SetRoundsData(game.rounds[0], game.CurrentRound.round, game.IsGameResigned);
		roundController2.SetRoundsData(game.rounds[1], game.CurrentRound.round, game.IsGameResigned);
		roundController3.SetRoundsData(game.rounds[2], game.CurrentRound.round, game.IsGameResigned);
    }

    public void GotoStatsView(int round)
    {
        // Stats open only for games that are not resigned and rounds the local player has
        // finished; otherwise the tap is ignored.
        if (game.IsGameResigned || !game.rounds[round].MeDone)
        {
            return;
        }

		AbstractGameController.currentGameMode = AbstractGameController.GameMode.NormalGame;
        StatsController.Open(game, game.rounds[round]);
    }

    public void StartGame(AbstractGameController.GameMode gameMode)
    {
        GameController.Open(game, gameMode);
    }

    public void RefreshGameSummaryView()
    {
        if (game == null)
        {
            return;
        }

        GameMethods.GetGame(game.id, RefreshedGameSummaryViewCallback);
    }

    private void RefreshedGameSummaryViewCallback(Game updatedGame, DavinciConnector.Error error)
    {
        //Do nothing if the view is closed
        if (game == null)
        {
            return;
        }

        // The id check rejects a response for a different game, and the `lastUpdated` comparison
        // skips redrawing when nothing changed.
        if ((game.id == updatedGame.id) && (game.lastUpdated != updatedGame.lastUpdated))
        {
            game = updatedGame;
            SetViewData();
            CheckWonOrLostGames();
        }
    }

    protected void CheckWonOrLostGames()
    {
        if (game.ParsedState != GameState.FINISHED)
        {
            return;
        }
		
        // The key holds underscore-separated game ids, oldest first.
        string playedGameID = PlayerPrefs.GetString("playedGamesIDs", string.Empty);
        string newValue;

        // With nothing stored, the first id is written without a separator.
        if (playedGameID.Equals(string.Empty))
        {
            PlayerPrefs.SetString("playedGamesIDs", game.id.ToString());

            UpdateWonLostUI();
            return;
        }

        // Each stored id is matched whole, bounded by underscores, so a longer stored id that
        // contains this id does not count as already seen.
        if (("_" + playedGameID + "_").Contains("_" + game.id.ToString() + "_"))
        {
            return;
        }

        // With 100 or more ids stored, the oldest is dropped before appending, which keeps the
        // list bounded. Example: "1_2_…_100" becomes "2_…_100_101".
        if (playedGameID.Split('_').Length >= 100)
        {
            int oldestgameIndex = playedGameID.IndexOf('_');
            newValue = playedGameID.Substring(oldestgameIndex + 1) + string.Format("_{0}", game.id);
        }
        else
        {
            newValue = playedGameID + string.Format("_{0}", game.id);
        }

        PlayerPrefs.SetString("playedGamesIDs", newValue);


		UpdateWonLostUI();
    }
}
