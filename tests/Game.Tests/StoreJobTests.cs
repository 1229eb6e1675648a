/*
 * Drives the shop's purchase paths end to end, from coin-priced features, coin packs, ink refills
 * and chip packs to ink boosters, widgets, upgrades, wallpapers and store-paid items. Each test
 * opens a GameRun, signs in a server user with a chosen level and wallet, then calls the popups'
 * controller methods as their buttons would, advancing the clock with Run or RunUntil until the
 * change shows. Assertions compare the server's JSON user, meaning its wallet keys and inventory
 * array, with the client's cached counters and UI texts. Tests that let the store pay hook the
 * purchase event and undo both the hook and the flag in finally.
 */
using System;
using System.Linq;
using Fenlera;
using Newtonsoft.Json.Linq;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// Tests in one xUnit collection run one at a time, which matters because these share static
/// singletons such as the navigation and store managers.
/// </summary>
[Collection("Engine")]
public class StoreJobTests
{
	readonly ITestOutputHelper m_out;
	public StoreJobTests(ITestOutputHelper output) { m_out = output; }

	// A player of the server at this level with these coins, ink and chips, signed in through the login view and in the shop.
	static JObject SignIn(GameRun game, int level, long coins, long ink = 200, long chips = 50, Action<JObject> more = null)
	{
		// The user exists on the server before login; the password is stored through the
		// connector's encoding and typed in plain text further down.
		JObject user = game.Server.State.NewUser("shopper", DavinciConnector.Encryption.Encode("secret12"));
		// The hook runs before level and wallet are written, so anything it sets under those keys
		// is overwritten. Other keys, such as inventory items or the chip refill time, survive.
		if (more != null) more(user);
		user["userProgress"]["userExperienceLevel"] = level;
		// The wallet is replaced whole: "1" holds coins, "6" ink and "8" chips. Every test reads
		// these keys back to see what the server charged.
		user["_wallet"] = new JObject { ["1"] = coins, ["6"] = ink, ["8"] = chips };
		game.RunUntil(() => GameRun.Top<LoginViewController>() != null);
		game.Run(1f);
		GameRun.Top<LoginViewController>().UsernameLogin();
		UsernameLoginView form = UnityEngine.Object.FindObjectOfType<UsernameLoginView>();
		// The username goes through the simulated keyboard submit, and the 0.1 s run delivers it
		// before the password field is set directly.
		form.ShowKeyboard();
		TouchScreenKeyboard.Submit("shopper");
		game.Run(0.1f);
		form.passwordInputField.text = "secret12";
		form.LoginAction();
		// The shop is opened only once the main view is up, commerce details have arrived and the
		// store manager is initialised.
		game.RunUntil(() => GameRun.Top<MainViewController>() != null && CommerceMethods.CommerceDetailsReceived() && RuzzleIABManager.instance.IsInited());
		// The header's Store button.
		ShopViewController.Open();
		game.Run(0.5f);
		// The returned object is the server's own, so later purchases show up through it without
		// another lookup.
		return user;
	}

	static ShopCellController ShopCell(GameFeature feature)
	{
		// The cell is matched by its localized title; First throws if the shop shows no such cell.
		string title = LocalizationManager.Localize(GameConfigurationMethods.GetFeatureInfoForFeature(feature).title);
		return NavigationManager.Instance.CurrentView.GetComponentsInChildren<ShopCellController>().First(c => c.titleText.text == title);
	}

	static bool Owns(JObject user, string name)
	{
		// Entries are matched by name only; their count is ignored.
		return user["inventory"].Any(i => (string)i["name"] == name);
	}

	/// <summary>
	/// Passed as the sign-in hook, so the first bottle upgrade is owned before login. This makes
	/// the widget priced at 300 ink buyable with a bigger bottle.
	/// </summary>
	static void OwnsFirstBottle(JObject user)
	{
		((JArray)user["inventory"]).Add(new JObject { ["name"] = "InkBottleUpgrade1", ["count"] = 1 });
	}

	static string L(string key)
	{
		return LocalizationManager.Localize(key);
	}

