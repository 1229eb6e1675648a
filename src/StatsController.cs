/*
 * Shows the summary of a finished round: found words and all words, a mini board, player scores or
 * tournament standings, and a replay button when it is allowed. Open stores the game and round on
 * the component, reached through a static view controller set in Awake, and then pushes the
 * screen. Before the screen shows, the game mode picks the layout. Tournament, practice and
 * tutorial reuse the board already in GameResultData; other modes rebuild the board from the round
 * data and solve every word into GameResultData. Hiding restores the default layout for the next
 * show.
 */
using System.Collections.Generic;
using UnityEngine;
using Spitfire;
using Fenlera;
using UnityEngine.UI;
using Tacticsoft;
using DG.Tweening;

[RequireComponent(typeof(ViewController))]
public class StatsController : MonoBehaviour
{
    [SerializeField] private GameObject m_allWordsBookIcon;
    [SerializeField] private PlayerDataController m_mySide;
    [SerializeField] private PlayerDataController m_opponentSide;
    [SerializeField] private StatsTableViewController m_tableViewController;
    [SerializeField] private Toggle m_foundWordsToggle;
    [SerializeField] private Toggle m_allWordsTextToggle;
    [SerializeField] private Text m_foundWordsText;
    [SerializeField] private Text m_allWordsText;
    [SerializeField] private BoardMiniController m_boardMiniController;
    [SerializeField] private GameObject m_playerData;
    [SerializeField] private TournamentStatsViewController m_tournamentData;
    [SerializeField] private GameObject m_scrollView;
    [SerializeField] private GameObject m_doneHeaderButton;
    [SerializeField] private GameObject m_replayButton;

    private bool m_foundWordsSelected = false;
    private Game m_game;
    private GameRound m_gameRound;
    private Solver m_solver = new Solver();
    private Board m_board;
    /// <summary>
    /// Static so that Open and SetTournamentStats can reach the instance; both need Awake to have
    /// run first.
    /// </summary>
    private static RuzzleViewController m_viewController = null;

    /// <summary>
    /// The game and round must be set before the push, because OnWillShow reads them in normal
    /// mode.
    /// </summary>
    public static void Open(Game game, GameRound gameRound)
    {
        m_viewController.GetComponent<StatsController>().m_game = game;
        m_viewController.GetComponent<StatsController>().m_gameRound = gameRound;
        NavigationManager.Instance.Push(m_viewController);
    }

    public static void SetTournamentStats(TournamentHelper.ClimbingState state, List<TournamentParticipant> climbingWindow)
    {
        // Forwards the climbing state and window to the tournament panel of the registered
        // instance.
        m_viewController.GetComponent<StatsController>().m_tournamentData.SetTournamentData(state, climbingWindow);
    }

    void Awake()
    {
        m_viewController = GetComponent<RuzzleViewController>();
        m_viewController.OnWillShow += OnWillShow;
        m_viewController.OnShown += OnShow;
        m_viewController.OnHidden += OnHide;
        m_viewController.OnBackPressed += OnBackPressed;
    }

    void OnWillShow()
    {
        // Clearing the flag first lets SelectFoundWords below run its body, so each show starts on
        // the found words tab.
        m_foundWordsSelected = false;
        m_foundWordsToggle.isOn = true;
        m_allWordsTextToggle.isOn = false;
        if (AbstractGameController.isTournamentMode)
        {
            SetTournamentModeGameobjects();
            m_viewController.HeaderTitle = "TOURNAMENT_ROUND_SUMMARY_TITLE";
        }
        else if (AbstractGameController.isPracticeMode || AbstractGameController.isTutorialMode)
        {
            SetPracticeModeGameobjects();
            m_viewController.HeaderTitle = "TOURNAMENT_ROUND_SUMMARY_TITLE";
        }
        else
        {
            SetGameModeData();
            // Round numbers are zero-based in the data, so round 0 appears as round 1 in the
            // localized format.
            m_viewController.HeaderTitle = string.Format(LocalizationManager.Localize("Round {0}"), m_gameRound.round + 1);
        }
        // Runs after the mode setup because it reads m_board, which every branch assigns.
        CreateMiniBoard();

        // Counts GameResultData's all-words list, which SetGameModeData has just refilled in
        // normal mode; other modes show whatever is already stored.
        m_allWordsText.text = string.Format(LocalizationManager.Localize("All words ({0})"), GameResultData.Instance.allWords.Count);

        // Replay is offered only in normal or team play games against an opponent with a positive
        // user id.
        if ((AbstractGameController.isNormalGameMode || AbstractGameController.isTeamPlayMode) && m_game.Opponent.userId > 0)
            m_replayButton.SetActive(true);
        else
            m_replayButton.SetActive(false);

        SelectFoundWords();
        m_tableViewController.OnWillShow();
    }

    private void OnShow()
    {
        // Showing the summary after a tutorial marks the tutorial as played; achievements are
        // checked in every mode except practice.
        if (AbstractGameController.isTutorialMode)
        {
            FilePersistantManager.SetTutorialPlayed();
        }
        if (!AbstractGameController.isPracticeMode)
        {
            CheckAchievementsCompleted();
        }
        m_tableViewController.UpdateEmtpyCellHeight();
    }

