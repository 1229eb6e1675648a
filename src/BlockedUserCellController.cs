/*
 * Cell for a blocked user; SetCell puts the localized "Unblock" label on the text inside
 * playButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockedUserCellController : MonoBehaviour
{
	public ToggleUserImage userImage;
	public Text playerName;
	public Sprite bottomCellBG;
	public Button playButton;
	
	private int language;
	
	public void SetCell()
	{
		playButton.GetComponentInChildren<Text>().text = LocalizationManager.Localize("Unblock");
	}

}
