/*
 * Runs one timed round on a 4x4 letter board, driven by show and hide events from the attached
 * view controller and by callbacks from TimeController. Before showing, the round is reset, the
 * start time is set with any booster changes, and the board is built from the round's data or from
 * a random seed. While the timer runs, each tick updates speed achievement flags, experience and
 * ink, and each traced word is checked against the solver. When time runs out, a pending team help
 * booster first plays its own words, then achievements are reported and the game over view is
 * shown; the Done button ends the round early and opens stats instead.
 */
using DG.Tweening;
using Fenlera;
using Spitfire;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Ruzzle;

public class GameController : AbstractGameController {
    #region Constants
    /// <summary>
    /// Seconds between the view being shown and the countdown starting, used with Invoke.
    /// </summary>
    private const float delayTimerStart = 1f;
    #endregion

    #region Inspector Properties
    [SerializeField] private GameObject boardContainer;
    [SerializeField] private Button boardScaleButton;
    [SerializeField] private Sprite boardScaleSprite1x;
    [SerializeField] private Sprite boardScaleSprite2x;
    [SerializeField] private GameObject gamePauseView;
    /// <summary>
    /// A value of -1 leaves the score alone; a value of zero or more replaces the total score at
    /// time out, but only in Development or Staging.
    /// </summary>
    [SerializeField] private int developmentScore = -1;
    [SerializeField] private TeamPlaySectionController teamplaySection;
    #endregion

    #region Private Properties
    /// <summary>
    /// Static so that Open, AddBooster and GetPracticeBoardForEditor can reach the instance; these
    /// only work after Awake has run.
    /// </summary>
    private static RuzzleViewController s_viewController;
    private int ticksPassed;
    private int slotTime;
    private int slotWords;
    private DashboardController progressionController;
    /// <summary>
    /// One bit per tile index used by any accepted word; 0xffff means all 16 tiles were used.
    /// </summary>
    private int usedTileMask;
    private bool achievementSpeedsterLevel1Done;
    private bool achievementSpeedsterLevel2Done;
    private bool achievementSpeedsterLevel3Done;
    /// <summary>
    /// Round length in seconds, handed to TimeController as the start value.
    /// </summary>
    private int time = 120;
    #endregion

    #region Public Properties
    public Spitfire.Game game;
    /// <summary>
    /// Filled through AddBooster before the round and emptied when the round ends.
    /// </summary>
    public List<IBooster> boosters = new List<IBooster>();
    #endregion

    #region View Life Cycle
    protected override void Awake() {
        base.Awake();

        //Setup the show / hide events
        s_viewController = this.GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShow;
        s_viewController.OnWillHide += OnWillHide;
        s_viewController.OnHidden += OnHide;

        if (SolneRel.IsIpad()) {
            this.boardScaleButton.gameObject.SetActive(true);

            // GetFloat returns 0 when the key is missing, so 0 is treated as no saved value and
            // replaced with full scale.
            this.boardScale = PlayerPrefs.GetFloat("boardScale");
            if (this.boardScale == 0) {
                this.boardScale = 1f;

                PlayerPrefs.SetFloat("boardScale", this.boardScale);
            }
            // At scale 1 the button shows the 2x sprite, at 0.75 the 1x sprite, matching
            // OnBoardScaleButton.
            if (this.boardScale == 1f) {
                this.boardScaleButton.image.sprite = this.boardScaleSprite2x;
            }
            else {
                this.boardScaleButton.image.sprite = this.boardScaleSprite1x;
            }
            this.boardContainer.transform.localScale = new Vector3(this.boardScale, this.boardScale, this.boardScale);
        }
    }

    private void OnWillShow() {
        // Assigned rather than added, so it replaces any handler already set.
        TimeController.OnPausedOnResume = OnPausedOnResume;

        // Set the gameover view to disable
        this.gameOverView.gameObject.SetActive(false);

        // Set up the game
        GameResultData.Instance.ResetGameResultData();

        // ResetGame reads game.rounds[game.round], so game must already be set, as Open does.
        this.ResetGame();

        SoundPlayer.soundPlayerInstance.PlayStartSound();

        SetStartTime();

        // In the editor, only normal and team play build the board here; other modes get one when
        // GetPracticeBoard is called.
        if (Application.isMobilePlatform && !Application.isEditor) {
            this.CreateBoard();
        } else if (Application.isEditor) {
            if (isNormalGameMode || isTeamPlayMode) {
                this.CreateBoard();
            }
        }
        if (isTeamPlayMode) {
            teamplaySection.gameObject.SetActive(true);
            teamplaySection.SetupWithGame(this.game);
            // Only the first TeamHelpBooster is shown with its team member.
            foreach(IBooster booster in boosters) {
                if (booster is TeamHelpBooster) {
                    teamplaySection.SetupBoosterWithTeamMember((booster as TeamHelpBooster).selectedTeamMember);
                    break;
                }
            }

        } else {
            teamplaySection.gameObject.SetActive(false);
        }
    }

