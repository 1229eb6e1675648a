using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One tile of the small replay board: its letter and whether it is part of the move shown.
/// </summary>
public class TileMiniController : MonoBehaviour
{
	public int id;
	public string letter;
	public Text label_Letter;
	public Image tileImage;

	private Sprite m_normalSprite;
	private Sprite m_selectedSprite;

	public void SetStartValueForTile()
	{
		this.letter = string.Empty;
		this.label_Letter.text = string.Empty;
	}

	public void SetLabel()
	{
		this.label_Letter.text = this.letter;
	}

	public void SetSprites(Sprite normal, Sprite selected)
	{
		this.m_normalSprite = normal;
		this.m_selectedSprite = selected;
		this.tileImage.sprite = normal;
	}

	public void SetSelected(bool selected)
	{
		this.tileImage.sprite = selected ? this.m_selectedSprite : this.m_normalSprite;
	}
}
