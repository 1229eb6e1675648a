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

	// A player of the server at this level with these coins, ink and chips, signed in through the login view and in the shop.
	static JObject SignIn(GameRun game, int level, long coins, long ink = 200, long chips = 50, Action<JObject> more = null)
	{
		JObject user = game.Server.State.NewUser("shopper", DavinciConnector.Encryption.Encode("secret12"));
		if (more != null) more(user);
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
		// The header's Store button.
		ShopViewController.Open();
		game.Run(0.5f);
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

	[Fact]
	public void InkRefillIsPaidInCoinsAndTheCountersFollow()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 1, 100, 50);
			game.RunUntil(() => GameObject.Find("Ink").GetComponent<Text>().text == "50");
			BuyInkController.Open();
			game.Run(0.5f);
			BuyButtonController refill = GameRun.Top<BuyInkController>().GetComponentsInChildren<ShopCellController>()[0].buyButton;
			Assert.Equal("75", refill.priceText.text);

			refill.BuyProduct();
			game.RunUntil(() => (long)user["_wallet"]["6"] == 200);
			Assert.Equal(25L, (long)user["_wallet"]["1"]);
			game.RunUntil(() => GameObject.Find("Ink").GetComponent<Text>().text == "200" && GameObject.Find("Coins").GetComponent<Text>().text == "25");
			Assert.True(GameRun.Top<BuyInkController>().GetComponentsInChildren<ShopCellController>()[0].buyButton.purchasedText.gameObject.activeSelf);
		}
	}

	[Fact]
	public void ChipPackIsPaidInCoinsAndClosesThePopup()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 1, 100, 200, 30);
			game.RunUntil(() => GameObject.Find("Chips").GetComponent<Text>().text == "30");
			BuyChipsController.Open();
			game.Run(0.5f);
			BuyButtonController[] packs = GameRun.Top<BuyChipsController>().GetComponentsInChildren<BuyButtonController>();
			Assert.Equal(new[] { "50", "100", "150", "200", "250" }, packs.Select(p => p.priceText.text));

			packs[0].BuyProduct();
			game.RunUntil(() => GameRun.Top<ShopViewController>() != null);
			Assert.Equal(90L, (long)user["_wallet"]["8"]);
			Assert.Equal(50L, (long)user["_wallet"]["1"]);
			game.RunUntil(() => GameObject.Find("Chips").GetComponent<Text>().text == "90");
		}
	}

	// Short of ink, the booster opens the refill for the missing ink; once refilled the booster is bought.
	[Fact]
	public void BoosterShortOfInkRefillsTheMissingInkThenBuysTheBooster()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 7, 100, 30);
			TournamentWelcomeController.Open();
			game.Run(0.5f);
			BoosterButton booster = GameRun.Top<TournamentWelcomeController>().bonusBoosterButton;
			booster.BoosterButtonPressed();
			game.Run(0.5f);
			ShopCellController refill = GameRun.Top<BuyInkController>().GetComponentInChildren<ShopCellController>();
			Assert.Equal(string.Format(LocalizationManager.Localize("YOU_NEED_MORE_INK_POPUP_TEXT"), 10), refill.titleText.text);
			Assert.Equal("5", refill.buyButton.priceText.text);
			Assert.False(booster.IsActivated());

			refill.buyButton.BuyProduct();
			game.RunUntil(() => GameRun.Top<TournamentWelcomeController>() != null && booster.IsActivated());
			game.RunUntil(() => Owns(user, CommerceMethods.BonusBoostProductName));
			Assert.Equal(0L, (long)user["_wallet"]["6"]);
			Assert.Equal(95L, (long)user["_wallet"]["1"]);
		}
	}

	// Restoring asks the store for the owned purchases: premium only when the store owns it.
	[Fact]
	public void RestoreMakesThePlayerPremiumOnlyWhenTheStoreOwnsPremium()
	{
		using (var game = new GameRun())
		{
			SignIn(game, 1, 100);
			ShopCellController cell = ShopCell(GameFeature.RuzzleRemoveAds);
			Assert.Equal("$0.99", cell.buyButton.priceText.text);
			cell.OnRestoreClicked();
			game.Run(0.5f);
			Assert.False(UserMethods.IsPremium());

			OnePF.Purchase owned = null;
			Action<OnePF.Purchase> keep = p => owned = p;
			OnePF.OpenIABEventManager.purchaseSucceededEvent += keep;
			OnePF.OpenIAB.TestPurchasesSucceed = true;
			try
			{
				bool? paid = null;
				RuzzleIABManager.instance.PurchaseProduct("Premium", ok => paid = ok);
				game.RunUntil(() => paid != null);
				Assert.False(paid.Value);
				cell.OnRestoreClicked();
				Assert.True(UserMethods.IsPremium());
			}
			finally
			{
				OnePF.OpenIAB.TestPurchasesSucceed = false;
				OnePF.OpenIABEventManager.purchaseSucceededEvent -= keep;
				if (owned != null) OnePF.OpenIAB.consumeProduct(owned);
			}
		}
	}

	// The shop's wallpapers cell opens the wallpapers; a saved one lands in the device's pictures.
	[Fact]
	public void WallpapersOpenFromTheShopAndSaveToTheDevicePictures()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 12, 150);
			BuyButtonController wallpapers = ShopCell(GameFeature.Wallpapers).buyButton;
			wallpapers.BuyProduct();
			wallpapers.GetButton().onClick.Invoke();
			game.RunUntil(() => GameRun.Top<WallpaperViewController>() != null && Owns(user, "Wallpapers"));

			WallpaperCellController[] cells = GameRun.Top<WallpaperViewController>().GetComponentsInChildren<WallpaperCellController>();
			Assert.Equal(3, cells.Length);
			cells[1].SaveWallpaper();
			cells[2].SaveWallpaper();
			string pictures = System.IO.Path.Combine(Application.persistentDataPath, "android", "external", "public", "Pictures");
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, System.IO.File.ReadAllBytes(System.IO.Path.Combine(pictures, "wallpaper2.png")).Take(4));
		}
	}

	// A widget bought in the shop fills the first free slot; the settings list the owned widgets and toggle their slots.
	[Fact]
	public void BoughtWidgetsFillTheSlotsAndTheSettingsToggleThem()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 13, 300);
			ShopCell(GameFeature.WidgetWordCount).buyButton.BuyProduct();
			game.RunUntil(() => FilePersistantManager.GetWidgetSlot1() == "WidgetWordCount");
			ShopCell(GameFeature.WidgetGhostScore).buyButton.BuyProduct();
			game.RunUntil(() => FilePersistantManager.GetWidgetSlot2() == "WidgetGhostScore");
			ShopCell(GameFeature.WidgetSpeedometer1).buyButton.BuyProduct();
			game.RunUntil(() => Owns(user, "WidgetSpeedometer1"));
			game.Run(0.5f);
			Assert.Equal("WidgetWordCount", FilePersistantManager.GetWidgetSlot1());
			Assert.Equal("WidgetGhostScore", FilePersistantManager.GetWidgetSlot2());

			SettingsMobileController.Open();
			game.Run(1f);
			WidgetToggle[] toggles = GameRun.Top<SettingsMobileController>().GetComponentsInChildren<WidgetToggle>();
			Assert.Equal(new[] { GameFeature.WidgetWordCount, GameFeature.WidgetSpeedometer1, GameFeature.WidgetGhostScore }, toggles.Select(t => t.feature));
			Assert.Equal(new[] { true, false, true }, toggles.Select(t => t.GetComponent<Toggle>().isOn));

			toggles[0].GetComponent<Toggle>().isOn = false;
			Assert.Equal("", FilePersistantManager.GetWidgetSlot1());
			toggles[1].GetComponent<Toggle>().isOn = true;
			Assert.Equal("WidgetSpeedometer1", FilePersistantManager.GetWidgetSlot1());
			Assert.Equal("WidgetGhostScore", FilePersistantManager.GetWidgetSlot2());
		}
	}

	// Below 100 chips the refill line counts the minutes left of the hour since the last fill; at 100 or more the chips are full.
	[Fact]
	public void ChipRefillLineCountsDownTheHourUntilTheChipsAreFull()
	{
		using (var game = new GameRun())
		{
			JObject player = SignIn(game, 1, 200, 200, 30, p => p["_chipsRefill"] = GameServer.State.Now - 25 * 60000 - 30000);
			Text refill = GameObject.Find("Canvas").transform.Find("TeamViewController").GetComponentInChildren<TimeUntilChipsRefill>(true).GetComponent<Text>();
			Assert.Equal("10 chips in 35 minutes", refill.text);

			BuyChipsController.Open();
			game.Run(0.5f);
			GameRun.Top<BuyChipsController>().GetComponentsInChildren<BuyButtonController>()[1].BuyProduct();
			game.RunUntil(() => refill.text == LocalizationManager.Localize("TEAM_CLAIM_CHIPS_FULL"));
			Assert.Equal(150L, (long)player["_wallet"]["8"]);
		}
	}

	// Paid by the store (as only a test may make it), a coin pack is credited at once but verified by the game server,
	// which has no store to check the receipt against: the purchase fails there and the popup stays open.
	[Fact]
	public void StorePaidCoinPackWhoseReceiptTheServerRefusesLeavesThePopupOpen()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 1, 100);
			BuyCoinsController.Open();
			game.Run(0.5f);
			OnePF.Purchase owned = null;
			Action<OnePF.Purchase> keep = p => owned = p;
			bool refused = false;
			Action<string, string, LogType> watch = (m, t, type) => refused |= m == "Purchase: Server Verification failed!";
			OnePF.OpenIABEventManager.purchaseSucceededEvent += keep;
			UnityEngine.Debug.Logged += watch;
			OnePF.OpenIAB.TestPurchasesSucceed = true;
			try
			{
				GameRun.Top<BuyCoinsController>().GetComponentsInChildren<CoinPackController>()[0].BuyCoinPack();
				Assert.Equal(300L, CommerceMethods.AvailableCoins);
				game.RunUntil(() => refused);
				game.Run(0.5f);
				Assert.NotNull(GameRun.Top<BuyCoinsController>());
				Assert.Equal(100L, (long)user["_wallet"]["1"]);
				Assert.Equal("RuzzleCoinStack1", owned.Sku);
			}
			finally
			{
				OnePF.OpenIAB.TestPurchasesSucceed = false;
				OnePF.OpenIABEventManager.purchaseSucceededEvent -= keep;
				UnityEngine.Debug.Logged -= watch;
				if (owned != null) OnePF.OpenIAB.consumeProduct(owned);
			}
		}
	}
}
