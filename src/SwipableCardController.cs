/*
 * Lets a UI card be dragged freely with a tilt and flung off screen. A drag that ends at least
 * discardOffsetX to either side sends the card past the screen edge, then reports it through
 * onDiscarded and deactivates it; a shorter drag tweens it back. The discarded flag blocks further
 * drags while the card flies out, and OnEnable clears it when the card is shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SwipableCardController : MonoBehaviour, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEndDragHandler
{
    public OnDiscarded onDiscarded;

	[SerializeField] private float discardOffsetX = 120f;
	[SerializeField] private float discardRotateSpeed = 0.6f;
	[SerializeField] private float discardMaxRotation = 30;
	
	private bool discarded = false;

	private Vector3 dragStartPosition;
	private Vector3 dragStartRotation;

	private float dragDistMultiplier = 0;
	private float dragRotationMultiplier = 0;

    #region MONO BEHAVIOUR	

    private void OnEnable()
    {
		discarded = false;
	}
	
    public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
		dragStartPosition = transform.localPosition;
		dragStartRotation = transform.localEulerAngles;
		
		Vector3 touchPos = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y));
		// The tilt grows with how far from the pivot, vertically, the card was grabbed, and its
		// sign depends on which side of the pivot was touched.
		dragDistMultiplier = Mathf.Abs(touchPos.y - transform.position.y);
		dragRotationMultiplier = touchPos.x - transform.position.x > 0 ? 1 : -1;
	}

	public void OnDrag(UnityEngine.EventSystems.PointerEventData data)
    {
		if (discarded == false)
		{
			float cardHeight = (transform as RectTransform).rect.height;

			var degree = transform.localEulerAngles;
			// Euler angles wrap at 360, so the shorter way round is used: a start of 358 and a
			// current 5 give 7 degrees, not 353.
			float dragRotationDelta = Mathf.Min( Mathf.Abs(degree.z-dragStartRotation.z), 360f - Mathf.Abs(transform.localEulerAngles.z-dragStartRotation.z));

			transform.localPosition += new Vector3(data.delta.x, data.delta.y);

			if (dragRotationDelta < discardMaxRotation)
			{
				// Example: card height 400, grabbed 100 from the pivot, delta.y 10 and speed 0.6
				// give 0.6*10*0.25 = 1.5 degrees for that event. Tilting stops once the card is
				// discardMaxRotation degrees from its start angle.
				float rot = dragRotationMultiplier * discardRotateSpeed * data.delta.y * (dragDistMultiplier / cardHeight);
				transform.Rotate(0f, 0f, rot);
			}
		}
	}

	public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
		if (discarded)
		{
			return;
		}
		float cardWidth = (transform as RectTransform).rect.width;
		// Only horizontal travel decides the discard; vertical travel is ignored.
		float dragDist = transform.localPosition.x - dragStartPosition.x;

		if (Mathf.Abs(dragDist) < discardOffsetX)
        {
			transform.DOLocalMove(dragStartPosition, 0.5f);
			transform.DOLocalRotate(dragStartRotation, 0.5f);
		}
        else
        {
			float gotoX = dragDist > 0 ? Screen.width + (cardWidth * 2) : -cardWidth * 2;
			transform.DOLocalMoveX(gotoX, 0.5f).OnComplete(delegate 
			{
				if (onDiscarded != null)
				{
					onDiscarded(gameObject);
				}
				gameObject.SetActive(false);
			});
			// Set at once rather than in the callback, so drags during the 0.5 s fly-out are
			// ignored.
			discarded = true;
		}
	}
    #endregion

    public delegate void OnDiscarded(GameObject gameObject);
}