    void OnHide()
    {
        // Undoes the mode-specific changes: book icon off, opponent and player panels on,
        // tournament panel off, and the table back to its 200 height.
        m_allWordsBookIcon.SetActive(false);
        m_opponentSide.gameObject.SetActive(true);
        m_playerData.SetActive(true);
        m_tournamentData.gameObject.SetActive(false);
        ResizeScrollView(false);
    }

    private void CheckAchievementsCompleted()
    {
        AchievementHelper.CheckAchivementsForRound(m_gameRound);
        AchievementHelper.CheckAchivementsForWord(GameResultData.Instance.listMoves);

        // The detail popup appears only when the round and word checks completed at least one new
        // achievement.
        if (AchievementMethods.newlyCompletedAchievements.Count > 0)
            AchievementHelper.ShowAchievementDetailPopup();
    }

    private void CreateMiniBoard()
    {
        m_boardMiniController.gameResultData = GameResultData.Instance;
        m_boardMiniController.board = m_board;
        // Builds a 4 by 4 mini board from the board and result data assigned just before.
        m_boardMiniController.CreateBoard(4, 4);
        m_boardMiniController.SetTinyBoardButtonData();
    }

    /// <summary>
    /// Sets the game object data as game mode, this will cover both friend and normal game mode.
    /// </summary>
    private void SetGameModeData()
    {
        // Clears the previous result before the solver fills allWords and listAllMoves for the new
        // board.
        GameResultData.Instance.ResetGameResultData();

        m_board = new Board();
        // The board must be generated before solving and before the table reads it.
        m_board.GenerateBoard(m_game.language, m_gameRound.board.bonus,  m_gameRound.board.board, m_gameRound.board.words);

        m_solver.FindAllWords(m_board, GameResultData.Instance.allWords, GameResultData.Instance.listAllMoves);

        m_tableViewController.gameRound = m_gameRound;
        m_tableViewController.board = m_board;
        GameResultData.Instance.board = m_board;

        GameResultData.Instance.game = m_game;
        GameResultData.Instance.currentGameRound = m_gameRound;
        // GenerateData runs after the board, game and round are stored, so the table is built from
        // this round.
        m_tableViewController.GenerateData();

        m_mySide.SetPlayerData(UserMethods.Player);
        m_mySide.SetScoreStatsView(m_gameRound, false);

        m_opponentSide.SetPlayerData(m_game.Opponent);
        m_opponentSide.SetScoreStatsView(m_gameRound, true);
        m_opponentSide.gameObject.SetActive(true);
    }

    private void SetTournamentModeGameobjects()
    {
        // Tournament mode uses the board already stored in GameResultData instead of rebuilding it
        // from round data.
        m_board = GameResultData.Instance.board;
        m_tableViewController.board = m_board;

        m_playerData.SetActive(false);
        m_tournamentData.gameObject.SetActive(true);
        ResizeScrollView(true);
        m_tableViewController.GenerateData();
    }

    public void OnEnable() 
    {
        // Restarts the tournament animations each time the component is enabled in tournament
        // mode.
        if(AbstractGameController.isTournamentMode)
            m_tournamentData.StartAnimations();
    }

    private void SetPracticeModeGameobjects()
    {
        m_board = GameResultData.Instance.board;
        m_tableViewController.board = m_board;
        m_opponentSide.gameObject.SetActive(false);
        m_tableViewController.GenerateData();
        m_mySide.SetPlayerData(UserMethods.Player);
        m_mySide.SetPracticeModeScore(GameResultData.Instance);
    }

    private void ResizeScrollView(bool tournament)
    {
        // The tournament layout shrinks the word table to 150 to leave room for the standings;
        // other layouts use 200.
        if(tournament)
            m_tableViewController.gameObject.GetComponent<LayoutElement>().preferredHeight = 150;
        else
            m_tableViewController.gameObject.GetComponent<LayoutElement>().preferredHeight = 200;
    }

    #region Button methods
    public void SelectAllWords()
    {
        // Acts only when the found words tab is active, so repeated taps do nothing; it swaps the
        // table to all words, hides the opponent side and shows the book icon.
        if(m_foundWordsSelected)
        {
            m_foundWordsSelected = false;
            m_allWordsText.color = Color.white;
            m_foundWordsText.color = Color.gray;
            m_foundWordsText.GetComponent<Shadow>().enabled = false;
            m_allWordsText.GetComponent<Shadow>().enabled = true;
            m_tableViewController.SwapActiveContent(true);
            m_opponentSide.gameObject.SetActive(false);
            m_allWordsBookIcon.SetActive(true);
        }
    }

    public void SelectFoundWords()
    {
        if(!m_foundWordsSelected)
        {
            m_foundWordsSelected = true;
            m_foundWordsText.color = Color.white;
            m_allWordsText.color = Color.gray;
            m_allWordsText.GetComponent<Shadow>().enabled = false;
            m_foundWordsText.GetComponent<Shadow>().enabled = true;
            m_tableViewController.SwapActiveContent(false);
            m_allWordsBookIcon.SetActive(false);
            // Practice has no opponent, so the opponent side stays hidden there.
            if(!AbstractGameController.isPracticeMode)
                m_opponentSide.gameObject.SetActive(true);
        }
    }

    public void OnBackPressed()
    {
    }

    public void OnReplayPressed()
    {
        // Opens the replay for the round stored by Open.
        ReplayController.Open(m_gameRound);
    }
    #endregion
}
