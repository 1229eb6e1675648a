/*
 * Each time the new-game button is enabled, it is reset to its configured colours, sprite and
 * enabled state. A click turns its text white over a blue tint as a pressed highlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewGameCellController : MonoBehaviour
{
	public Text title;
	public Text description;
	public Sprite image;

	public Color titleColor;
	public Color descriptionColor;

	void OnEnable()
	{
		title.color = titleColor;
		description.color = descriptionColor;
		GetComponent<Image>().sprite = image;
		GetComponent<Button>().interactable = true;
		GetComponent<Image>().color = Color.white;
	}
	public void OnClick()
	{
		title.color = Color.white;
		description.color = Color.white;
		GetComponent<Image>().color = new Color(29f/255, 130f/255, 190f/255);
	}
}
