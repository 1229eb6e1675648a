/*
 * Fills a reward tile with its level number and, when unlocked, the feature's icon; locked tiles
 * show the locked sprite and hide the icon.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

public class RewardTileController : MonoBehaviour {
	public Sprite lockedSprite;
	
	public Image icon;
	public Text  level;
	
	public void SetRewardCellData(FeatureInfo feature, int level, bool locked)
	{
		if(locked) {
			GetComponent<Image>().sprite = this.lockedSprite;
			this.icon.gameObject.SetActive(false);
		} else {
			this.icon.sprite     = feature.icon;
		}
		this.level.text      = level.ToString ();
	}
}
