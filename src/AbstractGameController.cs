/*
 * Runs one word-grid round: tile presses build up the current move, a subclass's CheckWord judges
 * it, and the helpers here score it, record it and reward it. ResetMove must run before any tile
 * press, because SetCurrentlyPressedTile reads Word.Length and appends to Sequence.
 * IsWordAlreadyFound and WordFound commit moves into the GameResultData singleton, which holds the
 * total score, the word count, the found moves and the XP. HandleGameOver closes the round and
 * opens the game-over screen after a delay. The static currentGameMode is shared by every instance
 * and switches behaviour per mode, for example skipping XP in practice.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DavinciCommunity.Common;
using DG.Tweening;
using I2.Loc;
using Spitfire;
using UnityEngine;

public abstract class AbstractGameController : MonoBehaviour
{
    /// <summary>
    /// Extra XP that CalculateXp adds on top of the length bonus at the next found word and then
    /// resets to zero, so each amount is granted once.
    /// </summary>
    public int aggregatedXP;

    public enum GameMode
    {
        NormalGame,
        PracticeMode,
        TournamentMode,
        TeamPlayMode,
        Tutorial
    }


    /// <summary>
    /// Static, so one mode holds for all controllers at once; each is*Mode property below is a
    /// plain comparison against it.
    /// </summary>
    public static GameMode currentGameMode;

    public WordController wordController;

    public BoardController boardController;

    public Transform wordControllerPosition;

    public GameRoundMove currentMove;

    public Board board;

    public GameOverController gameOverView;

    [SerializeField]
    private TimeController m_timeController;
    public TimeController TimeController { get { return m_timeController; } }

    [SerializeField]
    private InkGainedController m_inkGainedController;
    public InkGainedController InkGainedController { get { return m_inkGainedController; } }

    [SerializeField]
    private HeaderController m_headerController;

    [SerializeField]
    private WidgetController m_widgetController;
    public WidgetController WidgetController { get { return m_widgetController; } }


    [SerializeField]
    private DashboardController m_dashboardController;

    public FileReader fileReader = new FileReader();
    public Solver solver = new Solver();

    /// <summary>
    /// Resting local position of the word panel. It is captured in Awake and captured again in
    /// Start off mobile, and AnimateFailFeedback shakes around it so repeated shakes don't drift.
    /// </summary>
    private Vector3 initialWordControllerPosition;

    public static bool isNormalGameMode
    {
        get
        {
            return currentGameMode == GameMode.NormalGame;
        }
    }
    public static bool isTournamentMode
    {
        get
        {
            return currentGameMode == GameMode.TournamentMode;
        }
    }
    public static bool isTeamPlayMode
    {
        get
        {
            return currentGameMode == GameMode.TeamPlayMode;
        }
    }
    public static bool isPracticeMode
    {
        get
        {
            return currentGameMode == GameMode.PracticeMode;
        }
    }
    public static bool isTutorialMode
	{
        get{
            return currentGameMode == GameMode.Tutorial;
        }
	}

	protected virtual void Awake()
    {
        initialWordControllerPosition = wordControllerPosition.transform.localPosition;
	}

    void Start()
    {
        if (!Ruzzle.Environment.IsMobile())
        {
            initialWordControllerPosition = wordControllerPosition.transform.localPosition;
        }
    }

    /// <summary>
    /// The click sound gets the word length before the letter is appended, so the first tile passes
    /// 0. Word and Sequence grow together, which keeps the letters in step with the tile ids that
    /// are scored later.
    /// </summary>
    public void SetCurrentlyPressedTile(TileController newlyPressedButton)
    {
        SoundPlayer.soundPlayerInstance.PlayClickSound(currentMove.Word.Length);
        currentMove.Word += (newlyPressedButton.letterLabel.text);
        currentMove.Sequence.Add(newlyPressedButton.id);
        wordController.UpdateWordLabel(currentMove.Word);
    }

    /// <summary>
    /// Gives the next move an empty word and sequence; without it the first tile press would touch
    /// null fields.
    /// </summary>
    protected void ResetMove()
    {
        currentMove = new GameRoundMove();
        currentMove.Sequence = new List<int>();
        currentMove.Word = string.Empty;
    }

    /// <summary>
    /// Only checks and gives sound feedback and does not record the move. A repeat plays the repeat
    /// sound and returns true, while a new word plays the correct sound pitched by
    /// GameHelper.GetSoundScore of its board score and returns false.
    /// </summary>
    protected bool IsWordAlreadyFound()
    {
        if (!Fenlera.Singleton<GameResultData>.Instance.HasMove(currentMove))
        {
            SoundPlayer.soundPlayerInstance.PlayCorrectSound(GameHelper.GetSoundScore(board.TotalScoreForSequence(currentMove.Sequence)));
            return false;
        }
        else 
        {
            SoundPlayer.soundPlayerInstance.PlayRepeatSound();
            return true;
        }
    }

    /// <summary>
    /// Commits a move that has already been accepted: it scores the sequence on the board, stores
    /// the move, increments the word count, adds to the running total and shows the total in the
    /// header. It grants XP outside practice and then animates the moving score labels.
    /// </summary>
    protected void WordFound()
    {
        currentMove.TotalScore = board.TotalScoreForSequence(currentMove.Sequence);
        currentMove.Word = currentMove.Word;
        Fenlera.Singleton<GameResultData>.Instance.AddMove(currentMove); 
        Fenlera.Singleton<GameResultData>.Instance.numberOfRightWords++;
        Fenlera.Singleton<GameResultData>.Instance.totalScore += currentMove.TotalScore;
        m_headerController.SetTitle(Fenlera.Singleton<GameResultData>.Instance.totalScore.ToString(), false);
        
        if (!isPracticeMode)
		{
			CalculateXp();
		}

        wordController.UpdateMovingLabels(board.TotalScoreForSequence(currentMove.Sequence));
    }

    /// <summary>
    /// Shakes the word panel to +20, then -20, then back to rest on local X, taking 0.05 s per
    /// step, and repeats this 3 times (about 0.45 s). The targets are absolute offsets from the
    /// rest position, so the panel ends where it started.
    /// </summary>
    public void AnimateFailFeedback()
    {
        Sequence wordControllerShakeSequence;

        wordControllerShakeSequence = DOTween.Sequence();
        wordControllerShakeSequence.Append(wordControllerPosition.DOLocalMoveX(initialWordControllerPosition.x + 20f, .05f));
        wordControllerShakeSequence.Append(wordControllerPosition.DOLocalMoveX(initialWordControllerPosition.x - 20f, .05f));
        wordControllerShakeSequence.Append(wordControllerPosition.DOLocalMoveX(initialWordControllerPosition.x, .05f));
        wordControllerShakeSequence.SetLoops(3);
    }

    /// <summary>
    /// Moves are sorted before the board, allWords and listAllMoves are passed to the solver. Input
    /// is then locked, the tiles drop, the end sound plays and the timer sound stops.
    /// ShowGameOverScene is scheduled 2.75 s later through Invoke by name, so renaming that method
    /// breaks the call silently.
    /// </summary>
    protected void HandleGameOver()
    {
        Fenlera.Singleton<GameResultData>.Instance.SortAllMoves();
        solver.FindAllWords(board, Fenlera.Singleton<GameResultData>.Instance.allWords, Fenlera.Singleton<GameResultData>.Instance.listAllMoves);

        boardController.inputDisabled = true;
        boardController.AnimateDropTiles();
		SoundPlayer.soundPlayerInstance.PlayEndSound();

        m_timeController.StopSound();
        Invoke("ShowGameOverScene", 2.75f);
        wordController.enabled = false;
    }

 
    /// <summary>
    /// Reached only through the string-based Invoke in HandleGameOver.
    /// </summary>
    private void ShowGameOverScene()
    {
        GameOverController.Open();
    }

    /// <summary>
    /// Each subclass decides here whether currentMove counts, combining the protected helpers of
    /// this class.
    /// </summary>
    public abstract void CheckWord();

    /// <summary>
    /// Length bonus: words of 8 or more letters get +5, 7 letters +3, 6 letters +2, and shorter
    /// words nothing, added to aggregatedXP. For example, aggregatedXP 4 with a 7-letter word
    /// grants 7.
    /// </summary>
    private void CalculateXp()
    {
        if (currentMove.Word.Length > 7)
        {
            Fenlera.Singleton<GameResultData>.Instance.AddXP(aggregatedXP + 5);
        }
        else if (currentMove.Word.Length > 6)
        {
            Fenlera.Singleton<GameResultData>.Instance.AddXP(aggregatedXP + 3);
        }
        else if (currentMove.Word.Length > 5)
        {
            Fenlera.Singleton<GameResultData>.Instance.AddXP(aggregatedXP + 2);
        }
        else
        {
            Fenlera.Singleton<GameResultData>.Instance.AddXP(aggregatedXP);
        }
        aggregatedXP = 0;
    }
}
