/*
 * Builds a row of page-dot images under this transform and highlights one of them; Init must run
 * first, because SetActivePage does nothing while no indicators exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageIndicatorController : MonoBehaviour
{
	#region Public var
	public Sprite indicatorSpriteActive;
	public Sprite indicatorSprite;
	public int indicatorSize;
	public int padding;
	public bool useAlpha;
	#endregion
	
	#region Private var
	private int pageCount;
	private GameObject[] indicators;
	private int activePage;
	#endregion

	#region Methods
	public void Init(int pageCount)
	{
		indicators = new GameObject[pageCount];

		this.pageCount = pageCount;


		for (int i=0; i < pageCount; i++) 
		{
			GameObject iconObject = new GameObject();
			RectTransform rect = iconObject.AddComponent<RectTransform>();
			UnityEngine.UI.Image icon = iconObject.AddComponent<UnityEngine.UI.Image>();

			icon.sprite = indicatorSprite;

			rect.SetParent(this.transform, false);
			rect.position = Vector3.zero;
			rect.localPosition = new Vector3(GetOffset(i), 0, 0);
			rect.sizeDelta = new Vector2(indicatorSize, indicatorSize);

			indicators[i] = iconObject;
		}
	}

	private float GetOffset(int index)
	{
		// Example with 3 pages, size 20 and padding 10: startX is -45, giving X positions -35, -5
		// and 25; indicatorSize / 2 is integer division, so a size of 15 adds 7.
		float startX = -(pageCount * (indicatorSize + padding) / 2f);
		float circleOffset = index * indicatorSize;

		return startX + circleOffset + (indicatorSize / 2) + padding * index;
	}

	public void SetActivePage(int activePage)
	{
		// The page is stored even when no indicators exist yet or the index is out of range; an
		// out-of-range index leaves every dot inactive.
		this.activePage = activePage;

		if (indicators == null || pageCount == 0) 
		{
			return;
		}

		for (int i=0; i < pageCount; i++) 
		{
			if(indicators[i] == null || indicators[i].GetComponent<UnityEngine.UI.Image>() == null)
			{
				continue;
			}

			UnityEngine.UI.Image icon = indicators[i].GetComponent<UnityEngine.UI.Image>();

			if (i == activePage)
			{
				// With useAlpha the sprite is left unchanged and only opacity changes: 1 for the
				// active dot, 0.2 for the others.
				if(useAlpha)
				{
					Color c = icon.color;
					c.a = 1f;
					icon.color = c;
				}
				else
				{
					icon.sprite = indicatorSpriteActive;
				}
			}
			else
			{
				if(useAlpha)
				{
					Color c = icon.color;
					c.a = 0.2f;
					icon.color = c;
				}
				else
				{
					icon.sprite = indicatorSprite;
				}
			}
		}
	}

	public int GetActivePage()
	{
		return activePage;
	}
	#endregion
} // class PageIndicatorController