	[Fact]
	public void ShopSellsAFeatureForCoinsThenOpensTheCoinShopWhenShort()
	{
		using (var game = new GameRun())
		{
			// Level 5 with 150 coins: the stats pack costs 100, leaving 50, which is too little
			// for the all-words feature bought afterwards.
			JObject user = SignIn(game, 5, 150);
			BuyButtonController stats = ShopCell(GameFeature.StatsPack1).buyButton;
			Assert.Equal("100", stats.priceText.text);
			Assert.True(stats.GetButton().interactable);
			Assert.False(ShopCell(GameFeature.WidgetWordCount).buyButton.GetButton().interactable);

			stats.BuyProduct();
			// The server's inventory changes first; the extra half second lets the client's wallet
			// and the cell catch up.
			game.RunUntil(() => Owns(user, "StatsPack1"));
			game.Run(0.5f);
			Assert.Equal(50L, (long)user["_wallet"]["1"]);
			Assert.Equal(50L, CommerceMethods.AvailableCoins);
			Assert.True(GameConfigurationMethods.IsFeatureUnlocked(GameFeature.StatsPack1));
			Assert.False(GameConfigurationMethods.IsFeatureUnlocked(GameFeature.AllWords));
			stats = ShopCell(GameFeature.StatsPack1).buyButton;
			Assert.True(stats.purchasedText.gameObject.activeSelf);
			Assert.False(stats.GetButton().interactable);

			// With 50 coins left, the purchase opens the coin shop instead and nothing enters the
			// inventory.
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
			// Five packs, each shown at the test store's price.
			Assert.Equal(new[] { "200", "800", "1800", "3200", "5000" }, packs.Select(p => p.amount.text));
			Assert.All(packs, p => Assert.Equal("$0.99", p.buttonText.text));

			// Without test purchases enabled the store answers unpaid, so coins stay at 100 on
			// both client and server and the popup remains.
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
			// 50 ink and 100 coins: the refill tops up to 200 for 75 coins, leaving 25 coins. That
			// is half a coin per missing ink, since 150 ink costs 75.
			JObject user = SignIn(game, 1, 100, 50);
			// Waits for the header counter so the refill opens after the client knows the ink.
			game.RunUntil(() => GameObject.Find("Ink").GetComponent<Text>().text == "50");
			BuyInkController.Open();
			game.Run(0.5f);
			BuyButtonController refill = GameRun.Top<BuyInkController>().GetComponentsInChildren<ShopCellController>()[0].buyButton;
			Assert.Equal("75", refill.priceText.text);

			refill.BuyProduct();
			game.RunUntil(() => (long)user["_wallet"]["6"] == 200);
			Assert.Equal(25L, (long)user["_wallet"]["1"]);
			game.RunUntil(() => GameObject.Find("Ink").GetComponent<Text>().text == "200" && GameObject.Find("Coins").GetComponent<Text>().text == "25");
			// With the bottle full, the refill cell shows its purchased text.
			Assert.True(GameRun.Top<BuyInkController>().GetComponentsInChildren<ShopCellController>()[0].buyButton.purchasedText.gameObject.activeSelf);
		}
	}

	// A chip pack can be bought again and again; short of coins, it opens the coin shop.
	[Fact]
	public void ChipPacksArePaidInCoinsEachTimeAndCloseThePopup()
	{
		using (var game = new GameRun())
		{
			// Each first pack costs 50 coins for 60 chips. After one purchase the wallet holds 90
			// chips and 50 coins; after two, 150 chips and 0 coins.
			JObject user = SignIn(game, 1, 100, 200, 30);
			game.RunUntil(() => GameObject.Find("Chips").GetComponent<Text>().text == "30");
			for (int bought = 1; bought <= 2; bought++)
			{
				BuyChipsController.Open();
				game.Run(0.5f);
				BuyButtonController[] packs = GameRun.Top<BuyChipsController>().GetComponentsInChildren<BuyButtonController>();
				Assert.Equal(new[] { "50", "100", "150", "200", "250" }, packs.Select(p => p.priceText.text));
				Assert.True(packs[0].GetButton().interactable);

				packs[0].BuyProduct();
				// A paid chip pack closes its popup back to the shop view.
				game.RunUntil(() => GameRun.Top<ShopViewController>() != null);
				Assert.Equal(30L + 60 * bought, (long)user["_wallet"]["8"]);
				Assert.Equal(100L - 50 * bought, (long)user["_wallet"]["1"]);
				game.RunUntil(() => GameObject.Find("Chips").GetComponent<Text>().text == (30 + 60 * bought).ToString());
			}

			// With 0 coins the third attempt opens the coin shop, and chips stay at 150.
			BuyChipsController.Open();
			game.Run(0.5f);
			GameRun.Top<BuyChipsController>().GetComponentsInChildren<BuyButtonController>()[0].BuyProduct();
			game.Run(0.5f);
			Assert.NotNull(GameRun.Top<BuyCoinsController>());
			Assert.Equal(150L, (long)user["_wallet"]["8"]);
		}
	}

