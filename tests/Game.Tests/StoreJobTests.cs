using System;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

[Collection("Engine")]
public class StoreJobTests
{
	readonly ITestOutputHelper m_out;
	public StoreJobTests(ITestOutputHelper output) { m_out = output; }

	// A player of the server at this level with these coins, ink and chips, signed in through the login view.
	static JObject SignIn(GameRun game, int level, long coins, long ink = 200, long chips = 50)
	{
		JObject user = game.Server.State.NewUser("shopper", DavinciConnector.Encryption.Encode("secret12"));
		user["userProgress"]["userExperienceLevel"] = level;
		user["_wallet"] = new JObject { ["1"] = coins, ["6"] = ink, ["8"] = chips };
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(1f);
		GameRun.Top<LoginViewController>().UsernameLogin();
		UsernameLoginView form = UnityEngine.Object.FindObjectOfType<UsernameLoginView>();
		form.ShowKeyboard();
		TouchScreenKeyboard.Submit("shopper");
		game.Run(0.1f);
		form.passwordInputField.text = "secret12";
		form.LoginAction();
		game.RunUntil(() => GameRun.Top<MainViewController>() != null && CommerceMethods.CommerceDetailsReceived() && RuzzleIABManager.instance.IsInited());
		return user;
	}

	static ShopCellController ShopCell(GameFeature feature)
	{
		string title = LocalizationManager.Localize(GameConfigurationMethods.GetFeatureInfoForFeature(feature).title);
		return NavigationManager.Instance.CurrentView.GetComponentsInChildren<ShopCellController>().First(c => c.titleText.text == title);
	}

	static bool Owns(JObject user, string name)
	{
		return user["inventory"].Any(i => (string)i["name"] == name);
	}

	[Fact]
	public void ShopSellsAFeatureForCoinsThenOpensTheCoinShopWhenShort()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 5, 150);
			ShopViewController.Open();
			game.Run(0.5f);
			BuyButtonController stats = ShopCell(GameFeature.StatsPack1).buyButton;
			Assert.Equal("100", stats.priceText.text);
			Assert.True(stats.GetButton().interactable);
			Assert.False(ShopCell(GameFeature.Wallpapers).buyButton.GetButton().interactable);

			stats.BuyProduct();
			game.RunUntil(() => Owns(user, "StatsPack1"));
			game.Run(0.5f);
			Assert.Equal(50L, (long)user["_wallet"]["1"]);
			Assert.Equal(50L, CommerceMethods.AvailableCoins);
			stats = ShopCell(GameFeature.StatsPack1).buyButton;
			Assert.True(stats.purchasedText.gameObject.activeSelf);
			Assert.False(stats.GetButton().interactable);

			ShopCell(GameFeature.AllWords).buyButton.BuyProduct();
			game.Run(0.5f);
			Assert.NotNull(GameRun.Top<BuyCoinsController>());
			Assert.False(Owns(user, "AllWords"));
		}
	}

	[Fact]
	public void CoinPacksAreListedWithStorePricesAndAnUnpaidPurchaseLeavesThePopupOpen()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 1, 100);
			BuyCoinsController.Open();
			game.Run(0.5f);
			CoinPackController[] packs = GameRun.Top<BuyCoinsController>().GetComponentsInChildren<CoinPackController>();
			Assert.Equal(new[] { "200", "800", "1800", "3200", "5000" }, packs.Select(p => p.amount.text));
			Assert.All(packs, p => Assert.Equal("$0.99", p.buttonText.text));

			packs[1].BuyCoinPack();
			game.Run(1f);
			Assert.NotNull(GameRun.Top<BuyCoinsController>());
			Assert.Equal(100L, CommerceMethods.AvailableCoins);
			Assert.Equal(100L, (long)user["_wallet"]["1"]);
		}
	}
}
