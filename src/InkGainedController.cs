/*
 * Shows the ink gained after a game over a background picked from the owned tile upgrade. In
 * practice mode the object deactivates itself.
 */
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

public class InkGainedController : MonoBehaviour 
{
	public Text inkCount;
	public Image backgroundImage;
	public Sprite plainInkSprite;
	public Sprite copperInkSprite;
	public Sprite silverInkSprite;
	public Sprite goldInkSprite;
	public Sprite platinumInkSprite;

	void OnEnable () 
	{
		// Deactivating inside OnEnable doesn't end this method, so the label and sprite below are
		// still set.
		if (AbstractGameController.currentGameMode == AbstractGameController.GameMode.PracticeMode)
			gameObject.SetActive(false);
		
		inkCount.text = "0";
		backgroundImage.sprite = GetTileUpgradeSprite();
	}

	private Sprite GetTileUpgradeSprite()
	{
		// Upgrades 1–4 map to copper, silver, gold and platinum; any other result falls through to
		// the plain sprite.
		switch(CommerceMethods.GetOwnedTileUpgradeFeature())
		{
		case GameFeature.TileUpgrade1:
			return copperInkSprite;
		case GameFeature.TileUpgrade2:
			return silverInkSprite;
		case GameFeature.TileUpgrade3:
			return goldInkSprite;
		case GameFeature.TileUpgrade4:
			return platinumInkSprite;
		}

		return plainInkSprite;
	}

	public void SetInkGained(int gainedInk)
	{
		inkCount.text = gainedInk.ToString();
	}
}
