/*
 * Snaps a scroll view's content so that one child lines up with this object's position once the
 * user lets go. Dragging wakes the component. After release, Update picks a child each frame with
 * UpdateClosestSnap and glides the content toward it with MoveTowardsSnap. Fast flings bias the
 * choice with the current velocity, and maxSnapAhead caps how many pages one release can jump.
 * When the content settles, resting is set again, the event fires with the page index, and that
 * page becomes the base for the next jump limit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Controls the snapping points for the horizontal / vertical scroll rect
/// I've found that it works best when the scroll rect is set to move elastically
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ScrollViewSnapper : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Multiplies Time.deltaTime in both the content lerp and the velocity damping, so larger
    /// values settle faster.
    /// </summary>
    public float snappingForce = 1.0f;                    // how forcefully it will move towards their target
    /// <summary>
    /// Only children closer than this, after the velocity offset, can become the snap target. If
    /// none qualifies, nothing is moved that frame.
    /// </summary>
    public float maxDistance = 50f;					    // the distance between the center of a cell and a perfect snap
	public float restingDistance = 1.0f;					// if it is within this distance it is assumed to be resting
	public float restingVelocity = 1.0f;					// if it is within this velocity it is assumed to be resting

	/// <summary>
	/// Doubles as the divisor for snapSpeed, which is why UpdateClosestSnap replaces zero with 0.1.
	/// </summary>
	public float breakVelocity = 10f;						// when it's moving above this velocity it will break the snapping to the target

	/// <summary>
	/// Child positions are shifted by the combined velocity times this before measuring, so a fling
	/// favours a child further along. At 0 only the plain distance counts.
	/// </summary>
	public float velocitySnapMultiplier = 1.0f;          // snaps to the content based on velocity multipled by this, 0 is off, 1 is full
	/// <summary>
	/// Example: previous page 2, closest child 7 and a limit of 2 give page 4.
	/// </summary>
	public int maxSnapAhead = 0;                  // 0 is off, ++ limit how many pages ahead it should snap. Useful for long scroll rects where you dont want to skip all the way to the end

	public bool isVertical = true;						// tells script which way to move
	public float snapAnchor = 0.5f;						// for the scroll window, this normalized value for on vertical will be 0 == bottom , 1 == top and horizontal will be 0 = left, 1 = right

    /// <summary>
    /// Raised from MoveTowardsSnap with currentSnapIndex once the content has come to rest.
    /// </summary>
    public delegate void OnMoveToSnapFinished(int activePage);        // when you snap to a different point to see if you want to update anything else in your class as a result of this

    public event OnMoveToSnapFinished onMoveToSnapFinished;

    // Internal variables
    private bool resting = true;						// is no interaction or movement happening
	/// <summary>
	/// While true, Update does no snapping, so the finger keeps full control.
	/// </summary>
	private bool dragging;								// they are dragging the items
	private RectTransform currentSnap;					// which item is snapped too
	private RectTransform rectTransform;				// a reference to the object transform
	private RectTransform content;
	private ScrollRect[] scrollRects;					// a reference to the scroll rects
	private int currentSnapIndex;                       // the current snapped page
	private int previousSnapIndex;                      // previous snapped page
	/// <summary>
	/// Taken from the first ScrollRect in Start, so ResetScroll returns to wherever the view
	/// started.
	/// </summary>
	private Vector2 resetPositon = Vector2.zero;		// pass through reset, for stuff like inventory, when you close it it should reset back to the begining
	
	/// <summary>
	/// The content is assumed to be the first child, and every ScrollRect on this object shares
	/// that content.
	/// </summary>
	void Start() 
	{
		// initialize the variables
		rectTransform = transform as RectTransform;
		scrollRects = GetComponents<ScrollRect>();

		// initialize the content
		if( transform.childCount > 0 )
		{
			Transform child = transform.GetChild(0);
			content = child.GetComponent<RectTransform>();
		}

		// initialize the reset position
		if( scrollRects.Length > 0 )
		{
			// Only the first ScrollRect's starting position is kept, and ResetScroll applies it to
			// all of them.
			resetPositon = scrollRects[0].normalizedPosition;
		}
	}

    /// <summary>
    /// When the scroll view become active, its content will be re-initialized
    /// </summary>
    void OnEnable()
    {
        // OnEnable runs before Start, so this also supplies the content on first activation and
        // refreshes it if the first child changed while disabled.
        if (transform.childCount > 0)
        {
            Transform child = transform.GetChild(0);
            content = child.GetComponent<RectTransform>();
        }
    }

	void Update() 
	{
		// resting starts true, so nothing happens until the first drag. After the first release,
		// this runs every frame until MoveTowardsSnap finds the content settled.
		if( !resting && !dragging )
		{
			// only update if it isn't resting
			UpdateClosestSnap();
			
			// if this scroll rect is selected and it has a snap point
			if (!dragging && currentSnap != null)
			{
				// then move towards the target slowly
				MoveTowardsSnap();
			}
		}
	}

    /// <summary>
    /// Resets the scroll rects back to their initial position
    /// </summary>
    public void ResetScroll()
    {
        // scrollRects is filled in Start, so a call before that does nothing.
        if (scrollRects == null)
        {
            return;
        }

        for (int i = 0; i < scrollRects.Length; ++i)
        {
            scrollRects[i].normalizedPosition = resetPositon;
        }
        // Refreshes currentSnap for the new position, but does not mark the view as moving.
        UpdateClosestSnap();
    }

    /// <summary>
    /// Which is the closest snap target we can get too
    /// all the children in order by iteration and work out which transform is the closest or furthest away
    /// </summary>
    private void UpdateClosestSnap()
	{
        float minDistance = maxDistance;
        int	newClosestIndex = -1;
		// Cleared first, so a frame with no child in range leaves Update with nothing to move
		// toward.
		currentSnap = null;

		Vector3 currentPosition = transform.position;

		if (breakVelocity == 0)
		{
			breakVelocity = 0.1f;
		}

		// get the closest
		for (int i = 0; i < content.childCount; i++)
		{
			RectTransform child = content.GetChild(i) as RectTransform;
			if (child)
			{
				if (isVertical)
				{
					// Example: this object at y 0, a child at y 30 and a y velocity of -40 with
					// multiplier 1 give |0 - (30 - 40)| = 10, which is within the default 50.
					float diff = Mathf.Abs(currentPosition.y - (child.position.y + ScrollRectVelocityVector().y * velocitySnapMultiplier));
					if (diff < minDistance)
					{
						minDistance = diff;
						newClosestIndex = i;
					}
				}
				else
				{
					float diff = Mathf.Abs(currentPosition.x - (child.position.x + ScrollRectVelocityVector().x * velocitySnapMultiplier));
					if (diff < minDistance)
					{
						minDistance = diff;
						newClosestIndex = i;
					}
				}
			}
		}

		if( newClosestIndex > -1 )
		{
			// The found index is measured relative to the page of the last drag or settle, so the
			// jump limit counts from there.
			if (previousSnapIndex > -1)
			{
				int diff = newClosestIndex - previousSnapIndex;
				if (maxSnapAhead > 0)
				{
					diff = Mathf.Clamp(diff, -maxSnapAhead, maxSnapAhead);
				}
				// A clamped result outside the children leaves currentSnap null, so no movement
				// happens.
				if (previousSnapIndex + diff < content.childCount && previousSnapIndex + diff >= 0)
				{
					currentSnapIndex = previousSnapIndex + diff;
					currentSnap = content.GetChild(previousSnapIndex + diff) as RectTransform;
				}
			}
			else
			{
				previousSnapIndex = newClosestIndex;
				currentSnapIndex = previousSnapIndex;
				currentSnap = content.GetChild(previousSnapIndex) as RectTransform;
			}
		}
	}

    /// <summary>
    /// Moves towards the snap - only when it's above a certain speed
    /// </summary>
    private void MoveTowardsSnap()
	{
		// Summed magnitudes of all ScrollRects, not their vector sum.
		float velocity = 0;
		foreach (ScrollRect scr in scrollRects)
		{
			velocity += scr.velocity.magnitude;
		}

		float snapSpeed = 0f;

		// Above breakVelocity, snapSpeed stays 0 and the lerp leaves the content where it is, so a
		// fast fling carries on under the ScrollRect's own motion.
		if (velocity < breakVelocity )
		{
			foreach (ScrollRect scr in scrollRects)
			{
				scr.velocity = Vector2.Lerp(scr.velocity, Vector2.zero, Time.deltaTime * snappingForce);
			}

			// Scales from 1 when still to 0 at breakVelocity. Example: break 10 and velocity 4
			// give 0.6.
			snapSpeed = (breakVelocity - velocity) / breakVelocity;
		}

		if (isVertical)
		{
			// The target is the content position that puts currentSnap exactly on this object.
			// Example: this object at y 0, snap at y 120 and content at y 300 give a target of 0 -
			// (120 - 300) = 180.
			float lerpedYValue = Mathf.Lerp(content.position.y, (transform.position - (currentSnap.position - content.position)).y, Time.deltaTime * snappingForce * snapSpeed);
			content.position = new Vector3(content.position.x, lerpedYValue, content.position.z);

			// Both the remaining distance and the combined speed must be small before the view
			// counts as at rest.
			if (Mathf.Abs(content.position.y - (transform.position - (currentSnap.position - content.position)).y) < restingDistance && ScrollRectVelocity() < restingVelocity)
			{
				resting = true;
				if (onMoveToSnapFinished != null)
				{
					onMoveToSnapFinished(currentSnapIndex);
				}
				// Recording the page here makes it the base for the next maxSnapAhead clamp.
				previousSnapIndex = currentSnapIndex;
			}
		}
        else
        {
            float lerpedXValue = Mathf.Lerp(content.position.x, (transform.position - (currentSnap.position - content.position)).x, Time.deltaTime * snappingForce * snapSpeed);
			content.position = new Vector3(lerpedXValue, content.position.y, content.position.z);
			
			if (Mathf.Abs(content.position.x - (transform.position - (currentSnap.position - content.position)).x) < restingDistance && ScrollRectVelocity() < restingVelocity)
			{
				resting = true;
				if (onMoveToSnapFinished != null)
				{
					onMoveToSnapFinished(currentSnapIndex);
				}
				previousSnapIndex = currentSnapIndex;
			}
        }
    }

	/// <summary>
	/// Get the combined velocity of the scroll rects
	/// </summary>
	/// <returns></returns>
	float ScrollRectVelocity()
	{
		float velocity = 0f;
		foreach (ScrollRect scr in scrollRects)
		{
			velocity += scr.velocity.magnitude;
		}

		return velocity;
	}

	/// <summary>
	/// Get the combined velocity of the scroll rects, factor in the screen edges
	/// </summary>
	/// <returns></returns>
	Vector2 ScrollRectVelocityVector()
	{
		Vector2 velocity = Vector2.zero;
		
		// iterate accross all the scroll rects
		foreach (ScrollRect scr in scrollRects)
		{
			Vector2 scrVelocity = scr.velocity;

			// kill velocity this direction if it's a boundry
			if (scr.content.anchorMax.x > rectTransform.anchorMax.x)
			{
				// Each test keeps only one sign of a velocity component, depending on how the
				// content's anchors compare with this rect's anchors. Here only x velocity at or
				// above zero survives.
				scrVelocity = new Vector2(Mathf.Max(scrVelocity.x, 0), scrVelocity.y);
			}
			if (scr.content.anchorMin.x < rectTransform.anchorMin.x)
			{
				scrVelocity = new Vector2(Mathf.Min(scrVelocity.x, 0), scrVelocity.y);
			}
			if (scr.content.anchorMax.y > rectTransform.anchorMax.y)
			{
				scrVelocity = new Vector2(scrVelocity.x, Mathf.Max(scrVelocity.y, 0));
			}
			if (scr.content.anchorMin.y < rectTransform.anchorMin.y)
			{
				scrVelocity = new Vector2(scrVelocity.x, Mathf.Min(scrVelocity.y, 0));
			}

			// combin all the scroll
			velocity += scrVelocity;
		}

		return velocity;
	}

    /// <summary>
    /// instead of finding a getting the snap value from the snap point, lets get a snap point from our rect transform, and check against our snap values
    /// </summary>
    /// <returns>The snap position.</returns>
    Vector3 GetSnapPosition()
	{			     
        if( isVertical )
		{
            // Interpolates the anchor y by snapAnchor. Example: anchors 0.2 and 0.8 with
            // snapAnchor 0.5 give 0.5. The x and z come from the world position.
            return new Vector3( transform.position.x, Mathf.Lerp(rectTransform.anchorMin.y, rectTransform.anchorMax.y, snapAnchor), transform.position.z );
		}
		else
		{
			return new Vector3( Mathf.Lerp(rectTransform.anchorMin.x, rectTransform.anchorMax.x, snapAnchor), transform.position.y, transform.position.z );
		}
    }

    /// <summary>
    /// Gets the current snapped page
    /// </summary>
    /// <returns>The snap index.</returns>
    public int CurrentSnapIndex()
	{
        return currentSnapIndex;
    }

	#region Interface methods

	/// <summary>
	/// Detect we are dragging
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnBeginDrag(PointerEventData data)
	{
        dragging = true;
        // Clearing resting here is the only thing that wakes Update after a settle.
        resting = false;
		// Fixes the page the drag started from, so the jump limit is measured from it.
		previousSnapIndex = currentSnapIndex;
    }

	/// <summary>
	/// Detect we aren't dragging...if we let go
	/// </summary>
	/// <param name="data">Data.</param>
	public void OnEndDrag(PointerEventData data)
	{
		// resting stays false, so snapping starts on the next Update.
		dragging = false;
    }

	#endregion
	
	/// <summary>
	/// Render out some debug stuffs
	/// </summary>
	public void OnDrawGizmos() 
	{
		if (currentSnap)
		{
			// Red marks this object, green marks the snap target, and blue marks the content and
			// this position minus the content.
			Gizmos.color = Color.red;
			Gizmos.DrawCube(transform.position, new Vector3(10f, 10f, 10f));

			Gizmos.color = Color.green;
			Gizmos.DrawCube(currentSnap.position, new Vector3(10f, 10f, 10f));

			// content and positon
			Gizmos.color = Color.blue;
			Gizmos.DrawCube(content.position, new Vector3(10f, 10f, 10f));
			Gizmos.DrawCube(transform.position - content.position, new Vector3(10f, 10f, 10f));
		}
	}
}