    private void OnShow() {
        // Start the game
        Invoke("StartTimer", delayTimerStart);

        // Counts non-practice rounds under a key that includes the current bundle version code.
        if (!isPracticeMode) {
            string version = TrackedBundleVersion.CurrentAndroidBundleVersionCode.ToString();
            string versionKey = "userRoundsForThisVersion:" + version;
            int versionCount = PlayerPrefs.GetInt(versionKey, 0);
            PlayerPrefs.SetInt(versionKey, versionCount + 1);
        }
    }

    private void OnWillHide() {
        this.gameOverView.OnWillHide();
    }

    private void OnHide() {
        this.gameOverView.OnHide();
        // Detaches the timer callbacks that SetStartTime attached, so a hidden view receives no
        // ticks.
        TimeController.TimeIsOut -= TimeIsOut;
        TimeController.OnTick -= OnTick;
    }
    #endregion

    private void SetStartTime() {
        this.time = 120;

        if (isTournamentMode || isTeamPlayMode) {
            this.time = 60;
        }

        if (Ruzzle.Environment.IsDevelopment()) {
            // A saved value of 0 means none is set and keeps the mode's default.
            int time = PlayerPrefs.GetInt("developmentGameTime");
            if (time != 0) {
                this.time = time;
            }
        }

        // Boosters run after the base time is chosen and before it reaches TimeController, so
        // AddTime calls land in the start value: team play 60 plus AddTime(10) starts at 70.
        foreach(var booster in boosters) {
            booster.UpdateWithGameController(this);
        }

        // Reset here because CheckWord turns this count into each word's time offset.
        this.ticksPassed = 0;

        TimeController.SetTimerStartValue(this.time);

        TimeController.TimeIsOut = TimeIsOut;
        TimeController.OnTick = OnTick;
    }

    public void GetPracticeBoard(GameBoard practiceBoard, DavinciConnector.Error error) {
        this.game.CurrentRound.board = practiceBoard;
        this.CreateBoard();
    }

    private void ResetGame() {
        TimeController.StopSound();
        this.board = new Board();
        this.ResetMove();
        this.wordController.ResetWordScoreLabel();
        this.wordController.ResetWordLabel();
        this.boardController.board = this.board;
        GameResultData.Instance.game = this.game;
        GameResultData.Instance.board = this.board;
        GameResultData.Instance.currentGameRound = this.game.rounds[this.game.round];
        this.slotTime = 0;
        this.slotWords = 0;
        this.usedTileMask = 0;
        this.achievementSpeedsterLevel1Done = false;
        this.achievementSpeedsterLevel2Done = false;
        this.achievementSpeedsterLevel3Done = false;
        InkGainedController.SetInkGained(0);
    }

    private void CreateBoard() {
        // A 4x4 grid gives 16 tiles, matching the 16-bit mask checked in CheckAchievements.
        this.boardController.CreateBoard(4, 4);
        if (isPracticeMode || isTournamentMode) {
            this.CreatePracticeModeBoard();
        } else {
            this.GenerateBoardWithLanguage(this.game.language);
        }
        // Boosters see the generated board before its letters, points and bonuses reach the
        // buttons.
        foreach(var booster in boosters) {
            booster.UpdateWithBoard(this.board);
        }

        this.boardController.SetButtonData(board.tiles, board.points);
        this.boardController.SetTileAppearance(board.bonus);
    }
	
	private void GenerateBoardWithLanguage(int language) {
        this.board.GenerateBoard(language, this.game.CurrentRound.board.bonus, this.game.CurrentRound.board.board, this.game.CurrentRound.board.words);
	}

    private void CreatePracticeModeBoard() {
        Board.language = (BoardConstants.Language)FilePersistantManager.GetCurrentLanguage();
        this.fileReader.ReadDictionary();

        long[] seeds = this.fileReader.ReadSeeds();
        // Picks one seed at random from those read from file.
        long seed = seeds[UnityEngine.Random.Range(0, seeds.Length)];

        this.board.GenerateLettersUsingSeed(seed, true, seed);
    }

