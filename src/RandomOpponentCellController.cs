/*
 * Shows the random-opponent row either as an offer to search or in a disabled waiting state. The
 * choice is keyed on the shared static flag MainTableViewContoller.waitingForRandomOpponent, so a
 * row that is enabled again restores the right look. A click highlights the row, disables it and
 * sets the flag. After the given delay the row swaps to the grey waiting look.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RandomOpponentCellController : MonoBehaviour
{
	public Text title;
	public Text description;
	public Sprite highlightImage;
	public Sprite image;

	public Color titleColor;
	public Color descriptionColor;

	void OnEnable()
	{
		if(MainTableViewContoller.waitingForRandomOpponent)
		{
			SetRandomButtonState(true);
			WaitingForOpponent();
		}
		else
		{
			NotWaitingForOpponent();
		}	
	}

	public void CellClicked(float seconds)
	{
		title.color = Color.white;
		description.color = Color.white;
		GetComponent<Image>().sprite = highlightImage;
		SetRandomButtonState(true);
		StartCoroutine(RandomOpponentCellAppearance(seconds));
		MainTableViewContoller.waitingForRandomOpponent = true;
	}

	IEnumerator RandomOpponentCellAppearance(float seconds)
	{
		yield return new WaitForSeconds(seconds);

		WaitingForOpponent();

		StopCoroutine(RandomOpponentCellAppearance(0));
	}

	void WaitingForOpponent()
	{
		GetComponent<Button>().interactable = false;
		title.color = Color.gray;
		description.color = Color.gray;
		GetComponent<Image>().sprite = image;
	}

	void NotWaitingForOpponent()
	{
		SetRandomButtonState(false);
		title.color = titleColor;
		description.color = descriptionColor;
		GetComponent<Image>().sprite = image;
	}

	/// <summary>
	/// A true argument disables the button and shows the waiting title, and false enables it again
	/// with the search title.
	/// </summary>
	void SetRandomButtonState(bool disable)
	{
		if(disable)
		{
			GetComponent<Button>().interactable = false;
			title.text = LocalizationManager.Localize("Waiting for random opponent");
		}
		else
		{
			GetComponent<Button>().interactable = true;
			title.text = LocalizationManager.Localize("Find a random opponent online");
		}
	}
}
