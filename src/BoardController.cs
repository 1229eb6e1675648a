/*
 * Builds a 4 by 4 grid of tile objects and runs word selection on it. TrySelect and SelectTile
 * grow a path of adjacent, unselected tiles from lastSelectedTile. ReleaseTouch hands the word to
 * the game controller and clears the selection, and the Flash methods replay a given id sequence.
 * tileArray, indexed by tile id, and lastSelectedTile are the shared state, and a null
 * lastSelectedTile means no word is in progress. The selection counter decides, through
 * UpdateTileTouchAreas, whether each tile's touch area treats the next pick as the start of a
 * word, and CreateBoard has to run before any call that reads tileArray.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenlera;
using Ruzzle;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BoardController : MonoBehaviour
{
	[SerializeField]
	private GameObject tilePrefab;

	[SerializeField]
	private GameObject parentContent;

	[SerializeField]
	private GameObject lineHolder;

	[SerializeField]
	private AbstractGameController gameController;

	[SerializeField]
	private WordController wordController;

	[HideInInspector]
	public TileController[] tileArray;

	[SerializeField]
	private Sprite selectedTileSprite;

	[SerializeField]
	private Sprite doubleLetterTileSprite;

	[SerializeField]
	private Sprite trippleLetterTileSprite;

	[SerializeField]
	private Sprite doubleWordTileSprite;

	[SerializeField]
	private Sprite trippleWordTileSprite;

	[SerializeField]
	private Sprite doubleLetterBadge;

	[SerializeField]
	private Sprite trippleLetterBadge;

	[SerializeField]
	private Sprite doubleWordBadge;

	[SerializeField]
	private Sprite trippleWordBadge;

	[SerializeField]
	private Sprite doubleLetterBadgeSelected;

	[SerializeField]
	private Sprite trippleLetterBadgeSelected;

	[SerializeField]
	private Sprite doubleWordBadgeSelected;

	[SerializeField]
	private Sprite trippleWordBadgeSelected;

	/// <summary>
	/// Tail of the path being built; each new tile must lie within one row and one column of it.
	/// The unselect coroutines set it back to null.
	/// </summary>
	private TileController lastSelectedTile;

	/// <summary>
	/// Tiles picked since the last UnselectAll; only SelectTile raises it, so the Flash methods
	/// leave it unchanged.
	/// </summary>
	private int selectedTiles;

	[HideInInspector]
	public bool isTutorial;

	/// <summary>
	/// CreateBoard sets this to false; while it is true, TrySelect and CanSelectTile refuse every
	/// tile.
	/// </summary>
	[HideInInspector]
	public bool inputDisabled;

	public Board board;

	public void CreateBoard(int nbrRow, int nbrColumn)
	{
		this.inputDisabled = false;
		this.RemoveExistingTiles();
		// Ids are given row by row, id = row * 4 + column, so row 2, column 1 is id 9 and sits at
		// index 9.
		this.tileArray = new TileController[16];
		int curId = 0;
		for (var row = 0; row < 4; row++)
		{
			for (var column = 0; column < 4; column++)
			{
				GameObject result = UnityEngine.Object.Instantiate(this.tilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
				TileController tile = result.GetComponent<TileController>();
				tile.SetStartValueForTile();
				tile.row = row;
				tile.column = column;
				tile.id = curId;
				RectTransform rectTransform = result.transform as RectTransform;
				// With worldPositionStays false, the prefab's local layout values are kept under
				// parentContent.
				rectTransform.SetParent(this.parentContent.transform, false);
				// Each connection line lives under lineHolder rather than under its tile;
				// RemoveExistingTiles clears lineHolder too, so the lines go with their tiles.
				tile.connectionLine.transform.SetParent(this.lineHolder.transform);
				tile.connectionLine.transform.SetAsFirstSibling();
				this.tileArray[curId] = tile;
				curId++;
			}
		}
	}

	/// <summary>
	/// Both arrays are indexed by tile id and need at least 16 entries; letters pass through
	/// board.TileLetterAt before display.
	/// </summary>
	public void SetButtonData(Char[] letterList, int[] pointList)
	{
		for (int i = 0; i < 16; i++)
		{
			TileController tileController = this.tileArray[i];
			tileController.SetLabel(this.board.TileLetterAt(letterList[i]), pointList[i].ToString());
		}
	}

	/// <summary>
	/// Bonus codes by tile id: 'D', 'T', 'V' and 'W' pick the double letter, triple letter, double
	/// word and triple word sprites, and any other character leaves a tile's sprites as they were.
	/// </summary>
	public void SetTileAppearance(char[] bonusList)
	{
		for (int i = 0; i < 16; i++)
		{
			if (bonusList[i] == 'D')
			{
				this.tileArray[i].SetSprites(this.doubleLetterTileSprite, this.selectedTileSprite, this.doubleLetterBadge, this.doubleLetterBadgeSelected);
			}
			else if (bonusList[i] == 'T')
			{
				this.tileArray[i].SetSprites(this.trippleLetterTileSprite, this.selectedTileSprite, this.trippleLetterBadge, this.trippleLetterBadgeSelected);
			}
			else if (bonusList[i] == 'V')
			{
				this.tileArray[i].SetSprites(this.doubleWordTileSprite, this.selectedTileSprite, this.doubleWordBadge, this.doubleWordBadgeSelected);
			}
			else if (bonusList[i] == 'W')
			{
				this.tileArray[i].SetSprites(this.trippleWordTileSprite, this.selectedTileSprite, this.trippleWordBadge, this.trippleWordBadgeSelected);
			}
		}
	}

	/// <summary>
	/// The entries of tutorialWord are tile ids, not positions within a word.
	/// </summary>
	public void SetTutorialTiles(int[] tutorialWord, bool isSet)
	{
		foreach (int i in tutorialWord)
		{
			this.tileArray[i].SetAsTutorialTile(isSet);
		}
	}

	private void CheckTouchUp()
	{
		if (this.lastSelectedTile != null && Input.GetMouseButtonUp(0))
		{
			if (this.gameController != null)
			{
				this.gameController.CheckWord();
			}
			this.UnselectAll();
		}
	}

	/// <summary>
	/// The word is checked before UnselectAll clears the selection, so CheckWord still sees the
	/// selected path.
	/// </summary>
	public void ReleaseTouch()
	{
		if (this.gameController != null)
		{
			this.gameController.CheckWord();
		}
		this.UnselectAll();
	}

	/// <summary>
	/// Shows a whole id sequence in one frame, linking each tile to the one before it, then clears
	/// it half a second later.
	/// </summary>
	public void FlashSequence(IList<int> sequence)
	{
		this.lastSelectedTile = null;
		for (int i = 0; i < sequence.Count; i++)
		{
			TileController tileController = this.tileArray[sequence[i]];
			tileController.SetSelected(true);
			tileController.AnimateSelect();
			if (this.lastSelectedTile)
			{
				tileController.ShowSelectLine(this.lastSelectedTile.transform.position);
			}
			this.lastSelectedTile = tileController;
		}
		this.UnselectAllDelayed(0.5f);
	}

	/// <summary>
	/// This is the same adjacency test as TrySelect, without selecting. Both deltas must lie in
	/// -1..1, so diagonals count: from row 1, column 1, row 2, column 2 passes and row 3, column 1
	/// fails.
	/// </summary>
	public bool CanSelectTile(TileController tile)
	{
		if (tile.selected || this.inputDisabled)
		{
			return false;
		}
		if (this.lastSelectedTile)
		{
			int rowDelta = tile.row - this.lastSelectedTile.row;
			int columnDelta = tile.column - this.lastSelectedTile.column;
			return rowDelta < 2 && rowDelta > -2 && columnDelta < 2 && columnDelta > -2;
		}
		return true;
	}

	public void TrySelect(TileController tile)
	{
		if (tile.selected || this.inputDisabled)
		{
			return;
		}
		if (this.lastSelectedTile)
		{
			int rowDelta = tile.row - this.lastSelectedTile.row;
			int columnDelta = tile.column - this.lastSelectedTile.column;
			if (rowDelta < 2 && rowDelta > -2 && columnDelta < 2 && columnDelta > -2)
			{
				this.SelectTile(tile);
			}
		}
		else
		{
			// This starts a new word. The word label anchor is the tile position, lowered on
			// mobile by 30% of the tile's sizeDelta height, e.g. 30 for a height of 100.
			if (Ruzzle.Environment.IsMobile())
			{
				RectTransform rectTransform = tile.GetComponent<RectTransform>();
				this.wordController.firstTileInWordPos = new Vector2(tile.transform.position.x, tile.transform.position.y - rectTransform.sizeDelta.y * 0.3f);
			}
			else
			{
				this.wordController.firstTileInWordPos = tile.transform.position;
			}
			this.wordController.ResetWordScoreLabel();
			this.SelectTile(tile);
		}
	}

	private void SelectTile(TileController tile)
	{
		tile.SetSelected(true);
		tile.AnimateSelect();
		// The line is drawn to the previous tile before lastSelectedTile moves on, and a swipe
		// distance is recorded only from the second tile onward.
		if (this.lastSelectedTile)
		{
			tile.ShowSelectLine(this.lastSelectedTile.transform.position);
		}
		this.gameController.SetCurrentlyPressedTile(tile);
		if (this.lastSelectedTile != null)
		{
			Singleton<GameResultData>.Instance.AddSwipeDistance(this.lastSelectedTile.id, tile.id);
		}
		this.selectedTiles++;
		this.lastSelectedTile = tile;
		// After the first pick the counter is above 0, so every touch area is told this is no
		// longer the first selection.
		this.UpdateTileTouchAreas();
	}

	private void UpdateTileTouchAreas()
	{
		if (this.selectedTiles > 0)
		{
			foreach (TileController tileController in this.tileArray)
			{
				if (tileController.touchController != null)
				{
					tileController.touchController.SetIsFirstSelection(false);
				}
			}
		}
		else
		{
			foreach (TileController tileController2 in this.tileArray)
			{
				if (tileController2.touchController != null)
				{
					tileController2.touchController.SetIsFirstSelection(true);
				}
			}
		}
	}

	public void ResetSelectionLines()
	{
		foreach (TileController tileController in this.tileArray)
		{
			tileController.ResetLine();
		}
	}

	public void UnselectAll()
	{
		// The counter is reset first so that UpdateTileTouchAreas puts all touch areas back into
		// first-selection mode.
		this.selectedTiles = 0;
		this.UpdateTileTouchAreas();
		// StartCoroutine runs UnselectAllTiles up to its first yield at once, so tiles and
		// lastSelectedTile are cleared before this returns.
		base.StartCoroutine(this.UnselectAllTiles());
	}

	/// <summary>
	/// selectedTiles is left as it is, so the touch areas keep the mode set by the current count.
	/// </summary>
	public void UnselectAllDelayed(float delay)
	{
		this.UpdateTileTouchAreas();
		base.StartCoroutine(this.UnselectAllTilesDelayed(delay));
	}

	private IEnumerator UnselectAllTilesDelayed(float delay)
	{
		yield return new WaitForSeconds(delay);
		int id = 0;
		while (id < 16)
		{
			// Each tile is cleared in its own try, so a failing tile is logged without stopping
			// the rest.
			try
			{
				var tile = this.tileArray[id];
				if (tile != null)
				{
					tile.SetSelected(false);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			id++;
		}
		this.lastSelectedTile = null;
		yield return new WaitForSeconds(TileController.shakeEffectDuration);
	}

	private IEnumerator UnselectAllTiles()
	{
		int id = 0;
		while (id < 16)
		{
			try
			{
				var tile = this.tileArray[id];
				if (tile != null)
				{
					tile.SetSelected(false);
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			id++;
		}
		this.lastSelectedTile = null;
		yield return new WaitForSeconds(TileController.shakeEffectDuration);
	}

	public void AnimateDropTiles()
	{
		this.UnselectAll();
		// The coroutine is started by name, so the string must match DropTiles; 0.2 is its delay
		// argument.
		base.StartCoroutine("DropTiles", 0.2f);
	}

	private IEnumerator DropTiles(float time)
	{
		yield return new WaitForSeconds(time);
		int id = 0;

		while (id < 16)
		{
			TileController tile = this.tileArray[id];
			tile.AnimateDrop();
			id++;
		}

		// The tiles are destroyed two seconds after the drop starts, through Invoke by method
		// name.
		base.Invoke("RemoveExistingTiles", 2f);
	}

	/// <summary>
	/// Rebuilds tileArray so each tile's index equals its id. Destroyed or null entries are skipped
	/// and leave null in their slot.
	/// </summary>
	private void UpdateTileArray()
	{
		TileController[] tilesById = new TileController[16];
		foreach (TileController tileController in this.tileArray)
		{
			if (tileController)
			{
				tilesById[tileController.id] = tileController;
			}
		}
		this.tileArray = tilesById;
	}

	private void RemoveExistingTiles()
	{
		List<GameObject> children = new List<GameObject>();
		// Children are gathered first and destroyed afterwards, so the transforms are not changed
		// while being enumerated. Detaching removes them from the hierarchy at once, since Destroy
		// only completes at the end of the frame.
		foreach (Transform child in base.transform)
		{
			children.Add(child.gameObject);
		}
		foreach (Transform child in this.lineHolder.transform)
		{
			children.Add(child.gameObject);
		}
		foreach (GameObject gameObject in children)
		{
			gameObject.transform.SetParent(null, false);
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Linear search by id; returns null when no tile has that id.
	/// </summary>
	public TileController GetTileFromId(int id)
	{
		foreach (TileController tileController in this.tileArray)
		{
			if (tileController.id == id)
			{
				return tileController;
			}
		}
		return null;
	}

	public void FlashSequenceAnimated(IList<int> sequence)
	{
		base.StartCoroutine("FlashSequenceAnimatedRoutine", sequence);
	}

	/// <summary>
	/// Works like FlashSequence but lights one tile every 0.02 seconds, so 5 tiles take about 0.1
	/// seconds before the 0.3 second delayed clear.
	/// </summary>
	private IEnumerator FlashSequenceAnimatedRoutine(IList<int> sequence)
	{
		this.lastSelectedTile = null;
		int i = 0;
		while (i < sequence.Count)
		{
			TileController tile = this.tileArray[sequence[i]];
			tile.SetSelected(true);
			tile.AnimateSelect();
			if (this.lastSelectedTile)
			{
				tile.ShowSelectLine(this.lastSelectedTile.transform.position);
			}
			this.lastSelectedTile = tile;
			yield return new WaitForSeconds(0.02f);
			i++;
		}
		this.UnselectAllDelayed(0.3f);
		yield break;
	}
}