    private void StartTimer() {
        TimeController.StartCountDownTimer(this.time);
        TimeController.PlaySound();
    }

    private void OnTick(float elapsedTime) {
        this.ticksPassed++;
        UpdateSpeedsterAchievement(elapsedTime);
        this.UpdateXPOnTick(elapsedTime);
    }

    private void OnPausedOnResume() {
        // The board is hidden while the pause view is shown at full opacity.
        boardContainer.SetActive(false);
        gamePauseView.SetActive(true);
        gamePauseView.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void ResumeGameClicked() {
        boardContainer.SetActive(true);
        // The timer is unpaused only after the 0.25 second fade completes.
        gamePauseView.GetComponent<CanvasGroup>().DOFade(0f, 0.25f).OnComplete(() => {
            TimeController.UnpauseTimer();
            gamePauseView.SetActive(false);
        });
    }

    void UpdateSpeedsterAchievement(float elapsedTime) {
        if (!isPracticeMode) {
            // Flags are only ever set here and cleared in ResetGame; for example 30 right words
            // with elapsed time at or under 30 sets level 1 for the rest of the round.
            if (elapsedTime <= 30 && GameResultData.Instance.numberOfRightWords >= 30) {
                achievementSpeedsterLevel1Done = true;
            }
            if (elapsedTime <= 45 && GameResultData.Instance.numberOfRightWords >= 45) {
                achievementSpeedsterLevel2Done = true;
            }
            if (elapsedTime <= 60 && GameResultData.Instance.numberOfRightWords >= 60) {
                achievementSpeedsterLevel3Done = true;
            }
        }
    }

    void UpdateXPOnTick(float elapsedTime) {
        this.WidgetController.Tick();
        if (!isPracticeMode) {
            // The cast applies before dividing, so 12.7 seconds gives 12 / 5 = 2, and a new slot
            // begins every 5 seconds.
            int timeSlot = (int)elapsedTime / 5;
            if (timeSlot != slotTime) {
                slotTime = timeSlot;
                // Words found since the last slot: from 4 to 7 gives a difference of 3 and adds 5
                // XP, exactly 1 adds 3, none adds nothing.
                if (GameResultData.Instance.numberOfRightWords - slotWords > 1) {
                    this.aggregatedXP += 5;
                } else if (GameResultData.Instance.numberOfRightWords - slotWords > 0) {
                    this.aggregatedXP += 3;
                }
                slotWords = GameResultData.Instance.numberOfRightWords;

                InkGainedController.SetInkGained(GameResultData.Instance.GetInkGained());
            }
        }
    }

    void TimeIsOut (object sender, System.EventArgs e) {
        // On the first time out a team help booster is removed and its coroutine started, and the
        // method returns right away so the loop never continues over the changed list; the
        // coroutine calls back here, and with the booster gone the round ends normally.
        foreach (var booster in boosters) {
            if (booster is TeamHelpBooster) {
                StartCoroutine("ActivateTeamHelpBooster", booster);
                boosters.Remove(booster);
                return;
            }
        }

        if (Ruzzle.Environment.CurrentEnvironmentType == Ruzzle.EnvironmentType.Development || Ruzzle.Environment.CurrentEnvironmentType == Ruzzle.EnvironmentType.Staging) {
            if (this.developmentScore >= 0) {
                GameResultData.Instance.totalScore = this.developmentScore;
            }
        }
        // Checks the move still in progress at time out before the labels are cleared.
        if (this.currentMove.Sequence.Count > 0) {
            this.CheckWord();
        }
        this.wordController.ResetWordScoreLabel();
        this.wordController.ResetWordLabel();

        CheckAchievements();
        
        this.GetComponent<AdsInterstitialController>().LoadAd();
        this.HandleGameOver();

        boosters.Clear();
    }

    IEnumerator ActivateTeamHelpBooster (TeamHelpBooster booster) {
        // The solver fills the lists of every word and move on the board, which the booster then
        // picks from.
        this.solver.FindAllWords(this.board, GameResultData.Instance.allWords, GameResultData.Instance.listAllMoves);
        List<GameRoundMove> teamHelpMoves = booster.GetBoosterMovesWithPossibleMoves(GameResultData.Instance.listAllMoves);

        teamplaySection.AnimateBoosterActivated();
        
        foreach(var move in teamHelpMoves) {
            this.boardController.FlashSequenceAnimated(move.Sequence);
            this.currentMove = move;
            this.CheckWord();
            // The wait grows with the word length: a 5-tile move waits 5 * 0.05 + 0.2 = 0.45
            // seconds.
            yield return new WaitForSeconds(move.Sequence.Count * 0.05f + 0.2f);
        }
        this.TimeIsOut(null, null);
    }

    void CheckAchievements() {
        if (!isPracticeMode) {
            // True only if accepted words together touched all 16 tiles.
            if (usedTileMask == 0xffff) {
                Spitfire.SweetSixteen.UpdateNoLimitAchievement();
            }
            if (achievementSpeedsterLevel1Done) {
                Spitfire.SpeedSter.UpdateSpeedsterAchievement(1);
            }
            if (achievementSpeedsterLevel2Done) {
                Spitfire.SpeedSter.UpdateSpeedsterAchievement(2);
            }
            if (achievementSpeedsterLevel3Done) {
                Spitfire.SpeedSter.UpdateSpeedsterAchievement(3);
            }
        }
    }

    public void OnDoneButton() {
        // Once the timer has stopped, further presses do nothing.
        if (TimeController.isTimeRunning) {
            this.GetComponent<AdsInterstitialController>().LoadAd();
            TimeController.isTimeRunning = false;
            TimeController.StopSound();
            GameResultData.Instance.SortAllMoves();
            this.solver.FindAllWords(this.board, GameResultData.Instance.allWords, GameResultData.Instance.listAllMoves);
            this.boardController.AnimateDropTiles();
            SoundPlayer.soundPlayerInstance.PlayEndSound();
            // The stats view opens 1.25 seconds later, after the tile drop animation has started.
            this.Invoke("ShowStatsView", 1.25f);
            
            boosters.Clear();
        }
    }

    void ShowStatsView() {
        StatsController.Open(GameResultData.Instance.game, GameResultData.Instance.currentGameRound);
    }

    /// <summary>
    /// A valid word not found before gets a time offset, is recorded and sent to the widget; an
    /// invalid word plays the error sound and fail feedback and counts as wrong; a repeated valid
    /// word does nothing. The move is reset in every case.
    /// </summary>
    public override void CheckWord() {
        if (this.LookupWord(this.currentMove.Sequence)) {
            if (!this.IsWordAlreadyFound()) {
                // Integer arithmetic: 45 ticks gives 45 * 1000 / 30 = 1500.
                int timeOffset = ticksPassed * 1000 / 30;
                this.currentMove.TimeOffset = timeOffset;
                this.WordFound();
                if (!isPracticeMode) {
                    foreach (int tile in this.currentMove.Sequence) {
                        // The & 0x1f keeps the shift between 0 and 31; tiles 0 to 15 set bits 0 to
                        // 15.
                        this.usedTileMask |= 1 << (tile & 0x1f);
                    }
                }

                this.WidgetController.WordFound(this.currentMove.Word, this.currentMove.TotalScore);
            }
        } else {
            SoundPlayer.soundPlayerInstance.PlayErrorSound();
            AnimateFailFeedback();
            GameResultData.Instance.numberOfWrongWords++;
        }
        this.ResetMove();
    }

    private bool LookupWord(IList<int> sequence) {
        // Special characters are removed from the traced word before the solver looks it up.
        return solver.ContainsWord(board, board.GetWordWithoutSpecialCharacters(sequence));
    }

    public void AddTime(int seconds) {
        this.time += seconds;
    }

    private float boardScale;

    public void OnBoardScaleButton() {
        // Toggles between 1 and 0.75; any other value switches to 1.
        if (boardScale == 1f) {
            boardScale = 0.75f;
            this.boardScaleButton.image.sprite = this.boardScaleSprite1x;
        }
        else {
            boardScale = 1f;
            this.boardScaleButton.image.sprite = this.boardScaleSprite2x;
        }
        this.boardContainer.transform.DOScale(boardScale, 0.25f);
        PlayerPrefs.SetFloat("boardScale", this.boardScale);
    }

    public static void Open(Spitfire.Game game, GameMode mode) {
        // The game is set on the component before the view is pushed, so OnWillShow can use it.
        s_viewController.GetComponent<GameController>().game = game;

        currentGameMode = mode;

        NavigationManager.Instance.Push(s_viewController);
    }

    public static void GetPracticeBoardForEditor(GameBoard practiceBoard, DavinciConnector.Error error) {
        s_viewController.GetComponent<GameController>().GetPracticeBoard(practiceBoard, error);
    }

    public static void AddBooster(IBooster booster) {
        s_viewController.GetComponent<GameController>().boosters.Add(booster);
    }
}
