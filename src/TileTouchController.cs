using UnityEngine;

/// <summary>
/// The area of a tile that takes a touch. The first tile of a word takes a touch anywhere on it;
/// after that only the circle about its centre does, so a diagonal swipe does not catch the
/// corners of the tiles beside it.
/// </summary>
public class TileTouchController : MonoBehaviour
{
	[SerializeField]
	private float m_laterSelectionRadius = 0.7f;

	private bool m_isFirstSelection = true;

	public void SetIsFirstSelection(bool isFirstSelection)
	{
		this.m_isFirstSelection = isFirstSelection;
	}

	/// <summary>
	/// point is in world space. The circle's radius is m_laterSelectionRadius times half the
	/// area's narrower side.
	/// </summary>
	public bool Overlaps(Vector2 point)
	{
		RectTransform area = (RectTransform)this.transform;
		Vector2 halfSize = new Vector2(area.rect.width * area.lossyScale.x, area.rect.height * area.lossyScale.y) / 2f;
		Vector2 offset = point - (Vector2)area.position;
		if (this.m_isFirstSelection)
		{
			return Mathf.Abs(offset.x) <= halfSize.x && Mathf.Abs(offset.y) <= halfSize.y;
		}
		return offset.magnitude <= Mathf.Min(halfSize.x, halfSize.y) * this.m_laterSelectionRadius;
	}
}
