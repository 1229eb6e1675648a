using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tile of the playing board: its letter and points, its look (plain, selected, bonus badge),
/// the line drawn to the tile picked before it, and the touch area the board's input asks.
/// </summary>
public class TileController : MonoBehaviour
{
	public static float shakeEffectDuration = 0.6f;

	public int id;
	public int row;
	public int column;
	public bool selected;

	public Text letterLabel;
	public Text pointsLabel;
	public Image tileImage;
	public Image badgeImage;
	public Image connectionLine;
	public TileTouchController touchController;

	[SerializeField]
	private Sprite m_normalSprite;

	[SerializeField]
	private Sprite m_selectedSprite;

	private Sprite m_badgeSprite;
	private Sprite m_badgeSelectedSprite;

	public void SetStartValueForTile()
	{
		this.selected = false;
		this.transform.localScale = Vector3.one;
		this.badgeImage.enabled = false;
		this.tileImage.sprite = this.m_normalSprite;
		this.ResetLine();
	}

	public void SetLabel(string letter, string points)
	{
		this.letterLabel.text = letter;
		this.pointsLabel.text = points;
	}

	/// <summary>
	/// The sprites of a bonus tile: the tile, the tile when selected, its badge and the badge when
	/// selected.
	/// </summary>
	public void SetSprites(Sprite tile, Sprite tileSelected, Sprite badge, Sprite badgeSelected)
	{
		this.m_normalSprite = tile;
		this.m_selectedSprite = tileSelected;
		this.m_badgeSprite = badge;
		this.m_badgeSelectedSprite = badgeSelected;
		this.badgeImage.enabled = true;
		this.SetSelected(this.selected);
	}

	/// <summary>
	/// An unselected tile also hides its line.
	/// </summary>
	public void SetSelected(bool selected)
	{
		this.selected = selected;
		this.tileImage.sprite = selected ? this.m_selectedSprite : this.m_normalSprite;
		this.badgeImage.sprite = selected ? this.m_badgeSelectedSprite : this.m_badgeSprite;
		if (!selected)
		{
			this.ResetLine();
		}
	}

	/// <summary>
	/// A tile of the tutorial's word shows as selected until the word is found.
	/// </summary>
	public void SetAsTutorialTile(bool isSet)
	{
		this.tileImage.sprite = isSet ? this.m_selectedSprite : this.m_normalSprite;
	}

	public void AnimateSelect()
	{
		DOTween.Sequence()
			.Append(this.transform.DOScale(1.15f, 0.08f))
			.Append(this.transform.DOScale(1f, 0.08f));
	}

	/// <summary>
	/// The tile falls off the bottom of the screen, tiles with higher ids a little later.
	/// </summary>
	public void AnimateDrop()
	{
		this.transform.DOLocalMoveY(this.transform.localPosition.y - 2000f, 1f).SetDelay(this.id * 0.03f).SetEase(Ease.InCubic);
	}

	/// <summary>
	/// Draws the line from this tile's centre to the previous tile's position.
	/// </summary>
	public void ShowSelectLine(Vector3 previousPosition)
	{
		Vector3 from = this.transform.position;
		Vector3 delta = previousPosition - from;
		RectTransform line = this.connectionLine.rectTransform;
		line.position = (from + previousPosition) / 2f;
		line.rotation = Quaternion.Euler(0f, 0f, (float)System.Math.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
		line.sizeDelta = new Vector2(delta.magnitude / line.lossyScale.x, line.sizeDelta.y);
		this.connectionLine.gameObject.SetActive(true);
	}

	public void ResetLine()
	{
		this.connectionLine.gameObject.SetActive(false);
	}
}
