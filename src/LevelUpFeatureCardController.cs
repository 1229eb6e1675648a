/*
 * Fills one level-up card with an icon and a title, taken either from a feature's configured info
 * or from a reward. A null icon leaves the card's current sprite in place.
 */
using UnityEngine;
using UnityEngine.UI;
using Spitfire;
using Fenlera;

public class LevelUpFeatureCardController : MonoBehaviour {

    private GameFeature feature;
   
	public Image icon;
	public Text title;

	void Start () {

	}

	void Update () {

	}

	public void SetupWithFeature(GameFeature gameFeature)
	{
        var info = GameConfigurationMethods.GetFeatureInfoForFeature(gameFeature);
		if (info.icon != null)
		{
			icon.sprite = info.icon;
		}
		// A null title is localized as an empty string.
		title.text = LocalizationManager.Localize(info.title ?? "");
	}

    public void SetupWithReward(GameRewardDefinition gameReward)
    {
        FeatureInfo info;
        // Rewards borrow a feature's icon: a currency whose string form is "1" uses the coin stack
        // icon, and any other currency uses the ink refill icon. The title is the amount, so 50
        // gives "+50".
        if (gameReward.price.currency.ToString().Equals("1")) {
            info = GameConfigurationMethods.GetFeatureInfoForFeature(Spitfire.GameFeature.RuzzleCoinStack2);
        } else {
            info = GameConfigurationMethods.GetFeatureInfoForFeature(Spitfire.GameFeature.RefillInk);
        }
        if (info.icon != null)
        {
            icon.sprite = info.icon;
        }
        title.text = "+" + gameReward.price.amount;
    }
}