	// A booster is bought with ink at once; short of ink, it opens the refill for the missing ink and is bought once refilled.
	[Fact]
	public void BoosterIsBoughtWithInkOrRefillsTheMissingInkFirst()
	{
		using (var game = new GameRun())
		{
			// Level 7, 100 coins, 70 ink. The time booster takes 40 ink, leaving 30.
			JObject user = SignIn(game, 7, 100, 70);
			TournamentWelcomeController.Open();
			game.Run(0.5f);
			BoosterButton time = GameRun.Top<TournamentWelcomeController>().timeBoosterButton;
			// The button activates on press, before the server answers.
			Assert.False(time.IsActivated());
			time.BoosterButtonPressed();
			Assert.True(time.IsActivated());
			game.RunUntil(() => Owns(user, CommerceMethods.TimeBoostProductName));
			Assert.Equal(30L, (long)user["_wallet"]["6"]);
			// The server's answer reaches the client's wallet a little after the server has it.
			game.RunUntil(() => CommerceMethods.GetCachedCommerceWalletInk().amount == 30);

			// The second booster also needs 40, so 10 ink is missing. The refill is priced at 5
			// coins and the booster stays off until paid.
			BoosterButton booster = GameRun.Top<TournamentWelcomeController>().bonusBoosterButton;
			booster.BoosterButtonPressed();
			game.Run(0.5f);
			ShopCellController refill = GameRun.Top<BuyInkController>().GetComponentInChildren<ShopCellController>();
			Assert.Equal(string.Format(LocalizationManager.Localize("YOU_NEED_MORE_INK_POPUP_TEXT"), 10), refill.titleText.text);
			Assert.Equal("5", refill.buyButton.priceText.text);
			Assert.False(booster.IsActivated());

			refill.buyButton.BuyProduct();
			// After the 5-coin refill the popup returns to the welcome view with the booster on.
			// Ink ends at 30 + 10 − 40 = 0 and coins at 95.
			game.RunUntil(() => GameRun.Top<TournamentWelcomeController>() != null && booster.IsActivated());
			game.RunUntil(() => Owns(user, CommerceMethods.BonusBoostProductName));
			Assert.Equal(0L, (long)user["_wallet"]["6"]);
			Assert.Equal(95L, (long)user["_wallet"]["1"]);
		}
	}

