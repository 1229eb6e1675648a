/*
 * Turns touch or mouse input into selections on the BoardController of the same GameObject. One
 * finger is tracked by fingerId, and each frame the stretch from the last selected tile's center
 * to the finger is sampled, so a fast swipe that passes over a tile still selects it. When the
 * tracked finger ends, is canceled or disappears, or the mouse button goes up, ReleaseTouch
 * submits the word and tracking resets. Mouse input is read only in frames with no touches.
 */
using System;
using Ruzzle;
using UnityEngine;

public class BoardInputController : MonoBehaviour
{
	private void Awake()
	{
		this.m_boardController = base.GetComponent<BoardController>();
	}

	private void Update()
	{
		if (Input.touchCount > 0)
		{
			// With no finger tracked yet, the first touch that begins or moves over a tile starts
			// the word and becomes the tracked finger.
			if (this.m_currentTouchId < 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Moved)
					{
						Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
						Vector2 position = new Vector2(worldPoint.x, worldPoint.y);
						TileController tileFromPoint = this.GetTileFromPoint(position);
						if (tileFromPoint != null)
						{
							this.m_boardController.TrySelect(tileFromPoint);
							this.m_currentTouchId = Input.GetTouch(i).fingerId;
							this.m_lastTouchPosition = new Vector2(tileFromPoint.transform.position.x, tileFromPoint.transform.position.y);
							break;
						}
					}
				}
			}
			else
			{
				// This stays false if the tracked finger is missing from this frame's touches,
				// which releases the word just as an ended touch does.
				bool trackedTouchActive = false;
				for (int j = 0; j < Input.touchCount; j++)
				{
					Touch touch = Input.GetTouch(j);
					if (touch.fingerId == this.m_currentTouchId)
					{
						Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.GetTouch(j).position);
						Vector2 endPoint = new Vector2(worldPoint.x, worldPoint.y);
						TileController tileController = this.SampleForTileFromPointToPoint(this.m_lastTouchPosition, endPoint);
						if (tileController != null)
						{
							this.m_boardController.TrySelect(tileController);
							this.m_lastTouchPosition = new Vector2(tileController.transform.position.x, tileController.transform.position.y);
						}
						trackedTouchActive = true;
						// An ending touch has already been sampled above, so a last tile under the
						// finger joins the word before the release.
						if (touch.phase == TouchPhase.Ended || Input.GetTouch(j).phase == TouchPhase.Canceled)
						{
							trackedTouchActive = false;
						}
					}
				}
				if (!trackedTouchActive)
				{
					this.m_currentTouchId = -1;
					this.m_lastTouchPosition = Vector2.zero;
					this.m_boardController.ReleaseTouch();
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 position = new Vector2(worldPoint.x, worldPoint.y);
			TileController tile = this.GetTileFromPoint(position);
			if (tile != null)
			{
				// Stored before TrySelect so that the next held-button frame samples from this
				// tile's center.
				this.m_lastTouchPosition = new Vector2(tile.transform.position.x, tile.transform.position.y);
				this.m_boardController.TrySelect(tile);
			}
		}
		else if (Input.GetMouseButton(0))
		{
			Vector2 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 endPoint = new Vector2(worldPoint.x, worldPoint.y);
			TileController tileController = this.SampleForTileFromPointToPoint(this.m_lastTouchPosition, endPoint);
			if (tileController != null)
			{
				this.m_boardController.TrySelect(tileController);
				this.m_lastTouchPosition = new Vector2(tileController.transform.position.x, tileController.transform.position.y);
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			this.m_currentTouchId = -1;
			// Vector2.zero marks that no point is stored; SampleForTileFromPointToPoint then tests
			// only the end point.
			this.m_lastTouchPosition = Vector2.zero;
			this.m_boardController.ReleaseTouch();
		}
	}

	/// <summary>
	/// Walks from start to end in steps of about m_pixelsPerTouchIteration and returns the first
	/// tile that can be selected. For example a distance of 35 with steps of 10 gives 4 samples at
	/// t = 0, 1/3, 2/3 and 1, so end itself is sampled.
	/// </summary>
	private TileController SampleForTileFromPointToPoint(Vector2 start, Vector2 end)
	{
		if (object.Equals(start, Vector2.zero))
		{
			return this.GetTileFromPoint(end);
		}
		float distance = Vector2.Distance(start, end);
		int stepCount = Mathf.Max(1, (int)(distance / this.m_pixelsPerTouchIteration));
		for (int i = 0; i <= stepCount; i++)
		{
			Vector2 point = Vector2.Lerp(start, end, 1f / stepCount * i);
			TileController tileFromPoint = this.GetTileFromPoint(point);
			// The start point is the center of a selected tile, which CanSelectTile rejects, so
			// the walk moves past it to the next adjacent free tile.
			if (tileFromPoint != null && this.m_boardController.CanSelectTile(tileFromPoint))
			{
				return tileFromPoint;
			}
		}
		return null;
	}

	private TileController GetTileFromPoint(Vector2 position)
	{
		foreach (TileController tileController in this.m_boardController.tileArray)
		{
			// Tiles are tested in id order, and the first whose touchController overlaps the point
			// wins.
			if (tileController.touchController.Overlaps(position))
			{
				return tileController;
			}
		}
		return null;
	}

	private BoardController m_boardController;

	private Vector2 m_lastTouchPosition;

	private bool m_renderDebugLine;

	[SerializeField]
	private float m_pixelsPerTouchIteration = 10f;

	/// <summary>
	/// -1 means no finger is tracked.
	/// </summary>
	private int m_currentTouchId = -1;
}
