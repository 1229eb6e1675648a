/*
 * Builds and runs the in-game tutorial. Per-language tables describe a fixed 4x4 board and the two
 * words the player must trace. An intro screen offers to play or skip, and a game controller walks
 * the player through a small state machine. TutorialBoards is read fresh from the current language
 * on every access: CreateBoard copies its letters, points and bonuses into a Board, and the ID
 * lists pick which tiles the cursor demo traces. Both controllers keep their RuzzleViewController
 * in a static field set in Awake, and their static Open methods push it onto the navigation stack,
 * so Open only works after that Awake. The steps run FirstWord, then SecondWord, then FreePlay,
 * each advanced by CheckWord accepting the expected word.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static per-language tutorial data. Each getter builds a new array or string on every call from
/// FilePersistantManager.GetCurrentLanguage(). Any language without a case gets the value assigned
/// before the switch. Results follow a language change at once, and every read allocates again.
/// </summary>
public class TutorialBoards : MonoBehaviour {
	/// <summary>
	/// Sixteen tile letters, one per tile of the 4x4 board that CreateBoard builds. The index into
	/// this array is the tile ID used by firstWordIDs and secondWordIDs. points and bonuses are
	/// handed to the board side by side with this, so all three must keep the same length and tile
	/// order.
	/// </summary>
	public static char[] letters {
		get {
			// Worked example for the fallback table: IDs 0,1,2,3 read W,O,R,D, which is firstWord,
			// and IDs 9,5,8,13 read G,A,M,E, which is secondWord. Editing a letter here means
			// rechecking those ID lists and words for the same language.
			char[] a = new char[]{ 'W','O','R','D','C','A','S','E','M','G','I','Z','T','E','B','P' };
			switch (FilePersistantManager.GetCurrentLanguage()) {
			case (LocalizationLanguage.German):
				a = new char[]{ 'O','R','D','M','N','L','A','E','L','S','I','N','E','K','P','A' };
				break;
			case (LocalizationLanguage.French):
				a = new char[]{ 'S','P','E','L','E','A','O','A','T','R','D','O','V','U','W','E' };
				break;
			case (LocalizationLanguage.Dutch):
				a = new char[]{ 'O','R','D','E','N','O','I','T','K','E','L','P','I','N','S','A' };
				break;
			case (LocalizationLanguage.Danish):
				a = new char[]{ 'O','R','D','I','N','E','L','S','O','S','P','A','U','R','E','L' };
				break;
			case (LocalizationLanguage.Norwegian):
				a = new char[]{ 'W','O','R','T','A','N','E','S','H','I','L','O','E','S','P','U' };
				break;
			case (LocalizationLanguage.Swedish):
				a = new char[]{ 'J','U','E','G','E','R','A','O','A','L','B','N','P','A','T','I' };
				break;
			case (LocalizationLanguage.Italian):
				a = new char[]{ 'M','O','T','A','R','U','E','S','L','J','X','E','E','O','T','I' };
				break;
			case (LocalizationLanguage.Portugese):
				a = new char[]{ 'J','O','G','O','E','N','V','A','S','A','L','R','I','R','P','A' };
				break;
			case (LocalizationLanguage.Spanish):
				a = new char[]{ 'G','I','O','C','E','N','L','O','R','O','S','A','P','A','N','C' };
				break;
			case (LocalizationLanguage.Russian):
				a = new char[]{ 'I','D','R','A','L','K','E','U','A','O','L','T','H','S','C','O' };
				break;
			case (LocalizationLanguage.Turkish):
				a = new char[]{ 'O','Y','U','N','Z','C','A','i','u','o','M','R','S','K','E','A' };
				break;
			case (LocalizationLanguage.Greek):
				a = new char[]{ 'L','E','e','G','X','N','I','K','I','D','S','A','P','A','I','T' };
				break;
			}
			return a;
		}
	}

	/// <summary>
	/// Score for each tile, indexed the same way as letters. CreateBoard stores these in
	/// board.points and passes them with the letters to SetButtonData.
	/// </summary>
	public static int[] points {
		get {
			int[] a = new int[]{ 4,1,1,2,4,1,1,1,3,3,1,10,1,1,4,4 };
			switch (FilePersistantManager.GetCurrentLanguage()) {
			case (LocalizationLanguage.German):
				a = new int[]{ 3,1,2,2,1,2,1,1,2,1,2,1,1,3,4,1 };
				break;
			case (LocalizationLanguage.French):
				a = new int[]{ 2,4,1,3,1,2,1,1,2,2,2,1,4,2,5,1 };
				break;
			case (LocalizationLanguage.Dutch):
				a = new int[]{ 2,2,2,1,1,1,3,3,3,1,2,4,3,1,2,1 };
				break;
			case (LocalizationLanguage.Danish):
				a = new int[]{ 2,1,1,2,1,1,2,1,2,1,4,1,3,1,1,2 };
				break;
			case (LocalizationLanguage.Norwegian):
				a = new int[]{ 3,2,1,4,1,1,1,1,2,1,3,2,1,1,1,1 };
				break;
			case (LocalizationLanguage.Swedish):
				a = new int[]{ 8,1,1,2,1,1,1,1,1,1,3,1,3,1,1,1 };
				break;
			case (LocalizationLanguage.Italian):
				a = new int[]{ 2,1,1,1,1,1,1,1,2,8,10,1,1,1,1,1 };
				break;
			case (LocalizationLanguage.Portugese):
				a = new int[]{ 10,1,3,1,1,1,4,1,1,1,1,1,1,1,3,1 };
				break;
			case (LocalizationLanguage.Spanish):
				a = new int[]{ 8,1,1,2,1,3,3,1,2,1,2,1,5,1,3,2 };
				break;
			case (LocalizationLanguage.Russian):
				a = new int[]{ 1,3,2,1,2,4,2,1,1,1,2,1,5,1,1,1 };
				break;
			case (LocalizationLanguage.Turkish):
				a = new int[]{ 2,3,2,1,4,4,1,1,3,7,2,1,2,1,1,1 };
				break;
			case (LocalizationLanguage.Greek):
				a = new int[]{ 3,1,10,1,8,1,1,2,1,4,1,1,2,1,1,1 };
				break;
			}
			return a;
		}
	}

	/// <summary>
	/// Per-tile bonus character, indexed like letters, with a space for most tiles. CreateBoard
	/// stores these in board.bonus and passes them to SetTileAppearance.
	/// </summary>
	public static char[] bonuses {
		get {
			char[] a = new char[]{ ' ',' ',' ',' ','T',' ','V',' ',' ',' ',' ','D','V',' ','W','T' };
			switch (FilePersistantManager.GetCurrentLanguage()) {
			case (LocalizationLanguage.German):
				a = new char[]{ ' ',' ',' ','T','T',' ','D',' ',' ',' ',' ','V','W','V',' ',' ' };
				break;
			case (LocalizationLanguage.French):
				a = new char[]{ ' ',' ',' ',' ','D','V',' ','T','V',' ',' ',' ',' ','W',' ','T' };
				break;
			case (LocalizationLanguage.Dutch):
				a = new char[]{ ' ',' ',' ',' ','D','V',' ','W',' ','V',' ',' ','V',' ',' ','T' };
				break;
			case (LocalizationLanguage.Danish):
				a = new char[]{ ' ',' ',' ','V','T',' ',' ','D',' ',' ',' ',' ','W','T',' ','V' };
				break;
			case (LocalizationLanguage.Norwegian):
				a = new char[]{ ' ',' ',' ',' ','D','T',' ','V',' ','T',' ','W','V',' ',' ','T' };
				break;
			case (LocalizationLanguage.Swedish):
				a = new char[]{ ' ',' ',' ',' ','T',' ',' ',' ',' ',' ',' ','D',' ',' ','W','V' };
				break;
			case (LocalizationLanguage.Italian):
				a = new char[]{ ' ',' ',' ','T','V',' ',' ','D','T',' ',' ',' ',' ','W',' ','V' };
				break;
			case (LocalizationLanguage.Portugese):
				a = new char[]{ ' ',' ',' ',' ','D','T',' ',' ','W',' ',' ',' ','V','T',' ',' ' };
				break;
			case (LocalizationLanguage.Spanish):
				a = new char[]{ ' ',' ',' ',' ','T','W',' ',' ',' ',' ','D',' ',' ',' ','T','V' };
				break;
			case (LocalizationLanguage.Russian):
				a = new char[]{ ' ',' ',' ',' ','T',' ','V','D','W',' ',' ','T','V',' ',' ',' ' };
				break;
			case (LocalizationLanguage.Turkish):
				a = new char[]{ ' ',' ',' ',' ',' ',' ','V','W',' ',' ',' ','T',' ',' ','D',' ' };
				break;
			case (LocalizationLanguage.Greek):
				a = new char[]{ ' ',' ',' ',' ',' ',' ',' ','D',' ',' ','W','T',' ',' ',' ','V' };
				break;
			}
			return a;
		}
	}

	/// <summary>
	/// Ordered tile IDs that spell firstWord for the same language. ShowInstruction turns them into
	/// tiles for the cursor demo, and CheckWord passes them to SetTutorialTiles once the word is
	/// accepted. Order matters because AnimateTiles moves the cursor and draws a line from each ID
	/// to the next.
	/// </summary>
	public static int[] firstWordIDs {
		get {
			int[] a = new int[]{ 0,1,2,3 };
			switch (FilePersistantManager.GetCurrentLanguage()) {
			case (LocalizationLanguage.German):
				a = new int[]{ 0,1,2 };
				break;
			case (LocalizationLanguage.French):
				a = new int[]{ 0,1,2,3 };
				break;
			case (LocalizationLanguage.Dutch):
				a = new int[]{ 0,1,2 };
				break;
			case (LocalizationLanguage.Danish):
				a = new int[]{ 0,1,2 };
				break;
			case (LocalizationLanguage.Norwegian):
				a = new int[]{ 0,1,2,3 };
				break;
			case (LocalizationLanguage.Swedish):
				// Five IDs because this firstWord has five letters: tiles 0,1,2,3,7 read J,U,E,G,O
				// in this language's letter table.
				a = new int[]{ 0,1,2,3,7 };
				break;
			case (LocalizationLanguage.Italian):
				a = new int[]{ 0,1,2 };
				break;
			case (LocalizationLanguage.Portugese):
				a = new int[]{ 0,1,2,3 };
				break;
			case (LocalizationLanguage.Spanish):
				a = new int[]{ 0,1,2,3,7 };
				break;
			case (LocalizationLanguage.Russian):
				a = new int[]{ 0,1,2,3 };
				break;
			case (LocalizationLanguage.Turkish):
				a = new int[]{ 0,1,2,3 };
				break;
			case (LocalizationLanguage.Greek):
				a = new int[]{ 0,1,2,3 };
				break;
			}
			return a;
		}
	}

	/// <summary>
	/// Ordered tile IDs for secondWord, used the same way as firstWordIDs during the SecondWord
	/// step, with one ID per letter in tracing order.
	/// </summary>
	public static int[] secondWordIDs {
		get {
			int[] a = new int[]{ 9,5,8,13 };
			switch (FilePersistantManager.GetCurrentLanguage()) {
			case (LocalizationLanguage.German):
				a = new int[]{ 9,14,10,5,8 };
				break;
			case (LocalizationLanguage.French):
				a = new int[]{ 14,11,6,9,10 };
				break;
			case (LocalizationLanguage.Dutch):
				a = new int[]{ 14,11,6,10 };
				break;
			case (LocalizationLanguage.Danish):
				a = new int[]{ 9,10,5,6 };
				break;
			case (LocalizationLanguage.Norwegian):
				a = new int[]{ 13,14,9,6,10 };
				break;
			case (LocalizationLanguage.Swedish):
				a = new int[]{ 12,13,9,6,10,5,8 };
				break;
			case (LocalizationLanguage.Italian):
				a = new int[]{ 9,6,5,10 };
				break;
			case (LocalizationLanguage.Portugese):
				a = new int[]{ 14,15,10,9,6,11,7 };
				break;
			case (LocalizationLanguage.Spanish):
				a = new int[]{ 12,13,8,9,6,11 };
				break;
			case (LocalizationLanguage.Russian):
				a = new int[]{ 13,10,15,14,9 };
				break;
			case (LocalizationLanguage.Turkish):
				a = new int[]{ 12,9,4,5,8,13 };
				break;
			case (LocalizationLanguage.Greek):
				a = new int[]{ 12,13,8,4,5,6,9,14 };
				break;
			}
			return a;
		}
	}

	/// <summary>
	/// Word CheckWord expects in the FirstWord step. It is compared with string.Equals, so every
	/// character and its case must match the player's move exactly.
	/// </summary>
	public static string firstWord {
		get {
			string a = "WORD";
			switch (FilePersistantManager.GetCurrentLanguage()) {
			case (LocalizationLanguage.German):
				a = "ORD";
				break;
			case (LocalizationLanguage.French):
				a = "SPEL";
				break;
			case (LocalizationLanguage.Dutch):
				a = "ORD";
				break;
			case (LocalizationLanguage.Danish):
				a = "ORD";
				break;
			case (LocalizationLanguage.Norwegian):
				a = "WORT";
				break;
			case (LocalizationLanguage.Swedish):
				a = "JUEGO";
				break;
			case (LocalizationLanguage.Italian):
				a = "MOT";
				break;
			case (LocalizationLanguage.Portugese):
				a = "JOGO";
				break;
			case (LocalizationLanguage.Spanish):
				a = "GIOCO";
				break;
			case (LocalizationLanguage.Russian):
				a = "ИГРА";
				break;
			case (LocalizationLanguage.Turkish):
				a = "OYUN";
				break;
			case (LocalizationLanguage.Greek):
				a = "ΛΕΞΗ";
				break;
			}
			return a;
		}
	}

	/// <summary>
	/// Word CheckWord expects in the SecondWord step, compared the same exact way as firstWord.
	/// </summary>
	public static string secondWord {
		get {
			string a = "GAME";
			switch (FilePersistantManager.GetCurrentLanguage()) {
			case (LocalizationLanguage.German):
				a = "SPILL";
				break;
			case (LocalizationLanguage.French):
				a = "WOORD";
				break;
			case (LocalizationLanguage.Dutch):
				a = "SPIL";
				break;
			case (LocalizationLanguage.Danish):
				a = "SPEL";
				break;
			case (LocalizationLanguage.Norwegian):
				a = "SPIEL";
				break;
			case (LocalizationLanguage.Swedish):
				a = "PALABRA";
				break;
			case (LocalizationLanguage.Italian):
				a = "JEUX";
				break;
			case (LocalizationLanguage.Portugese):
				a = "PALAVRA";
				break;
			case (LocalizationLanguage.Spanish):
				a = "PAROLA";
				break;
			case (LocalizationLanguage.Russian):
				a = "СЛОВО";
				break;
			case (LocalizationLanguage.Turkish):
				a = "SÖZCÜK";
				break;
			case (LocalizationLanguage.Greek):
				a = "ΠΑΙΧΝΙΔΙ";
				break;
			}
			return a;
		}
	}
}


/// <summary>
/// Intro screen shown before the tutorial. It localizes its labels and pops its panel in by
/// scaling. Either button scales the panel out before running StartTutorial or SkipTutorial.
/// </summary>
[RequireComponent(typeof(Fenlera.ViewController))]
public class TutorialIntroViewController : MonoBehaviour {
    ///// Properties /////

    public GameObject popup;
    public Text welcomeText;
    public Text popupText;
    public Text skipTutorial;

    /// <summary>
    /// Run by ScalePopup after the scale animation ends; a null callback means nothing runs.
    /// </summary>
    delegate void ButtonCallBack();

    /// <summary>
    /// Static so the static Open can reach it. It is set in Awake, so it stays null until that has
    /// run, and with more than one instance the last Awake wins.
    /// </summary>
    private static RuzzleViewController s_viewController;

    ///// Methods /////

    public static void Open() {
        Fenlera.Singleton<Fenlera.NavigationManager>.Instance.Push(s_viewController);
    }

    ///// Mono Functions /////

    void Awake() {
        s_viewController = GetComponent<RuzzleViewController>();   
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShow;
    }

	void OnWillShow() {
		welcomeText.text = LocalizationManager.Localize("TUTORIAL_PAGE1_LABEL_WELCOME").ToUpper();
		popupText.text = LocalizationManager.Localize("TUTORIAL_PAGE1_TEXT");

		// Start hidden at zero scale so that OnShow always grows the panel from nothing to full
		// size.
		popup.transform.localScale = Vector3.zero;

		// Set skip tutorial text
		skipTutorial.text = LocalizationManager.Localize("TUTORIAL_BUTTON_SKIP") + " " + LocalizationManager.Localize("Tutorial");
	}
	
    void OnShow() {
        StartCoroutine(ScalePopup(Vector3.zero, Vector3.one, 0.2f, null));
    }

    /// <summary>
    /// Lerps the popup scale from v1 to v2 once per frame, with t = timePassed / animationTime.
    /// With 0.2 seconds at a steady 60 frames per second, t climbs about 0.083 per frame, so the
    /// loop runs about 12 frames. It exits before t reaches 1, so the final assignment snaps to v2.
    /// The callback runs only after that snap, and a zero animationTime just snaps.
    /// </summary>
    IEnumerator ScalePopup(Vector3 v1, Vector3 v2, float animationTime, ButtonCallBack Callback)
    {
        float timePassed = 0;

        while (timePassed < animationTime) 
        {
            popup.transform.localScale = Vector3.Lerp(v1 , v2, timePassed/animationTime);
            
            timePassed += Time.deltaTime;

            yield return null;
        }

        popup.transform.localScale = v2;

        if (Callback != null)
            Callback();
    }

    ///// Button Methods /////
    public void OnPlayPressed()
    {
        // Shrinks the popup first; StartTutorial runs only once the 0.2 second scale-out finishes.
        StartCoroutine(ScalePopup(Vector3.one, Vector3.zero, 0.2f,StartTutorial));
    }

    public void OnSkipPressed()
    {
        StartCoroutine(ScalePopup(Vector3.one, Vector3.zero, 0.2f, SkipTutorial));
    }

    /// <summary>
    /// Opens the tutorial game screen and sets the mode to Tutorial. The tutorial-played flag is
    /// not set on this path.
    /// </summary>
    void StartTutorial() {
        TutorialViewController.Open();
        AbstractGameController.currentGameMode = AbstractGameController.GameMode.Tutorial;

        // Events
        Spitfire.DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "StartTutorial", string.Empty, string.Empty);
    }

    void SkipTutorial()
    {
        // Records the tutorial as played before moving on to a new game.
        FilePersistantManager.SetTutorialPlayed();

        // Events
        Spitfire.DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "SkipTutorial", string.Empty, string.Empty);

        NewGameController.Open();
    }
}

/// <summary>
/// Game controller for the tutorial run. It builds the fixed board when shown, then shows an
/// instruction popup and a looping cursor demo for each target word. CheckWord advances the step
/// when the move matches. FreePlay checks words against the dictionary under a 60 second timer
/// until the base HandleGameOver runs.
/// </summary>
public class TutorialViewController : AbstractGameController {
	public Text instructionText;
	public Image cursor;
	/// <summary>
	/// Seconds per tile in the demo. AnimateTiles waits this long between tiles and AnimateCursor
	/// spends the same time gliding to the next tile, so a 4-letter word with 0.5 takes 2 seconds.
	/// </summary>
	public float tileAimationDelay;
	/// <summary>
	/// Tiles of the word being demonstrated, filled by ShowInstruction from the current step's ID
	/// list and walked in order by AnimateTiles.
	/// </summary>
	TileController[] currentWordTiles;
	/// <summary>
	/// Starts at Init by default; CreateBoard sets FirstWord on every show and CheckWord moves it
	/// forward. Update, ShowInstruction, the fades and CheckWord all branch on it, so it has to be
	/// set before the next instruction starts.
	/// </summary>
	TutorialState tutorialState;
	int[] currentExampleWord;
	/// <summary>
	/// True while the instruction popup is up; Update uses it to let any click dismiss the popup
	/// early.
	/// </summary>
	bool isPopupVisible;
	
	#region SCENE METHODS

    private static RuzzleViewController s_viewController;

	enum TutorialState
	{
		Init,
		FirstWord,
		SecondWord,
		FreePlay
	}
	
    public static void Open() {
        Fenlera.Singleton<Fenlera.NavigationManager>.Instance.Push(s_viewController);
    } 
	
    /// <summary>
    /// OnWillShow is bound to OnShown, so the board is rebuilt after the screen has appeared.
    /// OnWillHide drops the time-out handler that StartTimer adds.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        s_viewController = GetComponent<RuzzleViewController>();   
        s_viewController.OnShown += OnWillShow;
		s_viewController.OnWillHide += OnWillHide;
    }
	
	protected void OnWillShow()
	{
		// Reset instructiontext
		instructionText.text = string.Empty;

		// Reset cursor
		cursor.enabled = false;
		
		CreateBoard();
	}

	protected void OnWillHide() {
		// Unsubscribing keeps a running countdown from reaching HandleTimeIsOut after leaving the
		// screen. Removing a handler that is not present leaves a delegate unchanged.
		TimeController.TimeIsOut -= HandleTimeIsOut;
	}

	#endregion
	
	void Update()
	{
		if (tutorialState == TutorialState.FirstWord || tutorialState == TutorialState.SecondWord) {
			// A fresh press while the player has a move in progress cancels the demo, so the
			// cursor stops tracing over the player's own selection. StopAllCoroutines also ends
			// any pending ShowInstruction or fade on this component.
			if (Input.GetMouseButtonDown(0) && currentMove.Sequence.Count > 0) {
				// Resetsellection lines
				boardController.ResetSelectionLines();

				// Stop AnimateTiles
				cursor.enabled = false;
				StopAllCoroutines();
			}
		}
		
		// Any click while the popup is up dismisses it with a 0.04 second fade instead of waiting
		// out the 5 seconds.
		if (isPopupVisible) {
			if (Input.GetMouseButtonDown(0)) {
				StopAllCoroutines();
				cursor.enabled = false;

				if (tutorialState == TutorialState.FirstWord) {
					ResetTilesInPopup(TutorialBoards.firstWordIDs);
				} else if (tutorialState == TutorialState.SecondWord) {
					ResetTilesInPopup(TutorialBoards.secondWordIDs);
				}

				StartCoroutine("PopupFadeOut", 0.04f);

				if (tutorialState == TutorialState.FreePlay) {
					// StopAllCoroutines has just ended the ShowInstruction that would have started
					// the timer after its wait, so the FreePlay timer is started here instead.
					StartTimer();
				}
			}
		}
	}
	
	#region BOARD STUFF
	
	/// <summary>
	/// Called on every show, so returning to the screen resets the board, the move and the step to
	/// FirstWord before the first instruction runs.
	/// </summary>
	void CreateBoard() {
		fileReader.ReadDictionary();
		
		// Reset cursor
		cursor.enabled = false;
		
		board = new Board();
		board.tiles = TutorialBoards.letters;
		board.points = TutorialBoards.points;
		board.bonus = TutorialBoards.bonuses;
		
		wordController.ResetWordLabel();
		
		boardController.board = board;
		
		boardController.CreateBoard(4, 4);		
		boardController.SetButtonData(board.tiles, board.points);
		boardController.SetTileAppearance(board.bonus);

        boardController.isTutorial = true;
		
		ResetMove();
		
		// Shares the board through the result-data singleton, where AddWord also records moves and
		// score.
		Fenlera.Singleton<GameResultData>.Instance.board = board;
		
		tutorialState = TutorialState.FirstWord;
		
		// The localized key itself carries {0} and {1}, which receive size tags. ShowInstruction
		// then passes the formatted text through Localize once more.
		StartCoroutine(ShowInstruction(string.Format(LocalizationManager.Localize("{0}Click and drag to create a word{1}"), "<size=45>", "</size>\n"), false));
		SoundPlayer.soundPlayerInstance.PlayStartSound();
	}
	
	/// <summary>
	/// Runs one step's popup. Input goes off and the text appears after a short wait, fading in
	/// with a one-shot demo. It stays 5 seconds, fades out, then optionally starts the timer, and
	/// in word steps starts a looping demo. Timeline for FirstWord: text at 2 s, one-shot demo
	/// draws from 3 s since AnimateTiles waits 1 s, fade-out at 7 s, looping demo started at 9 s.
	/// Input comes back only when PopupFadeOut finishes.
	/// </summary>
	IEnumerator ShowInstruction(string instruction, bool startTimer)
	{
		// Disable input
		boardController.inputDisabled = true;

		// Wait at the beginning of the first word, for additional UX-bling: button and green background
		if (tutorialState == TutorialState.FirstWord) {
			yield return new WaitForSeconds(2.0f);
		} else {
			yield return new WaitForSeconds(0.2f);
		}

		// Show instruction
		instructionText.text = LocalizationManager.Localize(instruction);
		
		if (tutorialState == TutorialState.FirstWord || tutorialState == TutorialState.SecondWord) {
			// Placeholder array; the branch below always replaces it.
			int[] currentWordIDs = new int[1];
			
			if (tutorialState == TutorialState.FirstWord) {
				currentWordIDs = TutorialBoards.firstWordIDs;
			} else {
				currentWordIDs = TutorialBoards.secondWordIDs;
			}
			
			// Resolves IDs to tile objects once, so AnimateTiles can read positions directly.
			currentWordTiles = System.Array.ConvertAll(currentWordIDs, boardController.GetTileFromId);
		}
		
		StartCoroutine("PopupFadeIn");
		
		// Set right after the fade starts, so a click during the fade-in already dismisses the
		// popup through Update.
		isPopupVisible = true;

		yield return new WaitForSeconds(5.0f);

		isPopupVisible = false;
		StartCoroutine("PopupFadeOut", 0.4f);

		if (startTimer) {
			StartTimer();
		}
		
		if (tutorialState == TutorialState.FirstWord || tutorialState == TutorialState.SecondWord) {
			yield return new WaitForSeconds(2.0f);
			StartCoroutine("AnimateTiles", false);
		}
	}

	/// <summary>
	/// Starts a 60 second countdown and subscribes HandleTimeIsOut. Each call adds the handler once
	/// more, and OnWillHide removes one.
	/// </summary>
	void StartTimer() {
		TimeController.StartCountDownTimer(60);
		TimeController.TimeIsOut += HandleTimeIsOut;
		TimeController.PlaySound();
	}

    /// <summary>
    /// Fades the CanvasGroup on the instruction text's parent from 0 to 1 over 0.4 seconds. In word
    /// steps it starts the one-shot demo at the same time. That parent must carry a CanvasGroup.
    /// </summary>
    IEnumerator PopupFadeIn() {
        Transform instructionBG = instructionText.gameObject.transform.parent;
        CanvasGroup canvasGroup = instructionBG.GetComponent<CanvasGroup>();

        canvasGroup.alpha = 0;

        float timePassed = 0;

		if (tutorialState == TutorialState.FirstWord) {
			ShowTilesInPopup(TutorialBoards.firstWordIDs);
		} else if (tutorialState == TutorialState.SecondWord) {
			ShowTilesInPopup(TutorialBoards.secondWordIDs);
		}
		
        while (timePassed < 0.4f) {
            canvasGroup.alpha = Mathf.Lerp(0.0f, 1.0f, timePassed/0.4f); 

            timePassed += Time.deltaTime;

            yield return null;
        }

        // Snap to full opacity because the loop stops before t reaches 1.
        canvasGroup.alpha = 1;
    }

    /// <summary>
    /// Reverse of PopupFadeIn over the given duration. Its end is also where tile input is
    /// re-enabled and the popup marked hidden. If stopped before that point, inputDisabled stays
    /// true until another fade-out completes.
    /// </summary>
    IEnumerator PopupFadeOut(float duration) {
        Transform instructionBG = instructionText.gameObject.transform.parent;
        CanvasGroup canvasGroup = instructionBG.GetComponent<CanvasGroup>();

        float timePassed = 0;
        
        while (timePassed < duration) {
            canvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, timePassed/duration); 

            timePassed += Time.deltaTime;

            yield return null;
        }
		
		if (tutorialState == TutorialState.FirstWord) {
			ResetTilesInPopup(TutorialBoards.firstWordIDs);
		} else if (tutorialState == TutorialState.SecondWord) {
			ResetTilesInPopup(TutorialBoards.secondWordIDs);
		}

        canvasGroup.alpha = 0;

        boardController.inputDisabled = false;

        isPopupVisible = false;
    }
	
	/// <summary>
	/// Ignores its argument; it only starts the demo in one-shot mode, which reads
	/// currentWordTiles.
	/// </summary>
	void ShowTilesInPopup(int[] word)
	{
		StartCoroutine("AnimateTiles", true);
	}
	
	void ResetTilesInPopup(int[] word)
	{
	}
	
	/// <summary>
	/// Traces currentWordTiles with the cursor. After a 1 second pause, each tile plays its select
	/// animation and draws a line back to the previous tile while the cursor glides toward the next
	/// one. The cursor only moves between tiles, so a 4-tile word gives 3 glides. Unless oneShot,
	/// it waits 7 seconds and restarts itself by name. The loop continues until StopAllCoroutines
	/// or StopCoroutine("AnimateTiles") ends it.
	/// </summary>
	IEnumerator AnimateTiles(bool oneShot)
	{
		yield return new WaitForSeconds(1);
		cursor.enabled = true;
		
		for (int i = 0; i < currentWordTiles.Length; i++)
		{
			if (i < (currentWordTiles.Length - 1))
				StartCoroutine(AnimateCursor(currentWordTiles[i].transform.position, currentWordTiles[i+1].transform.position));
			
			currentWordTiles[i].AnimateSelect();
			
			if (i > 0) {
				currentWordTiles[i].ShowSelectLine(currentWordTiles[i-1].transform.position);
			}
			
			yield return new WaitForSeconds(tileAimationDelay);
		}
		
		cursor.enabled = false;
		
		// Reset selection lines
		boardController.ResetSelectionLines();
		
		if (!oneShot) {
			yield return new WaitForSeconds(7);
			StartCoroutine("AnimateTiles", false);
		}
	}

	/// <summary>
	/// Glides the cursor from begin toward finish over tileAimationDelay. There is no final snap,
	/// and the next glide starts from the next tile's own position.
	/// </summary>
	IEnumerator AnimateCursor(Vector3 begin, Vector3 finish)
	{
		float timePassed = 0;
		
		while (timePassed < tileAimationDelay)
		{
			cursor.transform.position = Vector3.Lerp(begin, finish, timePassed / tileAimationDelay);
			timePassed += Time.deltaTime;
			
			yield return null;
		}
	}

	/// <summary>
	/// Called when the player finishes a move. StopAllCoroutines first ends the demo loop. In word
	/// steps the state is advanced before ShowInstruction starts, because that coroutine reads
	/// tutorialState at once to pick its wait and tile list. A wrong word restarts the looping
	/// demo, and ResetMove runs after every case.
	/// </summary>
	public override void CheckWord()
	{
		StopAllCoroutines();
		
		switch (tutorialState) {
		case TutorialState.FirstWord:
			// Exact, case-sensitive match against the expected word for the current language.
			if (currentMove.Word.Equals(TutorialBoards.firstWord)) {
				Debug.Log("first word found");
				StopCoroutine("AnimateTiles");
				boardController.SetTutorialTiles(TutorialBoards.firstWordIDs, false);

				tutorialState = TutorialState.SecondWord;
				
				StartCoroutine(ShowInstruction(string.Format(LocalizationManager.Localize("{0}Great!{1}You can connect letters in any direction"), "<size=60>", "</size>\n"), false));
				
				AddWord();
				
				SoundPlayer.soundPlayerInstance.PlayCorrectSound(1);
			} else {
				SoundPlayer.soundPlayerInstance.PlayErrorSound();
				AnimateFailFeedback();
				StartCoroutine("AnimateTiles", false);
			}
			break;
		case TutorialState.SecondWord:
			if (currentMove.Word.Equals(TutorialBoards.secondWord)) {
				StopCoroutine("AnimateTiles");
				Debug.Log("second word found");
				boardController.SetTutorialTiles(TutorialBoards.secondWordIDs, false);

				tutorialState = TutorialState.FreePlay;

				AddWord();
			
				StartCoroutine(ShowInstruction(string.Format(LocalizationManager.Localize("{0}Perfect!{1}Now try to find as many words as you can before time runs out!"), "<size=60>", "</size>\n"), true));
				
				SoundPlayer.soundPlayerInstance.PlayCorrectSound(2);
			} else {
				SoundPlayer.soundPlayerInstance.PlayErrorSound();
				AnimateFailFeedback();
				StartCoroutine("AnimateTiles", false);
			}
			break;
		case TutorialState.FreePlay:
			// FreePlay accepts any word the solver finds in the dictionary. An already-found word
			// gets neither the success path nor the error sound.
			if (solver.LookUpWordDawg(board.GetWordWithoutSpecialCharacters(currentMove.Sequence as List<int>))) {
					if (!IsWordAlreadyFound()) {
						WordFound();
					}
				
			} else {
				
				SoundPlayer.soundPlayerInstance.PlayErrorSound();
				AnimateFailFeedback();
				
				// Only rejected dictionary lookups count as wrong; wrong target words in the
				// earlier steps do not.
				Fenlera.Singleton<GameResultData>.Instance.numberOfWrongWords++;
			}
			break;
		}
		
		ResetMove();
	}

	/// <summary>
	/// Records an accepted target word like a normal move. It scores the tile sequence, adds that
	/// to the shared total and the score label, stores the move and counts it as right. Only the
	/// word steps call it; FreePlay goes through WordFound.
	/// </summary>
	void AddWord()
	{
		// Calculate score
		currentMove.TotalScore = board.TotalScoreForSequence(currentMove.Sequence);
		currentMove.Word = currentMove.Word;

		Fenlera.Singleton<GameResultData>.Instance.totalScore += currentMove.TotalScore;
		ScoreController.UpdateScoreLabel(Fenlera.Singleton<GameResultData>.Instance.totalScore);
		
		// Add move to the move list
		Fenlera.Singleton<GameResultData>.Instance.AddMove(currentMove);
		
		Fenlera.Singleton<GameResultData>.Instance.numberOfRightWords++;
	}

    /// <summary>
    /// Runs when the FreePlay countdown ends; it stops the timer sound and hands over to the base
    /// game-over flow.
    /// </summary>
    void HandleTimeIsOut(object sender, System.EventArgs e) {
		// Stop sound
		TimeController.StopSound();
		
        HandleGameOver();
    }
    
    /// <summary>
    /// Called by name through Invoke in SkipTutorial, so renaming it breaks that call without a
    /// compile error.
    /// </summary>
    void ShowMainScene() {
		// if for some reason the sound is still playing...
		TimeController.StopSound();
		NewGameController.Open();
    }

	/// <summary>
	/// Ends the tutorial from inside the game. It stops all demos and popups, marks the tutorial
	/// played, drops the tiles, plays the end sound and hides the cursor. A new game opens 2.75
	/// seconds later.
	/// </summary>
	public void SkipTutorial() {
		StopAllCoroutines();

		// Tutorial isState = Skipped
		FilePersistantManager.SetTutorialPlayed();

	    boardController.AnimateDropTiles();
	    
	    SoundPlayer.soundPlayerInstance.PlayEndSound();
	    TimeController.StopSound();
	    
	    cursor.gameObject.SetActive(false);
	    
	    boardController.ResetSelectionLines();
	    
	    Invoke("ShowMainScene", 2.75f);
	}

	#endregion
}
