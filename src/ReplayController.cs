/*
 * Replays a finished round as a timed race in which two boards show the same board, and recorded
 * player and opponent moves flash once the replay clock passes their time offset. Open stores the
 * round on the shared view and pushes it. OnWillShow sets the timer length, hooks the tick and
 * time-out callbacks, and resets scores and move cursors. OnShow builds the boards and starts the
 * timer unless the store toggler is locked, in which case FeatureUnlocked for Replay starts it.
 * Each tick advances both cursors and refreshes the scores and slider, and time-out pops the view.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Fenlera;
using Spitfire;

[RequireComponent(typeof(ViewController))]
public class ReplayController : MonoBehaviour
{
	private const float delayTimerStart = 1f;
	public static bool isPracticeMode;
	public static bool isTournamentMode;
	private int ticksPassed = 0;
	private int time = 120;

	// public Reference variables
	public BoardController boardController;
	public BoardController opponentBoardController;
	public PlayerDataController playerPortrait;
	public PlayerDataController opponentPortrait;
	public FloatingStoreCellToggler storeCellToggler;

	public Spitfire.GameRound round;
	public Board board;

	public Slider scoreSlider;
	public Text playerScoreText;
	public Text opponentScoreText;
	public Text playerWordCountText;
	public Text opponentWordCountText;

	public TimeController timeController;

	IOrderedEnumerable<GameRoundMove> playerMoves;
	IEnumerator<GameRoundMove> currentPlayerMove;

	int playerScore;
	int playerWordcount;
	bool lastPlayerMoveReached;

	IOrderedEnumerable<GameRoundMove> opponentMoves;
	IEnumerator<GameRoundMove> currentOpponentMove;

	int opponentScore;
	int opponentWordcount;
	bool lastOpponentMoveReached;

	/// <summary>
	/// Static so Open can reach the instance; it is set in Awake, so Open only works after this
	/// component has awoken.
	/// </summary>
	static RuzzleViewController s_viewController;

	public static void Open(Spitfire.GameRound round)
	{
		s_viewController.GetComponent<ReplayController>().round = round;
		NavigationManager.Instance.Push(s_viewController);
	}

	void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();

		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnWillHide += OnWillHide;
	}

	void OnWillShow()
	{
		storeCellToggler.OnWillShow();
		// Tournament and team-play rounds replay in 60 seconds and all others in 120; the same
		// value seeds the timer here and starts it in StartTimer.
		if (AbstractGameController.isTournamentMode || AbstractGameController.isTeamPlayMode)
		{
			time = 60;
		} 
		else
		{
			time = 120;
		}

		timeController.SetTimerStartValue(time);
		timeController.TimeIsOut = TimeIsOut;
		timeController.OnTick = OnTick;

		playerPortrait.SetPlayerData(UserMethods.Player, true);
		opponentPortrait.SetPlayerData(round.Game.Opponent, true);

		ResetGame();

		SoundPlayer.soundPlayerInstance.PlayStartSound();

		// Resets the replay clock, because OnTick derives elapsed time from this count rather than
		// from elapsedTime.
		ticksPassed = 0;
	}

	void OnShow()
	{
		ShowGameViewUI();
	}

	void OnWillHide()
	{
		if(timeController.isTimeRunning)
		{
			timeController.isTimeRunning = false;
			timeController.StopSound();
		}

		// Detaching the callbacks keeps ticks and a time-out from reaching this view after it
		// hides.
		timeController.TimeIsOut = null;
		timeController.OnTick = null;
	}

	private void ResetGame()
	{
		board = GameResultData.Instance.board;
		boardController.board = board;
		opponentBoardController.board = board;

		playerWordcount = 0;
		opponentWordcount = 0;

		playerScore = 0;
		opponentScore = 0;

		lastPlayerMoveReached = false;
		lastOpponentMoveReached = false;

		UpdateScoreSlider();

		// Each list is sorted by TimeOffset and its enumerator moved onto the first move, so
		// OnTick can read Current directly; an empty or missing list marks that side finished at
		// once.
		if((round.OpponentMoves != null) && round.OpponentMoves.Count > 0)
		{
			opponentMoves = round.OpponentMoves.OrderBy(x => x.TimeOffset);
			currentOpponentMove = opponentMoves.GetEnumerator();
			currentOpponentMove.MoveNext();
		}
		else
		{
			lastOpponentMoveReached = true;
		}

		if((round.MyMoves != null) && round.MyMoves.Count > 0)
		{
			playerMoves = round.MyMoves.OrderBy(x => x.TimeOffset);
			currentPlayerMove = playerMoves.GetEnumerator();
			currentPlayerMove.MoveNext();
		}
		else
		{
			lastPlayerMoveReached = true;
		}
	}

	private void ShowGameViewUI()
	{
		CreateBoard();

		if(!storeCellToggler.IsLocked())
		{
			StartTimer();
		}
	}

	private void StartTimer()
	{
		timeController.StartCountDownTimer(time);
		timeController.PlaySound();
	}

	public void FeatureUnlocked(GameFeature feature)
	{
		if(feature == GameFeature.Replay)
		{
			StartTimer();
		}
	}

	private void CreateBoard()
	{
		boardController.CreateBoard(4, 4);
		opponentBoardController.CreateBoard(4, 4);

		if(isPracticeMode || isTournamentMode)
		{

		}

		boardController.SetButtonData(board.tiles, board.points);
		boardController.SetTileAppearance(board.bonus);

        opponentBoardController.SetButtonData(board.tiles, board.points);
        opponentBoardController.SetTileAppearance(board.bonus);
	}

	void UpdateBoardControllerWithMove(Spitfire.GameRoundMove move, BoardController boardController)
	{
		boardController.FlashSequence(move.Sequence);
	}

	void OnTick(float elapsedTime)
	{
		ticksPassed++;

		// Assumes 30 ticks per second with integer division: tick 45 gives 45 * 1000 / 30 = 1500
		// ms.
		var millSecondsPassed = ticksPassed * 1000 / 30;

		bool exists = false;

		if(!lastPlayerMoveReached)
		{
			// Plays every move whose offset has passed within this tick, so several words can land
			// at once; the first future move stops the loop and stays Current for the next tick.
			do
			{
				GameRoundMove move = currentPlayerMove.Current;
				if(move.TimeOffset > millSecondsPassed)
				{
					break;
				}

				playerScore += board.TotalScoreForSequence(move.Sequence);
				++playerWordcount;

				boardController.FlashSequence(move.Sequence);

				// exists keeps the loop going only while another move is available.
				if(!(exists = currentPlayerMove.MoveNext()))
				{
					lastPlayerMoveReached = true;
				}
			} while(exists);
		}

		if(!lastOpponentMoveReached)
		{
			do
			{
				GameRoundMove move = currentOpponentMove.Current;
				if(move.TimeOffset > millSecondsPassed)
				{
					break;
				}

				opponentScore += board.TotalScoreForSequence(move.Sequence);
				++opponentWordcount;

				opponentBoardController.FlashSequence(move.Sequence);

				if(!(exists = currentOpponentMove.MoveNext()))
				{
					lastOpponentMoveReached = true;
				}
			} while(exists);
		}

		UpdateScoreSlider();
	}

	private void UpdateScoreSlider()
	{
		playerScoreText.text = playerScore.ToString();
		opponentScoreText.text = opponentScore.ToString();

		playerWordCountText.text = string.Format(LocalizationManager.Localize("{0} words"), playerWordcount.ToString());
		opponentWordCountText.text = string.Format(LocalizationManager.Localize("{0} words"), opponentWordcount.ToString());

		// With no points yet the slider stays centred; otherwise it shows the player's share, so
		// 30 against 10 gives 0.75.
		var sliderValue = 0.5f;

		if((opponentScore + playerScore) > 0)
		{
			sliderValue = (float)playerScore / (float)(opponentScore + playerScore);
		}

		scoreSlider.DOValue(sliderValue, 0.5f, false);
	}

	private void TimeIsOut(object sender, EventArgs e)
	{
		NavigationManager.Instance.Pop();
	}
}
