/*
 * Runs the end-of-round screen shown after a round is played. Before it shows, it records the
 * starting XP and prepares stats data, building a local one-round `Game` for practice, tutorial
 * and tournament play. Outside practice it also predicts a level-up and submits the round through
 * the tournament, team play or normal game endpoint. While that submission is pending, `Close`
 * does nothing. Once shown, it starts the stat bar animation and highlights the best word on a 4×4
 * mini board. `Close` moves on to the level-up screen or the stats screen, and Twitter sharing
 * first writes a half-screen screenshot to disk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenlera;
using Spitfire;
using System.Linq;
using System;
using System.IO;

[RequireComponent(typeof(ViewController))]
public class GameOverController : MonoBehaviour
{
    [SerializeField]
    private Button m_facebookButton;
	[SerializeField]
    private GameObject m_wordsInfoHolder;

	[SerializeField]
	private Text m_wordsFound;
	[SerializeField]
	private Text m_allWords;

	[SerializeField]
	private Text m_bestWordText;

    public FacebookIntegration facebook;
	
	[SerializeField]
	private BoardController m_boardController;

	[SerializeField]
	private GameOverStats m_gameOverStats;

	[SerializeField]
	private GameObject m_submittingText;

	[SerializeField]
	private GameObject m_clickToContinueText;	

	private bool m_didLevelUp;

	private bool m_submittingRound;

	private TournamentHelper.ClimbingState state;
	private List<TournamentParticipant> climbingWindow;

    /// <summary>
    /// Assigned in `Awake`, so `Open` works only after this component has woken.
    /// </summary>
    private static RuzzleViewController m_viewController;

	/// <summary>
	/// File name shared by `TakeScreenshot`, which writes the image, and `GetImagePath`, which
	/// hands it to the share call.
	/// </summary>
	private static string s_fileName = "ruzzle.png"; 

    public static void Open()
    {
        NavigationManager.Instance.Push(m_viewController);
    }

    private void Awake()
    {
        m_viewController = GetComponent<RuzzleViewController>();

        m_viewController.OnWillShow += OnWillShow;
        m_viewController.OnShown += OnShow;
        m_viewController.OnWillHide += OnWillHide;
        m_viewController.OnHidden += OnHide;
    }

    private void OnWillShow()
    {
		// The starting experience is captured before the round is submitted later in this method.
		GameResultData.Instance.startXp = UserMethods.GetCurrentExperience();

        // Runs first so that `GameResultData.Instance.game` and `currentGameRound` exist for modes
        // that have no server game.
        SetDataForStats();

        if (AbstractGameController.isPracticeMode)
		{
			m_didLevelUp = false;
		}
		else
		{
			// The level-up prediction uses the XP gained this round and is made before submission.
			m_didLevelUp = UserMethods.WillLevelUp(GameResultData.Instance.GetXPGained());
			SendDataToServer();
		}

        m_gameOverStats.ResetView();
        ResetView();

        m_wordsFound.text = GameResultData.Instance.numberOfRightWords.ToString();
        m_allWords.text = "/" + GameResultData.Instance.allWords.Count.ToString();

        SetupMiniBoard();
    }

	public void OnShow()
	{
		m_gameOverStats.didLevelUp = m_didLevelUp;

        if (isActiveAndEnabled)
        {
            StartCoroutine(m_gameOverStats.BarAnimationController());
        }

        GameRoundMove move = GameResultData.Instance.GetMoveWithMostPoints();
        SetSelectedTilesMiniBoard(move);
    }

	public void OnWillHide()
	{
		m_gameOverStats.StorePersonalBestValues();
	}

	public void OnHide()
	{
        ResetView();
	}

	public void SetDataForStats()
	{
		if (AbstractGameController.isPracticeMode || AbstractGameController.isTutorialMode || AbstractGameController.isTournamentMode)
		{
			CreateDummyGameAndRound();
		}

		if (AbstractGameController.isTournamentMode)
		{
			state = TournamentHelper.ClimbingState.Unchanged;
			// The tournament placement window is computed from the total score against the daily
			// leaderboard and kept for `Close` to pass on.
			climbingWindow = TournamentHelper.GetPlacementWindow(out state, GameResultData.Instance.totalScore, TournamentMethods.dailyLeaderboard);
		}
	}

    public void Close()
    {
		// Leaving is blocked until a submit callback calls `EnableContinue`.
		if (m_submittingRound)
		{
			return;
		}
        if (AbstractGameController.isTournamentMode)
        {
            // Tournament stats are handed over before either next screen opens.
            StatsController.SetTournamentStats(state, climbingWindow);
        }
		if (m_didLevelUp)
		{

            var level = UserMethods.GetCurrentLevel();
            LevelUpController.Open(level.level, false);
		}
		else
		{
			StatsController.Open(GameResultData.Instance.game, GameResultData.Instance.currentGameRound);
		}

    }

    public void PostOnFacebookWall()
    {
        DavinciEvents.LogEvent(Event.GuiInteraction, "GameOverController", "ShareBestWordOnFBWall", string.Empty);
		// With no moves, a single space is posted as the word.
		if (GameResultData.Instance.listMoves.Count > 0)
		{
			FacebookSharing.PostBestWordOnFBWall(GameResultData.Instance.GetMoveWithMostPoints().Word, GameResultData.Instance.listMoves.Count);
		}
		else
		{
			FacebookSharing.PostBestWordOnFBWall(" ", GameResultData.Instance.listMoves.Count);
		}
    }

    public void ShareOnTwitter()
    {
        // Both coroutines start in the same frame. `OpenTwitterShare` waits two end-of-frames, so
        // `TakeScreenshot`, which waits one, has already written the file it shares.
        StartCoroutine(TakeScreenshot());
        StartCoroutine(OpenTwitterShare());
    }

    public IEnumerator OpenTwitterShare()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

		var bestMove = GameResultData.Instance.GetMoveWithMostPoints();
		string bestWord = bestMove != null ? bestMove.Word : " ";
		string message = string.Format(LocalizationManager.Localize("{0} was my best word. Challenge me!"), bestWord);
        SocialManager.Instance.TwitterShare(message, success => {
            if (success) {
            }
        }, GetImagePath(), null);
    }

	private void SetupMiniBoard()
	{
		m_boardController.board = GameResultData.Instance.board;
		// Builds a fixed 4×4 grid, then fills tiles, points and bonus appearance from the result
		// board.
		m_boardController.CreateBoard(4, 4);
		m_boardController.SetButtonData(GameResultData.Instance.board.tiles, GameResultData.Instance.board.points);
		m_boardController.SetTileAppearance(GameResultData.Instance.board.bonus);

		if (GameResultData.Instance.listMoves.Count > 0)
		{
			var wordMove = GameResultData.Instance.GetMoveWithMostPoints();

			if (wordMove != null)
				m_bestWordText.text = wordMove.Word + " - " + string.Format(LocalizationManager.Localize("{0} POINTS"), wordMove.TotalScore.ToString());
		}
		else
		{
			m_bestWordText.text = LocalizationManager.Localize("GAME_OVER_BEST_WORD_NO_WORDS");
		}
	}

    /// <summary>
    /// Builds the round result. `LongestWord`, `BestWord` and `BestWordScore` are left unset when
    /// there is no matching move.
    /// </summary>
    private void SendDataToServer()
    {

        var gameResult = new GameRoundResult();
        gameResult.SwipeDistance = GameResultData.Instance.swipeDistance;

        var longestWord = GameResultData.Instance.GetLongestMove();

		if (longestWord != null)
		{
			gameResult.LongestWord = longestWord.Word;
		}

		var bestWordMove = GameResultData.Instance.GetMoveWithMostPoints();

		if (bestWordMove != null)
		{
			gameResult.BestWord = bestWordMove.Word;
			gameResult.BestWordScore = bestWordMove.TotalScore;
		}

        gameResult.Score = GameResultData.Instance.totalScore;
        gameResult.Moves = GameResultData.Instance.listMoves;
		gameResult.Experience = GameResultData.Instance.GetXPGained();
		gameResult.Ink = GameResultData.Instance.GetInkGained();

		// Tournament mode is checked before team play, so it wins if both flags are set.
		if (AbstractGameController.isTournamentMode)
		{
			TournamentMethods.PlayTournamentRound(gameResult, SendDataCallback);
		}
		else if (AbstractGameController.isTeamPlayMode)
		{
			TeamplayMethods.PlayTeamplayRound (gameResult, SendTeamDataCallback);
		}
		else
		{
			var game = GameResultData.Instance.game;
			GameMethods.PlayRound(game, gameResult, SendDataCallback);
		}

		// Shows the submitting text and hides the continue prompt until a callback calls
		// `EnableContinue`.
		m_submittingRound = true;
		m_submittingText.SetActive(true);
		m_clickToContinueText.SetActive(false);
    }


    /// <summary>
    /// Enables continue whether or not `error` is set.
    /// </summary>
    void SendDataCallback(GameResponse response, DavinciConnector.Error error)
    {
		EnableContinue();
    }

	void SendTeamDataCallback(TeamGame response, DavinciConnector.Error error)
	{
		EnableContinue();
	}

	private void EnableContinue()
	{
		m_submittingRound = false;
		m_submittingText.SetActive(false);
		m_clickToContinueText.SetActive(true);
	}

    private void ResetView()
    {
		m_bestWordText.text = string.Empty;
    }

	/// <summary>
	/// Highlights the tiles of `move.Sequence`, but only the first `move.Word.Length` ids. Example:
	/// a 4-letter word with 5 ids selects the first 4 tiles. A null move highlights nothing.
	/// </summary>
	private void SetSelectedTilesMiniBoard(GameRoundMove move)
	{
		int count = 0;

        if (move != null) {
			foreach (int id in move.Sequence)
			{
                if (move.Word.Length > count)
				{
					TileController tile = m_boardController.GetTileFromId(id);
					tile.SetSelected(true);
				}

				count++;
			}
        }
	}

	/// <summary>
	/// Builds a local game with state 1, round 0 and the current user as player 1, plus one round
	/// carrying the encoded moves and move times. Both are stored on `GameResultData` so `Close`
	/// can open stats without a server game.
	/// </summary>
	private void CreateDummyGameAndRound()
	{
		Game game = new Game() {
            state = 1,
            round = 0,
            player1User = new RuzzleUser() { userId = UserMethods.Player.userId }
		};

		GameRound round = new GameRound();
		GameRoundMove longestMove = GameResultData.Instance.GetLongestMove();
		if (longestMove != null) {
            round.longestWord = longestMove.Word;
		}
		GameRoundMove mostPointsMove = GameResultData.Instance.GetMoveWithMostPoints();
		if (mostPointsMove != null) {
            round.bestWord = mostPointsMove.Word;
            round.bestWordScore = mostPointsMove.TotalScore;
		}
        round.player1Moves = GameHelper.EncodeMoves(GameResultData.Instance.listMoves);
        round.player1MoveTimes = GameHelper.EncodeMoveTimes(GameResultData.Instance.listMoves);

		round.Game = game;
        round.swipeDistance = GameResultData.Instance.swipeDistance;

		game.rounds = new List<GameRound>() { round };

		GameResultData.Instance.game = game;
		GameResultData.Instance.currentGameRound = round;
	}

    /// <summary>
    /// Grabs the top half of the screen after rendering. Unity's pixel origin is at the bottom
    /// left, so reading from y = height/2 covers the upper half. The image is encoded as PNG, the
    /// texture is destroyed, and the file is overwritten on each share.
    /// </summary>
    IEnumerator TakeScreenshot()
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        
        var tempTex = new Texture2D(width, height / 2, TextureFormat.RGB24, false);
        tempTex.ReadPixels(new Rect(0, height / 2, width, height / 2), 0, 0);
        tempTex.Apply();

		byte[] screenshot = tempTex.EncodeToPNG();
		Destroy(tempTex);

        var filePath = DataPathResolver.ruzzlePersistentDataPath + "/" + s_fileName;

		File.WriteAllBytes(filePath, screenshot);
    }

	string GetImagePath()
    {
        return DataPathResolver.ruzzlePersistentDataPath + "/" + s_fileName;
	}
}
