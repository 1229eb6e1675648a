/*
 * Keeps the client's view of the shop: the product catalogue and the coin, ink and chip balances,
 * fetched through the request queue and mirrored in the cache. Init hooks the queue listeners and
 * loads the cached catalogue. InitOnLogin then queues fresh balance and catalogue requests, and
 * the catalogue response sorts products into per-kind static lists that the getters expose.
 * Balance responses land in the three wallet fields, and OnWalletUpdated raises the matching
 * refresh event so listeners can redraw. Purchases change the local wallet first and queue the
 * server request afterwards, while the ink helpers work out bottle capacity, refill cost and
 * upgrade choices from owned inventory and product config strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spitfire
{
	public class CommerceMethods : Methods {
		/// <summary>
		/// Raised after a wallet of that currency changes, either from a balance response seen by
		/// OnWalletUpdated or from a local adjustment; handlers receive the same wallet instance
		/// that is held in the static field.
		/// </summary>
		public static event Action<DavinciConnector.CommerceWallet> CoinWalletRefreshedEvent;
		public static event Action<DavinciConnector.CommerceWallet> InkWalletRefreshedEvent;
		public static event Action<DavinciConnector.CommerceWallet> ChipWalletRefreshedEvent;
		/// <summary>
		/// Raised after a server catalogue response has been sorted, not when products are loaded
		/// from the cache.
		/// </summary>
		public static event Action CommerceDetailsReadEvent;

		public const string COIN_PACK_1 = "RuzzleCoinStack1";
		public const string COIN_PACK_2 = "RuzzleCoinStack2";
		public const string COIN_PACK_3 = "RuzzleCoinStack3";
		public const string COIN_PACK_4 = "RuzzleCoinStack4";
		public const string COIN_PACK_5 = "RuzzleCoinStack5";
		public const string CHIP_PACK_1 = "ChipsPack1";
		public const string CHIP_PACK_2 = "ChipsPack2";
		public const string CHIP_PACK_3 = "ChipsPack3";
		public const string CHIP_PACK_4 = "ChipsPack4";
		public const string CHIP_PACK_5 = "ChipsPack5";
        /// <summary>
        /// Currency IDs are compared as strings against price.currency.ToString() and
        /// wallet.currency.ToString(), and they form the suffix of the wallet cache keys, e.g. ink
        /// is read from "CommerceWallet_6".
        /// </summary>
        public const string CoinsCurrencyID = "1";
        public const string InkCurrencyID = "6";
        /// <summary>
        /// Prices in this currency are never checked against a wallet: CanAffordProduct returns
        /// true for them, and VerifyCoinsInAppPurchase sends this currency together with a receipt.
        /// </summary>
        public const string IAPCurrencyID = "3";
		public const string ChipsCurrencyID = "8";
        public const string TimeBoostProductName = "TournamentBoostExtraTime";
        public const string BonusBoostProductName = "TournamentBoostExtraBonus";
        public const string InkRefill = "RefillInk";
        public const string AddInk = "AddInk";

		/// <summary>
		/// HandleAllCommerceProducts rebuilds these lists together. The getters below hand out
		/// these same list objects, so a caller holding a reference sees each rebuild.
		/// </summary>
		private static IList<DavinciConnector.CommerceProduct> coinProducts = new List<DavinciConnector.CommerceProduct>();
		private static IList<DavinciConnector.CommerceProduct> IAPProducts = new List<DavinciConnector.CommerceProduct>();
		private static IList<DavinciConnector.CommerceProduct> inkBottleUpgradeProducts = new List<DavinciConnector.CommerceProduct>();
		private static IList<DavinciConnector.CommerceProduct> chipProducts = new List<DavinciConnector.CommerceProduct>();
		private static IList<DavinciConnector.CommerceProduct> allProducts = new List<DavinciConnector.CommerceProduct>();
		/// <summary>
		/// Null until the first balance arrives. Until then the Available properties report 0 and
		/// UpdateCoinsLocally and UpdateChipsLocally skip their change.
		/// </summary>
		private static DavinciConnector.CommerceWallet coinWallet;
		private static DavinciConnector.CommerceWallet inkWallet;
		private static DavinciConnector.CommerceWallet chipWallet;

		/// <summary>
		/// Created on the first Init and kept in static fields, so the same delegate instance is
		/// passed to the queue on every later Init.
		/// </summary>
		private static DavinciConnector.ResponseListener ResponsePurchaseListener;
		private static DavinciConnector.ResponseListener ResponseApplyTournamentRewardsListener;

		/// <summary>
		/// Completion callbacks created on first use and reused for every later request of the same
		/// kind.
		/// </summary>
		private static DavinciConnector.RequestReceiver<DavinciConnector.CommerceDetails> CommerceDetailsReceiver;
		private static DavinciConnector.RequestReceiver<DavinciConnector.CommerceWallet> InkBalanceReceiver;
		private static DavinciConnector.RequestReceiver<DavinciConnector.CommerceWallet> CoinsBalanceReceiver;
		private static DavinciConnector.RequestReceiver<DavinciConnector.CommerceWallet> ChipsBalanceReceiver;

		/// <summary>
		/// Hooks the queue listeners and fills the product lists from the cached catalogue, so the
		/// lists are usable before any server response arrives.
		/// </summary>
		public static void Init() {
			if (ResponsePurchaseListener == null) {
				ResponsePurchaseListener = delegate(Type request, DavinciConnector.Response response) {
					// let's be super tolerant: update everything once the purchase request has been answered
					UpdateAvailableCoins();
					UpdateAvailableInk();
					UpdateAvailableChips();
				};
			}
			// Each successful purchase triggers a refetch of all three balances (the queue tells
			// listeners of successes only), so optimistic local edits get replaced by the server's values.
			QueueExecutor.ListenToRequests(ResponsePurchaseListener, typeof(DavinciConnector.RequestPurchase));
			// Balance responses also reach OnWalletUpdated, which is where the refresh events are
			// raised; the per-currency receivers only store and cache.
			QueueExecutor.ListenToRequests(OnWalletUpdated, typeof(DavinciConnector.RequestGetBalance));

			if (ResponseApplyTournamentRewardsListener == null) {
				ResponseApplyTournamentRewardsListener = delegate(Type request, DavinciConnector.Response response) {
					UpdateAvailableInk();
				};
			}
			// After round and tournament round requests, the ink balance is fetched again.
			QueueExecutor.ListenToRequests(ResponseApplyTournamentRewardsListener, typeof(RequestPlayRound), typeof(RequestPlayTournamentRound));
			// The return value is ignored; only the sorting of cached products matters here. If
			// the cache returns null, the lists stay as they are.
			GetCachedCommerceDetails();
		}

		/// <summary>
		/// Queues three balance requests and the catalogue request. All of them are asynchronous,
		/// so the wallet fields and lists change only when the responses arrive.
		/// </summary>
		public static void InitOnLogin() {

			UpdateAvailableCoins();
			UpdateAvailableInk();
			UpdateAvailableChips();

			if (CommerceDetailsReceiver == null) {
				CommerceDetailsReceiver = delegate(DavinciConnector.CommerceDetails commerceDetails, DavinciConnector.Error error) {
					// Errors are dropped without notice: the lists, cache and listeners keep their
					// previous state.
					if (error == null) {
						// Sorting runs before the event so listeners see filled lists. Balances
						// are fetched again afterwards, so during login each one is requested
						// twice.
						HandleAllCommerceProducts(commerceDetails);
						if (CommerceDetailsReadEvent != null) {
							CommerceDetailsReadEvent();
						}
						Cache.DoCache(commerceDetails);
						UpdateAvailableCoins();
						UpdateAvailableInk();
						UpdateAvailableChips();
					}
				};
			}
			QueueExecutor.QueueRequest<DavinciConnector.CommerceDetails>(new DavinciConnector.RequestCommerceDetails(), CommerceDetailsReceiver);
		}

		/// <summary>
		/// Reads the entry keyed "commerceDetails" and re-sorts the lists from it; returns whatever
		/// the cache returns, including null.
		/// </summary>
		public static DavinciConnector.CommerceDetails GetCachedCommerceDetails() {
			var commerceDetails = Cache.GetCacheEntry<DavinciConnector.CommerceDetails>("commerceDetails");
			HandleAllCommerceProducts(commerceDetails);
			return commerceDetails;
		}

		public static DavinciConnector.CommerceWallet GetCachedCommerceWalletInk() {
			return Cache.GetCacheEntry<DavinciConnector.CommerceWallet>("CommerceWallet_" + InkCurrencyID);
		}

		public static DavinciConnector.CommerceWallet GetCachedCommerceWalletCoins() {
			return Cache.GetCacheEntry<DavinciConnector.CommerceWallet>("CommerceWallet_" + CoinsCurrencyID);
		}

		public static DavinciConnector.CommerceWallet GetCachedCommerceWalletChips() {
			return Cache.GetCacheEntry<DavinciConnector.CommerceWallet>("CommerceWallet_" + ChipsCurrencyID);
		}

		/// <summary>
		/// Example: "RuzzleCoinStack2" lands in the coin, IAP and all lists; "RuzzleRemoveAds" in
		/// IAP and all; "InkBottleUpgrade1" in ink and all; "ChipsPack3" in chips and all; any
		/// other name only in all. A null argument leaves every list untouched and skips the store
		/// manager init.
		/// </summary>
		private static void HandleAllCommerceProducts(DavinciConnector.CommerceDetails commerceDetails) {
			if (commerceDetails != null) {
				// Clean
				allProducts.Clear();
				coinProducts.Clear();
				chipProducts.Clear();
				IAPProducts.Clear();
				inkBottleUpgradeProducts.Clear();
				// Sort products
				foreach (DavinciConnector.CommerceProduct product in commerceDetails.products) {
					if (product.name.StartsWith("RuzzleCoinStack") || product.name.StartsWith("RuzzleRemoveAds")) {
						if (product.name.StartsWith("RuzzleCoinStack"))
							coinProducts.Add(product);
						IAPProducts.Add(product);
					} else if (product.name.StartsWith("InkBottleUpgrade")) {
						inkBottleUpgradeProducts.Add(product);
					} else if (product.name.StartsWith("ChipsPack")) {
						chipProducts.Add(product);
					}
					allProducts.Add(product);
				}
				// The added "Premium" entry goes into IAPProducts only, so
				// GetProductWithName("Premium") still returns null. The store manager is
				// initialised after every sort, whether the details came from the cache or the
				// server.
				IAPProducts.Add(new DavinciConnector.CommerceProduct{ name = "Premium" });
				RuzzleIABManager.instance.Init();
			}
		}

		/// <summary>
		/// True once any product has been sorted; a catalogue with no products keeps it false.
		/// </summary>
		public static bool CommerceDetailsReceived() {
			return allProducts.Count > 0;
		}

		public static void RegisterCoinWalletListener(Action<DavinciConnector.CommerceWallet> action) {
			CoinWalletRefreshedEvent += action;
		}

		public static void RegisterInkWalletListener(Action<DavinciConnector.CommerceWallet> action) {
			InkWalletRefreshedEvent += action;
		}
		
		public static void RegisterChipWalletListener(Action<DavinciConnector.CommerceWallet> action) {
			ChipWalletRefreshedEvent += action;
		}

		public static void UnregisterChipWalletListener(Action<DavinciConnector.CommerceWallet> action) {
			ChipWalletRefreshedEvent -= action;
		}

		public static void RegisterCommerceDetailsReadListener(Action action) {
			CommerceDetailsReadEvent += action;
		}

		/// <summary>
		/// Listener for balance responses: it casts the response to a wallet, then stores, caches
		/// and announces it under whichever of the three currency IDs it matches. A wallet in any
		/// other currency is ignored. Example: a wallet with currency 8 replaces chipWallet and
		/// raises ChipWalletRefreshedEvent.
		/// </summary>
		public static void OnWalletUpdated(Type request, DavinciConnector.Response response) {
			var wallet = (DavinciConnector.CommerceWallet)response;
			if (wallet.currency.ToString().Equals(CommerceMethods.CoinsCurrencyID)) {
				coinWallet = wallet;
				Cache.DoCache (coinWallet);
				if (CoinWalletRefreshedEvent != null) {
					CoinWalletRefreshedEvent (wallet);
				}
			}
			if (wallet.currency.ToString().Equals(CommerceMethods.InkCurrencyID)) {
				inkWallet = wallet;
				Cache.DoCache (inkWallet);
				if (InkWalletRefreshedEvent != null) {
					InkWalletRefreshedEvent (wallet);
				}
			}
			if (wallet.currency.ToString().Equals(CommerceMethods.ChipsCurrencyID)) {
				chipWallet = wallet;
				Cache.DoCache (chipWallet);
				if (ChipWalletRefreshedEvent != null) {
					ChipWalletRefreshedEvent (wallet);
				}
			}
		}

		/// <summary>
		/// Linear search over allProducts by exact, case-sensitive name. It returns the first
		/// match, or null, including before any catalogue has been sorted.
		/// </summary>
		public static DavinciConnector.CommerceProduct GetProductWithName(string name) {
			foreach (DavinciConnector.CommerceProduct product in allProducts) {
				if (product.name.Equals(name)) {
					return product;
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on the product name, as GetProductWithName does; the
		/// GameConfigurationMethods.GetProductForFeature used further down in this class is a
		/// different method.
		/// </summary>
		public static DavinciConnector.CommerceProduct GetProductForFeature(string name) {
			foreach (DavinciConnector.CommerceProduct product in allProducts) {
				if (product.name.Equals(name)) {
					return product;
				}
			}
			
			return null;
		}

		public static IList<DavinciConnector.CommerceProduct> GetCoinsProducts {
			get {
				return coinProducts;
			}
		}

		public static IList<DavinciConnector.CommerceProduct> GetAllIAPProducts {
			get {
				return IAPProducts;
			}
		}

		public static IList<DavinciConnector.CommerceProduct> GetInkProducts {
			get {
				return inkBottleUpgradeProducts;
			}
		}

		public static IList<DavinciConnector.CommerceProduct> GetChipProducts {
			get {
				return chipProducts;
			}
		}

		/// <summary>
		/// The first price in the requested currency decides. An IAP price always passes; otherwise
		/// the matching wallet amount must cover the price. Example: a 50-coin price with 40 coins
		/// returns false. No matching price, or a currency other than the four IDs, gives false,
		/// and a null wallet counts as 0.
		/// </summary>
		public static bool CanAffordProduct(DavinciConnector.CommerceProduct product, string currency) {
			foreach (DavinciConnector.CommercePrice price in product.prices) {
				if (price.currency.ToString().Equals(currency)) {
					if (price.currency.ToString().Equals(CommerceMethods.IAPCurrencyID)) {
						// Cant check this ourselves   
						return true;
					} else if (currency.ToString ().Equals (CommerceMethods.CoinsCurrencyID)) {
						return CommerceMethods.AvailableCoins >= price.amount;
					} else if (currency.ToString ().Equals (CommerceMethods.InkCurrencyID)) {
						return CommerceMethods.AvailableInk >= price.amount;
					} else if (currency.ToString ().Equals (CommerceMethods.ChipsCurrencyID)) {
						return CommerceMethods.AvailableChips >= price.amount;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// These properties report 0 while the wallet field is null, so before the first balance
		/// arrives nothing with a positive price is affordable.
		/// </summary>
		public static long AvailableInk {
			get {
				if (inkWallet != null) {
					return inkWallet.amount;
				}
				return 0;
			}
		}

		public static long AvailableCoins {
			get {
				if (coinWallet != null) {
					return coinWallet.amount;
				}
				return 0;
			}
		}

		public static long AvailableChips {
			get {
				if (chipWallet != null) {
					return chipWallet.amount;
				}
				return 0;
			}
		}

		/// <summary>
		/// The event is raised only when a chip listener is registered.
		/// </summary>
		public static void UpdateChipsLocally(int chips) {
            // Adds the signed delta to the cached wallet in place, e.g. -20 turns 100 chips into
            // 80; nothing happens until a chip balance has been received.
            if (chipWallet != null) {
				chipWallet.amount += chips;
				if (ChipWalletRefreshedEvent != null) {
					ChipWalletRefreshedEvent(chipWallet);
				}
			}
		}

		public static void UpdateCoinsLocally(int coins) {
            // The same in-place signed adjustment for coins, skipped while no coin wallet is
            // loaded.
            if (coinWallet != null) {
				coinWallet.amount += coins;
				if (CoinWalletRefreshedEvent != null) {
					CoinWalletRefreshedEvent(coinWallet);
				}
			}
		}

		/// <summary>
		/// Each call queues a new request. The shared receiver stores and caches the result but
		/// raises no event, which is left to OnWalletUpdated. On error the previous wallet stays.
		/// </summary>
		public static void UpdateAvailableCoins() {
			var request = new DavinciConnector.RequestGetBalance(); 
			request.currency = CommerceMethods.CoinsCurrencyID;

			if (CoinsBalanceReceiver == null) {
				CoinsBalanceReceiver = delegate(DavinciConnector.CommerceWallet wallet, DavinciConnector.Error error) {
					if(error == null) {
						coinWallet = wallet;
						Cache.DoCache(coinWallet);
					}
				};
			}
			QueueExecutor.QueueRequest<DavinciConnector.CommerceWallet>(request, CoinsBalanceReceiver);
		}

		/// <summary>
		/// The same flow as UpdateAvailableCoins, for the ink balance.
		/// </summary>
		public static void UpdateAvailableInk() {
			var request = new DavinciConnector.RequestGetBalance();
			request.currency = CommerceMethods.InkCurrencyID;

			if (InkBalanceReceiver == null) {
				InkBalanceReceiver = delegate(DavinciConnector.CommerceWallet wallet, DavinciConnector.Error error) {
					if(error == null) {
						inkWallet = wallet;
						Cache.DoCache(inkWallet);
					}
				};
			}
			QueueExecutor.QueueRequest<DavinciConnector.CommerceWallet>(request, InkBalanceReceiver);
		}

		/// <summary>
		/// The same flow as UpdateAvailableCoins, for the chip balance.
		/// </summary>
		public static void UpdateAvailableChips() {
			var request = new DavinciConnector.RequestGetBalance();
			request.currency = CommerceMethods.ChipsCurrencyID;

			if (ChipsBalanceReceiver == null) {
				ChipsBalanceReceiver = delegate(DavinciConnector.CommerceWallet wallet, DavinciConnector.Error error) {
					if(error == null) {
						chipWallet = wallet;
						Cache.DoCache(chipWallet);
					}
				};
			}
			QueueExecutor.QueueRequest<DavinciConnector.CommerceWallet>(request, ChipsBalanceReceiver);
		}

		/// <summary>
		/// Deducts every price in the chosen currency from the local wallet and raises its event
		/// before the request is queued, so the UI changes at once. Example: a 30-coin price on 100
		/// coins shows 70 straight away. The wallet field for that currency must already be set. On
		/// success the product is added to local inventory before purchaseSuccess runs, and
		/// purchaseSuccess may be null.
		/// </summary>
		public static void PurchaseProduct(DavinciConnector.CommerceProduct product, string currency, Action<bool> purchaseSuccess) {
			// local wallet updates
			foreach (DavinciConnector.CommercePrice price in product.prices) {
				if (price.currency.ToString().Equals(currency)) {
					if (currency.Equals(CommerceMethods.CoinsCurrencyID)) {
						coinWallet.amount -= price.amount;
						if (CoinWalletRefreshedEvent != null) {
							CoinWalletRefreshedEvent(coinWallet);
						}
					} else if (currency.ToString().Equals(CommerceMethods.InkCurrencyID)) {
						inkWallet.amount -= price.amount;
						if (InkWalletRefreshedEvent != null) {
							InkWalletRefreshedEvent(inkWallet);
						}
					} else if (currency.ToString().Equals(CommerceMethods.ChipsCurrencyID)) {
						chipWallet.amount -= price.amount;
						if (ChipWalletRefreshedEvent != null) {
							ChipWalletRefreshedEvent(chipWallet);
						}
					}
				}
			}

			var request = new DavinciConnector.RequestPurchase();
			request.product = product;
            request.currency = currency;  
            // The response is typed as User, but only whether an error came back is used.
            QueueExecutor.QueueRequest<DavinciConnector.User>(request, delegate(DavinciConnector.User user, DavinciConnector.Error error) {
				var success = error == null;
				if(success) {
					UserMethods.AddLocallyToInventory(product);
				}
				if(purchaseSuccess != null) {
					purchaseSuccess(success);
				}
			});
        }

        /// <summary>
        /// Credits the product's coin grant to the local wallet before the server checks the
        /// receipt, then queues a purchase in the IAP currency together with that receipt.
        /// </summary>
        public static void VerifyCoinsInAppPurchase(DavinciConnector.CommerceProduct product, string receipt, int price, string currency, int level, Action<bool> verificationSuccess) {
            //local wallet updates
            if(product.walletAmount != null) {
                if (product.walletAmount.currency.ToString().Equals(CommerceMethods.CoinsCurrencyID) && coinWallet != null) {
					coinWallet.amount += product.walletAmount.amount;
					Debug.Log (coinWallet.amount);
					CoinWalletRefreshedEvent(coinWallet);
				}
			}
            var request = new DavinciConnector.RequestPurchase();
			request.product = product;
			request.receipt = receipt;
			request.currency = CommerceMethods.IAPCurrencyID;
			QueueExecutor.QueueRequest<DavinciConnector.User>(request, delegate(DavinciConnector.User user, DavinciConnector.Error error) {
				var success = error == null;
				// verificationSuccess runs before the inventory update and must not be null. Only
				// the RuzzleRemoveAds product is added to inventory; other products are not.
				verificationSuccess(success);
				if(success && product.name.Equals(GameFeature.RuzzleRemoveAds.ToString())) {
					UserMethods.AddLocallyToInventory(product);
				}
			});
		}
        
		/// <summary>
		/// Looks up the product for the next tile upgrade through GameConfigurationMethods, not
		/// through allProducts.
		/// </summary>
		public static DavinciConnector.CommerceProduct GetTileUpgrade() {
			return GameConfigurationMethods.GetProductForFeature(GetTileUpgradeFeature());
		}

		/// <summary>
		/// Returns the first bottle, in order 1 to 4, whose capacity parsed from its product config
		/// holds the product's ink price; if there are several ink prices, the last one wins.
		/// Example: a price of 300 with configs "250" and "400" returns InkBottleUpgrade2. Bottles
		/// without a product are skipped, and if none is big enough the result is Unknown.
		/// </summary>
		public static GameFeature GetRequiredBottleUpgradeForProduct(DavinciConnector.CommerceProduct productToBuy) {
			int ink = 0;
			foreach(var price in productToBuy.prices) {
				if(price.currency.ToString().Equals(InkCurrencyID)) {
					ink = (int)price.amount;
				}
			}
			GameFeature[] bottleUpgrades = {GameFeature.InkBottleUpgrade1, GameFeature.InkBottleUpgrade2, GameFeature.InkBottleUpgrade3, GameFeature.InkBottleUpgrade4};
			foreach (GameFeature bottle in bottleUpgrades) {
				var product = GameConfigurationMethods.GetProductForFeature (bottle);
				if(product != null) {
					int inkRequired = 0;
					// An unparseable config yields 0, which only satisfies a price of 0 ink.
					Int32.TryParse(product.config, out inkRequired);
					if(inkRequired >= ink) {
						return bottle;
					}
				}
			}
			return GameFeature.Unknown;
		}

		/// <summary>
		/// Compares the first ink price with the full bottle capacity, not with the current ink; a
		/// product with no ink price is always allowed.
		/// </summary>
		public static bool CanBuyWithCurrentBottle(DavinciConnector.CommerceProduct product) {
			foreach(var price in product.prices) {
				if(price.currency.ToString().Equals(InkCurrencyID)) {
					return GetMaximumInkLevel() >= price.amount;
				}
			}
			return true;
		}

		public static GameFeature GetOwnedTileUpgradeFeature() {
			// Checked from TileUpgrade5 down, so the highest owned level is returned.
			GameFeature[] tileUpgrades = {GameFeature.TileUpgrade5, GameFeature.TileUpgrade4, GameFeature.TileUpgrade3, GameFeature.TileUpgrade2, GameFeature.TileUpgrade1};
			for (int i = 0; i < tileUpgrades.Length; i++) {
				if (UserMethods.HasInventory(tileUpgrades[i])) {
					return tileUpgrades[i];
				}
			}
			return GameFeature.Unknown;
		}

		/// <summary>
		/// Picks the next tile upgrade to offer from the highest owned of levels 1 to 3: owning 1
		/// gives 2, owning 2 gives 3, owning 3 stays at 3, and owning none gives 1. Levels 4 and 5
		/// are not consulted.
		/// </summary>
		public static GameFeature GetTileUpgradeFeature() {
			GameFeature[] tileUpgrades = {GameFeature.TileUpgrade3, GameFeature.TileUpgrade2, GameFeature.TileUpgrade1};
			// Index-aligned with tileUpgrades: entry i is the offer when tileUpgrades[i] is the
			// first owned level found.
			GameFeature[] newTileUpgrades = {GameFeature.TileUpgrade3, GameFeature.TileUpgrade3, GameFeature.TileUpgrade2};
			GameFeature newUpgrade = GameFeature.TileUpgrade1;
			for (int i = 0; i < tileUpgrades.Length; i++) {
				if (UserMethods.HasInventory(tileUpgrades[i])) {
					newUpgrade = newTileUpgrades[i];
					break;
				}
			}
			return newUpgrade;
		}

		public static DavinciConnector.CommerceProduct GetInkBottleUpgrade() {
			return GameConfigurationMethods.GetProductForFeature(GetInkBottleUpgradeFeature());
		}

		/// <summary>
		/// The same mapping for ink bottles: owning 1 gives 2, owning 2 or 3 gives 3, and owning
		/// none gives 1; InkBottleUpgrade4 is not consulted.
		/// </summary>
		public static GameFeature GetInkBottleUpgradeFeature()
		{
			GameFeature[] bottleUpgrades = {GameFeature.InkBottleUpgrade3, GameFeature.InkBottleUpgrade2, GameFeature.InkBottleUpgrade1};
			GameFeature[] newBottleUpgrades = {GameFeature.InkBottleUpgrade3, GameFeature.InkBottleUpgrade3, GameFeature.InkBottleUpgrade2};
			GameFeature newUpgrade = GameFeature.InkBottleUpgrade1;
			for (int i = 0; i < bottleUpgrades.Length; i++) {
				if (UserMethods.HasInventory(bottleUpgrades[i])) {
					newUpgrade = newBottleUpgrades[i];
					break;
				}
			}
			return newUpgrade;
		}

		/// <summary>
		/// Bottles are checked in ascending order and each owned one overwrites inkLevel, so the
		/// last owned bottle with a product sets the capacity. Example: owning upgrade 1 ("250")
		/// and upgrade 2 ("400") gives 400.
		/// </summary>
		public static int GetMaximumInkLevel() {
			int inkLevel = 0;
			GameFeature[] bottleUpgrades = {GameFeature.InkBottleUpgrade1, GameFeature.InkBottleUpgrade2, GameFeature.InkBottleUpgrade3, GameFeature.InkBottleUpgrade4};
			foreach (GameFeature bottle in bottleUpgrades) {
				if (UserMethods.HasInventory(bottle)) {
					var tileUpdateProduct = GameConfigurationMethods.GetProductForFeature (bottle);
					if(tileUpdateProduct != null) {
						// A config that fails to parse sets inkLevel to 0, which hands over to the
						// fallbacks below.
						Int32.TryParse(tileUpdateProduct.config, out inkLevel);
					}
				}
			}
			// fallback
			if(inkLevel == 0 && UserMethods.HasInventory("InkBottle")) {
				var ibProduct = GetProductWithName("InkBottle");
				if(ibProduct != null) {
					Int32.TryParse(ibProduct.config, out inkLevel);
				}
			}
			if(inkLevel == 0) {
				inkLevel = 200;
			}
			return inkLevel;
		}

		/// <summary>
		/// Integer view of the ink wallet, 0 when no wallet is loaded; MissingInkForProduct builds
		/// on it.
		/// </summary>
		public static int GetCurrentInkAmount() {
			if (inkWallet == null) {
				return 0;
			}
			return (int)inkWallet.amount;
		}

		/// <summary>
		/// Returns the config of the highest owned tile upgrade as a double, e.g. "1.5" gives 1.5.
		/// With no upgrade owned it stays 1.0, while an unparseable config yields 0.
		/// </summary>
		public static double GetInkMultiplier() {
			double value = 1.0;

			GameFeature[] tileUpgrades = {GameFeature.TileUpgrade5, GameFeature.TileUpgrade4, GameFeature.TileUpgrade3, GameFeature.TileUpgrade2, GameFeature.TileUpgrade1};
			for (int i = 0; i < tileUpgrades.Length; i++) {
				if (UserMethods.HasInventory(tileUpgrades[i])) {
					var tileUpdateProduct = GameConfigurationMethods.GetProductForFeature (tileUpgrades[i]);	 
					 
					double.TryParse(tileUpdateProduct.config, out value);
					break;
				}
			} 
			return value; 
		} 

		/// <summary>
		/// Example: a capacity of 200 with 120 ink in the wallet leaves 80 to refill, which at the
		/// default ratio of 0.5 costs 40.
		/// </summary>
		public static int CostToRefillInkBottle() { 
			var inkToRefill = GetMaximumInkLevel() - (int)AvailableInk; 
			return CostForInk(inkToRefill); 
		}   

		public static bool IsInkBottleFull() {
			return (int)AvailableInk >= GetMaximumInkLevel();
		}

		/// <summary>
		/// Writes the refill cost into the first price and the missing amount into walletAmount of
		/// the shared RefillInk product, so every holder of that product instance sees these
		/// values.
		/// </summary>
		public static DavinciConnector.CommerceProduct GetInkProduct() {
			var product = GetProductWithName(InkRefill);
			var cost = CostToRefillInkBottle();
			product.prices[0].amount = cost;
			product.walletAmount.amount = GetMaximumInkLevel() - (int)AvailableInk; // hacky, client specific!
			return product;
		}

		/// <summary>
		/// The same in-place rewrite on the AddInk product, priced for exactly missingInk.
		/// </summary>
		public static DavinciConnector.CommerceProduct GetInkProduct(int missingInk) {
			var product = GetProductWithName(AddInk);
			var cost = CostForInk(missingInk);
			product.prices[0].amount = cost;
			product.walletAmount.amount = missingInk; // hacky, client specific!
			return product;
		}

		/// <summary>
		/// The RefillInk product must exist; its config holds the multiplier, and an unparseable or
		/// 0 value falls back to 0.5. The result is truncated to int. Example: 75 ink at 0.5 is
		/// 37.5, returned as 37.
		/// </summary>
		private static int CostForInk(int inkToRefill) {
			var product = GetProductWithName(InkRefill);
			double ratio = 0;
			double.TryParse(product.config, out ratio);
			if (ratio == 0)
				ratio = 0.5;
			return (int)(inkToRefill * ratio);
		}

		/// <summary>
		/// The first ink price minus the current ink, e.g. a price of 150 with 100 in the wallet
		/// gives 50. The result is negative when the wallet already covers the price, and 0 with an
		/// error log when there is no ink price.
		/// </summary>
		public static int MissingInkForProduct(DavinciConnector.CommerceProduct product) {
			foreach(var price in product.prices) {
				if(price.currency.ToString().Equals(CommerceMethods.InkCurrencyID)) {
					return ((int)price.amount) - GetCurrentInkAmount();
				}
			}
			Debug.LogError("product did not include ink as currency");
			return 0;
		}
	}
}