	// Removing ads is asked of the store, which answers unpaid: the button is free again and ads stay.
	// Restoring asks the store for the owned purchases: premium only when the store owns it.
	[Fact]
	public void RemoveAdsIsUnpaidAndRestoreMakesThePlayerPremiumOnlyWhenTheStoreOwnsPremium()
	{
		using (var game = new GameRun())
		{
			JObject user = SignIn(game, 1, 100);
			ShopCellController cell = ShopCell(GameFeature.RuzzleRemoveAds);
			Assert.Equal("$0.99", cell.buyButton.priceText.text);
			// The store answers unpaid: the button becomes usable again, ads stay allowed and
			// nothing is owned.
			cell.buyButton.BuyProduct();
			game.Run(0.5f);
			Assert.True(cell.buyButton.GetButton().interactable);
			Assert.True(UserMethods.AllowAds());
			Assert.False(Owns(user, "RuzzleRemoveAds"));

			// Restoring while the store owns nothing leaves the player non-premium.
			cell.OnRestoreClicked();
			game.Run(0.5f);
			Assert.False(UserMethods.IsPremium());

			// From here the store pays. The hooked event keeps the purchase so finally can pass it
			// to consumeProduct and clear the flag.
			OnePF.Purchase owned = null;
			Action<OnePF.Purchase> keep = p => owned = p;
			OnePF.OpenIABEventManager.purchaseSucceededEvent += keep;
			OnePF.OpenIAB.TestPurchasesSucceed = true;
			try
			{
				bool? paid = null;
				// The store pays and raises its event, yet the callback reports false, as asserted
				// next.
				RuzzleIABManager.instance.PurchaseProduct("Premium", ok => paid = ok);
				game.RunUntil(() => paid != null);
				Assert.False(paid.Value);
				// Restoring now finds premium in the store and applies it at once, with no clock
				// run before the check.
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

	// The wallpapers are free: the shop's cell opens them on every visit; a saved one lands in the device's pictures.
	[Fact]
	public void WallpapersAreFreeInTheShopAndSaveToTheDevicePictures()
	{
		using (var game = new GameRun())
		{
			// Level 12 with 150 coins; the unchanged balance afterwards shows both visits cost
			// nothing.
			JObject user = SignIn(game, 12, 150);
			for (int visit = 0; visit < 2; visit++)
			{
				BuyButtonController wallpapers = ShopCell(GameFeature.Wallpapers).buyButton;
				Assert.Equal(L("WALLPAPER_BUTTON_FREE"), wallpapers.purchasedText.text);
				Assert.True(wallpapers.GetButton().interactable);
				// Both the buy method and the button's own click handler are called before waiting
				// on the wallpaper view.
				wallpapers.BuyProduct();
				wallpapers.GetButton().onClick.Invoke();
				game.RunUntil(() => GameRun.Top<WallpaperViewController>() != null);
				game.Run(0.5f);
				// The first visit pops back to the shop so the cell is used again; the second
				// leaves the wallpapers open for saving.
				if (visit == 0)
					NavigationManager.Instance.Pop();
				game.Run(0.5f);
			}
			Assert.Equal(150L, (long)user["_wallet"]["1"]);

			WallpaperCellController[] cells = GameRun.Top<WallpaperViewController>().GetComponentsInChildren<WallpaperCellController>();
			Assert.Equal(3, cells.Length);
			cells[1].SaveWallpaper();
			cells[2].SaveWallpaper();
			string pictures = System.IO.Path.Combine(Application.persistentDataPath, "android", "external", "public", "Pictures");
			// The saved file is looked up under the app's persistent data path, in the device's
			// public pictures folder, and its first four bytes are compared.
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, System.IO.File.ReadAllBytes(System.IO.Path.Combine(pictures, "wallpaper2.png")).Take(4));
		}
	}

	// Bought widgets fill the free slots, with coins or ink; the settings list the owned widgets and toggle their slots,
	// a widget switched on with both slots taken replacing the second.
	[Fact]
	public void BoughtWidgetsFillTheSlotsAndTheSettingsToggleThem()
	{
		using (var game = new GameRun())
		{
			// Level 13, 200 coins, 300 ink and the first bottle. The ghost-score widget takes all
			// 300 ink, the other two spend the 200 coins between them, and both wallets end at 0.
			JObject user = SignIn(game, 13, 200, 300, more: OwnsFirstBottle);
			ShopCell(GameFeature.WidgetWordCount).buyButton.BuyProduct();
			game.RunUntil(() => FilePersistantManager.GetWidgetSlot1() == "WidgetWordCount");
			ShopCell(GameFeature.WidgetSpeedometer1).buyButton.BuyProduct();
			game.RunUntil(() => FilePersistantManager.GetWidgetSlot2() == "WidgetSpeedometer1");
			ShopCell(GameFeature.WidgetGhostScore).buyButton.BuyProduct();
			// With both slots taken, the third widget is owned but placed in neither slot.
			game.RunUntil(() => Owns(user, "WidgetGhostScore"));
			game.Run(0.5f);
			Assert.Equal(0L, (long)user["_wallet"]["6"]);
			Assert.Equal(0L, (long)user["_wallet"]["1"]);
			Assert.Equal("WidgetWordCount", FilePersistantManager.GetWidgetSlot1());
			Assert.Equal("WidgetSpeedometer1", FilePersistantManager.GetWidgetSlot2());

			SettingsMobileController.Open();
			game.Run(1f);
			WidgetToggle[] widgets = GameRun.Top<SettingsMobileController>().GetComponentsInChildren<WidgetToggle>();
			Toggle[] toggles = widgets.Select(t => t.GetComponent<Toggle>()).ToArray();
			Assert.Equal(new[] { GameFeature.WidgetWordCount, GameFeature.WidgetSpeedometer1, GameFeature.WidgetGhostScore }, widgets.Select(t => t.feature));
			Assert.Equal(new[] { true, true, false }, toggles.Select(t => t.isOn));

			// Switching slot one's widget off empties that slot. The ghost score then fills the
			// free slot one, and switching word count back on with both slots taken replaces slot
			// two, so the speedometer's toggle goes off.
			toggles[0].isOn = false;
			Assert.Equal("", FilePersistantManager.GetWidgetSlot1());
			toggles[2].isOn = true;
			Assert.Equal("WidgetGhostScore", FilePersistantManager.GetWidgetSlot1());
			toggles[0].isOn = true;
			Assert.Equal("WidgetGhostScore", FilePersistantManager.GetWidgetSlot1());
			Assert.Equal("WidgetWordCount", FilePersistantManager.GetWidgetSlot2());
			Assert.Equal(new[] { true, false, true }, toggles.Select(t => t.isOn));
		}
	}

	// Ink upgrades are paid in coins and offer the next tier: a bigger bottle, which the refill, the ink counter's scale
	// and a widget priced beyond the first bottle follow; better tiles.
	[Fact]
	public void InkUpgradesArePaidInCoinsAndOfferTheNextTier()
	{
		using (var game = new GameRun())
		{
			// Level 16, 1000 coins, 250 ink. The ghost widget's 300 exceeds what the first bottle
			// allows, so it stays locked and its ribbon names the bottle upgrade.
			JObject user = SignIn(game, 16, 1000, 250);
			ShopCellController ghost = ShopCell(GameFeature.WidgetGhostScore);
			Assert.Equal("300", ghost.buyButton.priceText.text);
			Assert.False(ghost.buyButton.GetButton().interactable);
			Assert.Equal(string.Format(L("FEATURE_REQUIRES"), L("FEATURE_INK_BOTTLE_UPGRADE_1_TITLE")), ghost.unlockRibbonText.text);

			BuyInkController.Open();
			game.Run(0.5f);
			Func<ShopCellController[]> cells = () => GameRun.Top<BuyInkController>().GetComponentsInChildren<ShopCellController>();
			// At 250 ink the refill cell reads full; the next cells offer the bottle for 200 and
			// the tile upgrade for 150.
			Assert.Equal(L("STORE_BUTTON_FULL"), cells()[0].buyButton.purchasedText.text);
			Assert.Equal(new[] { "200", "150" }, cells().Skip(1).Select(c => c.buyButton.priceText.text));

			// The bottle costs 200 coins, leaving 800. The counter's scale rises to 300, the
			// refill prices the 50 missing ink at 25, and the next bottle tier costs 400.
			cells()[1].buyButton.BuyProduct();
			game.RunUntil(() => Owns(user, "InkBottleUpgrade1"));
			game.Run(0.5f);
			Assert.Equal("25", cells()[0].buyButton.priceText.text);
			Assert.Equal(L("FEATURE_INK_BOTTLE_UPGRADE_2_TITLE"), cells()[1].titleText.text);
			Assert.Equal("400", cells()[1].buyButton.priceText.text);
			Assert.Equal(300f, GameObject.Find("Wallet").GetComponentInChildren<Slider>().maxValue);

			// The tile upgrade costs 150, leaving 650, and its next tier costs 300.
			cells()[2].buyButton.BuyProduct();
			game.RunUntil(() => Owns(user, "TileUpgrade1"));
			game.Run(0.5f);
			Assert.Equal(L("FEATURE_TILE_UPGRADE_2_TITLE"), cells()[2].titleText.text);
			Assert.Equal("300", cells()[2].buyButton.priceText.text);
			Assert.Equal(650L, (long)user["_wallet"]["1"]);

			GameRun.Top<BuyInkController>().ClosePopup();
			game.Run(0.5f);
			// Once the bottle is owned, the ghost widget is buyable in the shop.
			Assert.True(ShopCell(GameFeature.WidgetGhostScore).buyButton.GetButton().interactable);
		}
	}

	// A feature priced in ink, short of ink: the refill for the missing ink opens, and once refilled the feature is bought with ink.
	[Fact]
	public void InkFeatureShortOfInkRefillsTheMissingInkThenIsBought()
	{
		using (var game = new GameRun())
		{
			// 250 ink against a 300-ink widget: 50 ink is missing, priced at 25 coins. Coins end
			// at 75 and ink at 0.
			JObject user = SignIn(game, 13, 100, 250, more: OwnsFirstBottle);
			BuyButtonController ghost = ShopCell(GameFeature.WidgetGhostScore).buyButton;
			Assert.True(ghost.GetButton().interactable);
			ghost.BuyProduct();
			game.Run(0.5f);
			ShopCellController refill = GameRun.Top<BuyInkController>().GetComponentInChildren<ShopCellController>();
			Assert.Equal(string.Format(L("YOU_NEED_MORE_INK_POPUP_TEXT"), 50), refill.titleText.text);
			Assert.Equal("25", refill.buyButton.priceText.text);

			refill.buyButton.BuyProduct();
			game.RunUntil(() => Owns(user, "WidgetGhostScore"));
			Assert.Equal(0L, (long)user["_wallet"]["6"]);
			Assert.Equal(75L, (long)user["_wallet"]["1"]);
			game.RunUntil(() => GameRun.Top<ShopViewController>() != null && ShopCell(GameFeature.WidgetGhostScore).buyButton.purchasedText.gameObject.activeSelf);
		}
	}

	// Below 100 chips the refill line counts the minutes left of the hour since the last fill; at 100 or more the chips are full.
	[Fact]
	public void ChipRefillLineCountsDownTheHourUntilTheChipsAreFull()
	{
		using (var game = new GameRun())
		{
			// The last fill is set 25.5 minutes back, so 34.5 minutes of the hour remain, shown as
			// 35.
			JObject player = SignIn(game, 1, 200, 200, 30, p => p["_chipsRefill"] = GameServer.State.Now - 25 * 60000 - 30000);
			// The true argument lets the lookup reach the timer on an inactive object.
			Text refill = GameObject.Find("Canvas").transform.Find("TeamViewController").GetComponentInChildren<TimeUntilChipsRefill>(true).GetComponent<Text>();
			Assert.Equal("10 chips in 35 minutes", refill.text);

			BuyChipsController.Open();
			game.Run(0.5f);
			// The second pack costs 100 coins and brings chips from 30 to 150, at or above 100, so
			// the line turns to full.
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
			OnePF.OpenIABEventManager.purchaseSucceededEvent += keep;
			OnePF.OpenIAB.TestPurchasesSucceed = true;
			try
			{
				// The first pack's 200 coins are credited on the client at once, 100 + 200 = 300,
				// before the server has verified anything.
				GameRun.Top<BuyCoinsController>().GetComponentsInChildren<CoinPackController>()[0].BuyCoinPack();
				Assert.Equal(300L, CommerceMethods.AvailableCoins);
				// The server's refusal is seen only through the log line, so the test waits on
				// that text.
				game.RunUntil(() => game.Log.Contains("Purchase: Server Verification failed!"));
				game.Run(0.5f);
				Assert.NotNull(GameRun.Top<BuyCoinsController>());
				// The server wallet keeps its 100 coins and the popup stays open.
				Assert.Equal(100L, (long)user["_wallet"]["1"]);
				Assert.Equal("RuzzleCoinStack1", owned.Sku);
			}
			finally
			{
				OnePF.OpenIAB.TestPurchasesSucceed = false;
				OnePF.OpenIABEventManager.purchaseSucceededEvent -= keep;
				if (owned != null) OnePF.OpenIAB.consumeProduct(owned);
			}
		}
	}
}
