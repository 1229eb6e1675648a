/*
 * Builds a small 4 by 4 board that shows the letters of gameResultData's board and highlights one
 * move at a time. The tiles live in a static array indexed by id, so every instance shares the
 * tiles made by the latest CreateBoard. CreateBoard must run before SetTinyBoardButtonData or
 * UpdateMiniBoard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoardMiniController : MonoBehaviour
{
	public GameObject tilePrefab;

	public GameObject parentContent;

	public static TileMiniController[] tileArray;

	public Board board;

	public GameResultData gameResultData;

	public Sprite tile_black;

	public Sprite tile_orange;

	public static float shakeEffectDuration = 0.6f;

	private float tileSize;

	public void CreateBoard(int nbrRow, int nbrColumn)
	{
		this.RemoveExistingTiles();
		// Because the array is static, a second mini board replaces the first one's array.
		tileArray = new TileMiniController[16];
		GridLayoutGroup gridLayout = base.GetComponent<GridLayoutGroup>();
		float x = gridLayout.cellSize.x;
		float y = base.GetComponent<GridLayoutGroup>().cellSize.y;
		this.tileSize = Mathf.Min(x, y);
		int tileId = 0;
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				GameObject result = UnityEngine.Object.Instantiate(this.tilePrefab, Vector3.zero, Quaternion.identity) as GameObject;
				TileMiniController tile = result.GetComponent<TileMiniController>();
				tile.id = tileId;
				tile.SetStartValueForTile();
				RectTransform rectTransform = result.transform as RectTransform;
				rectTransform.SetParent(this.parentContent.transform, false);
				BoardMiniController.tileArray[tileId] = tile;
				tileId++;
			}
		}
	}

	public void SetTinyBoardButtonData()
	{
		for (int i = 0; i < 16; i++)
		{
			TileMiniController tileMiniController = BoardMiniController.tileArray[i];
			// Letters come from the stored result board by tile id, not from arguments.
			tileMiniController.letter = this.board.TileLetterAt(this.gameResultData.board.tiles[i]);
			tileMiniController.SetLabel();
			tileMiniController.SetSprites(this.tile_black, this.tile_orange);
		}
	}

	public void UpdateMiniBoard(Spitfire.GameRoundMove move)
	{
		this.UnselectAll();
		this.SetDefaultTextColorMiniBoard();
		// Only the first Word.Length ids of the sequence are lit; a 4-id sequence with a 3-letter
		// word highlights 3 tiles.
		int letterIndex = 0;
		foreach (int id in move.Sequence)
		{
			if (move.Word.Length > letterIndex)
			{
				TileMiniController tileFromId = this.GetTileFromId(id);
				tileFromId.SetSelected(true);
				tileFromId.label_Letter.color = Color.white;
			}
			letterIndex++;
		}
	}

	private void SetDefaultTextColorMiniBoard()
	{
		for (int i = 0; i < 16; i++)
		{
			TileMiniController tileFromId = this.GetTileFromId(i);
			tileFromId.label_Letter.color = Color.gray;
		}
	}

	public void UnselectAll()
	{
		this.SetDefaultTextColorMiniBoard();
		// Text colors are reset even when inactive; tile selection is cleared only while this
		// GameObject is active.
		if (base.gameObject.activeSelf)
		{
			this.UnselectAllTiles();
		}
	}

	private void UnselectAllTiles()
	{
		for (int i = 0; i < 16; i++)
		{
			TileMiniController tileMiniController = BoardMiniController.tileArray[i];
			if (tileMiniController != null)
			{
				tileMiniController.SetSelected(false);
			}
		}
	}

	private void RemoveExistingTiles()
	{
		List<GameObject> children = new List<GameObject>();
		// Children are listed before any are destroyed, so the hierarchy is not changed during
		// enumeration.
		foreach (Transform child in base.transform)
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
	/// Linear search by id in the static array; returns null if no tile matches.
	/// </summary>
	public TileMiniController GetTileFromId(int id)
	{
		foreach (TileMiniController tileMiniController in BoardMiniController.tileArray)
		{
			if (tileMiniController.id == id)
			{
				return tileMiniController;
			}
		}
		return null;
	}
}
