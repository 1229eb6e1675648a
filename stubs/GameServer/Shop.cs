// Stands in for the game server's commerce, achievements, statistics, rankings, settings and
// events.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Shop
    {
        // The client's GameAchievement names, in its order (Unknown first).
        static readonly string[] s_achievements = { "Unknown", "BOOKWORM", "CHALLENGE", "CHECKMATE", "CLOSECALL", "DABOMB", "DICTIONARY", "DISTANCE", "FANTASTICFOUR", "FRIENDLY", "GLOBETROTTER", "HOOKED", "JUGGERNAUT", "LEMON", "NOLIMIT", "NOOB", "NOTNOW", "ONFIRE", "SPEEDSTER", "SWEETSIXTEEN", "TIE", "TOPNOTCH", "ULTIMATE", "UNDERDOG" };
        static readonly int[] s_tierSteps = { 1, 10, 50 };
        static readonly JArray s_products = Products();

        public static void Register(Dictionary<string, Func<Call, JToken>> routes)
        {
            routes["commerce/readDetails"] = c => new JObject { ["products"] = s_products.DeepClone(), ["awards"] = new JArray(), ["offers"] = new JArray(), ["status"] = "OK" };
            routes["commerce/getBalance"] = c => Wallet(c.State, c.Me, int.TryParse(c.Str("currency"), out int currency) ? currency : State.Coins);
            routes["commerce/purchase"] = Purchase;
            routes["commerce/exchangeRate"] = ExchangeRate;
            routes["achievement/listAchievements"] = ListAchievements;
            routes["achievement/reportAchievement"] = ReportAchievement;
            routes["playerstats/readPlayerStatistics"] = c => PlayerStats(c).DeepClone();
            routes["playerstats/readAllPlayerStatistics"] = AllPlayerStats;
            routes["playerstats/opponentstatistics"] = OpponentStats;
            routes["playerstats/globalRankings"] = GlobalRankings;
            routes["game/common/settings"] = Settings;
            routes["game/ruzzle/settings"] = Settings;
            routes["game/common/events"] = c => Store(c, "events");
            routes["game/common/registerCustomEvent"] = c => Store(c, "custom");
        }

        #region Commerce
        static JObject Price(int currency, long amount) { return new JObject { ["currency"] = currency, ["amount"] = amount }; }

        /// <summary>
        /// Coin stacks and removing ads cost real money; chips, upgrades and features cost coins
        /// (features also ink); tournament and team boosts cost ink. RefillInk and AddInk are priced per ink
        /// (config: coins per ink).
        /// </summary>
        static JArray Products()
        {
            var products = new JArray();
            Action<string, JArray, JObject, string> add = (name, prices, wallet, config) => products.Add(new JObject
            {
                ["productId"] = products.Count + 1, ["applicationId"] = 1, ["type"] = 0, ["name"] = name,
                ["foreignId"] = name.ToLowerInvariant(), ["prices"] = prices, ["walletAmount"] = wallet, ["config"] = config,
            });
            for (int i = 1; i <= 5; i++)
            {
                add("RuzzleCoinStack" + i, new JArray(Price(State.Money, 99 * i * i)), Price(State.Coins, 200 * i * i), null);
                add("ChipsPack" + i, new JArray(Price(State.Coins, 50 * i)), Price(State.Chips, 60 * i), null);
                add("TileUpgrade" + i, new JArray(Price(State.Coins, 150 * i)), null, (1 + i * 0.2).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            for (int i = 1; i <= 4; i++) add("InkBottleUpgrade" + i, new JArray(Price(State.Coins, 200 * i)), null, (200 + 100 * i).ToString());
            add("RuzzleRemoveAds", new JArray(Price(State.Money, 299)), null, null);
            add("InkBottle", new JArray(Price(State.Coins, 100)), null, "200");
            add("RefillInk", new JArray(Price(State.Coins, 0)), Price(State.Ink, 0), "0.5");
            add("AddInk", new JArray(Price(State.Coins, 0)), Price(State.Ink, 0), "0.5");
            add("TournamentBoostExtraTime", new JArray(Price(State.Ink, 40)), null, null);
            add("TournamentBoostExtraBonus", new JArray(Price(State.Ink, 40)), null, null);
            add("TeamBoostTeamHelp", new JArray(Price(State.Ink, 40)), null, null);
            foreach (string feature in new[] { "AllWords", "AvatarPack1", "StatsPack1", "Replay", "WidgetSpeedometer1", "WidgetWordCount" })
            {
                add(feature, new JArray(Price(State.Coins, 100), Price(State.Ink, 150)), null, null);
            }
            // The later widgets cost ink alone, more than the first bottle holds. Wallpapers are free: no product sells them.
            foreach (string feature in new[] { "WidgetEqualizerSpeedometer", "WidgetGhostScore" })
            {
                add(feature, new JArray(Price(State.Ink, 300)), null, null);
            }
            return products;
        }

        /// <summary>
        /// A wallet (CommerceWallet). Below 100 chips, 10 chips come an hour after the last fill;
        /// autoRefillTimestamp is the start of that hour.
        /// </summary>
        public static JObject Wallet(State state, JObject user, int currency)
        {
            long refillAt = 0, chips = state.Balance(user, State.Chips);
            if (currency == State.Chips && chips < 100)
            {
                refillAt = (long?)user["_chipsRefill"] ?? 0;
                if (refillAt == 0 || refillAt + 3600000 <= State.Now)
                {
                    if (refillAt != 0) state.Credit(user, State.Chips, Math.Min(10, 100 - chips));
                    user["_chipsRefill"] = refillAt = State.Now;
                }
            }
            return new JObject
            {
                ["userId"] = user["userId"], ["applicationId"] = 1, ["currency"] = currency,
                ["amount"] = state.Balance(user, currency), ["autoRefillTimestamp"] = refillAt, ["status"] = "OK",
            };
        }

        /// <summary>
        /// Deducts the catalogue price in the chosen currency and credits the product's wallet
        /// amount, or puts the product in the inventory. Real money needs a store receipt, which
        /// this server has no store to verify: such purchases fail.
        /// </summary>
        static JToken Purchase(Call c)
        {
            JObject me = c.Me, sent = c.Obj("product");
            int currency = int.TryParse(c.Str("currency"), out int cur) ? cur : State.Coins;
            JObject product = s_products.Children<JObject>().FirstOrDefault(p => (string)p["name"] == (string)sent["name"]);
            if (product == null) throw new ServerError("entity not found", "no product " + sent["name"]);
            if (currency == State.Money) throw new ServerError("invalid receipt", "no store to verify the receipt against");
            string name = (string)product["name"];
            long credit = (long?)(product["walletAmount"] as JObject)?["amount"] ?? 0, cost;
            if (name == "RefillInk" || name == "AddInk")
            {
                credit = Math.Max(0, (long?)sent["walletAmount"]?["amount"] ?? 0);
                cost = (long)(credit * double.Parse((string)product["config"], System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                JToken price = product["prices"].FirstOrDefault(p => (int)p["currency"] == currency);
                if (price == null) throw new ServerError("entity not found", name + " has no price in currency " + currency);
                cost = (long)price["amount"];
            }
            if (c.State.Balance(me, currency) < cost) throw new ServerError("not enough funds", name + " costs " + cost + " in currency " + currency);
            c.State.Credit(me, currency, -cost);
            if (product["walletAmount"] != null && product["walletAmount"].Type != JTokenType.Null) c.State.Credit(me, (int)product["walletAmount"]["currency"], credit);
            else c.State.AddInventory(me, name);
            return me.DeepClone();
        }

        /// <summary>
        /// Coins per unit of the currency.
        /// </summary>
        static JToken ExchangeRate(Call c)
        {
            int currency = int.TryParse(c.Str("purchaseCurrency"), out int cur) ? cur : State.Coins;
            double rate = currency == State.Ink ? 0.5 : currency == State.Chips ? 50.0 / 60 : currency == State.Money ? 2.0 : 1.0;
            return new JObject { ["rate"] = rate };
        }
        #endregion

        #region Achievements
        /// <summary>
        /// Every achievement in three tiers, with the user's progress.
        /// </summary>
        static JToken ListAchievements(Call c)
        {
            var progress = (JObject)c.Me["_achievements"];
            var list = new JArray();
            foreach (string key in s_achievements.Skip(1))
            {
                for (int level = 1; level <= s_tierSteps.Length; level++)
                {
                    list.Add(new JObject
                    {
                        ["name"] = key, ["achievement"] = key, ["level"] = level, ["steps"] = s_tierSteps[level - 1], ["pointValue"] = 10 * level,
                        ["userAchievement"] = progress[key + ":" + level]?.DeepClone() ?? new JObject { ["completed"] = false, ["stepsComplete"] = 0 },
                    });
                }
            }
            return new JObject { ["achievement"] = list, ["status"] = "OK" };
        }

        static JToken ReportAchievement(Call c)
        {
            JObject sent = c.Obj("achievement");
            JToken key = sent["achievement"];
            string name = key?.Type == JTokenType.Integer ? s_achievements[Math.Min((int)key, s_achievements.Length - 1)] : (string)key;
            if (name == null || !s_achievements.Contains(name)) throw new ServerError("entity not found", "no achievement " + key);
            var mine = sent["userAchievement"] as JObject ?? new JObject();
            ((JObject)c.Me["_achievements"])[name + ":" + ((int?)sent["level"] ?? 1)] = new JObject { ["completed"] = (bool?)mine["completed"] ?? false, ["stepsComplete"] = (int?)mine["stepsComplete"] ?? 0 };
            return sent;
        }
        #endregion

        #region Statistics
        static JObject PlayerStats(Call c)
        {
            long id = (long?)c.Obj("user")["userId"] ?? (long)c.Me["userId"];
            JObject user = c.State.UserById(id);
            if (user == null) throw new ServerError("entity not found", "no user " + id);
            return c.State.Stats(user, (int?)c.Obj("game")["language"] ?? 0);
        }

        static JToken AllPlayerStats(Call c)
        {
            long id = (long?)c.Obj("user")["userId"] ?? (long)c.Me["userId"];
            JObject user = c.State.UserById(id);
            if (user == null) throw new ServerError("entity not found", "no user " + id);
            c.State.Stats(user, 0);
            return new JObject { ["statistics"] = new JArray(((JObject)user["_stats"]).Properties().Select(p => p.Value.DeepClone())), ["status"] = "OK" };
        }

        static JToken OpponentStats(Call c)
        {
            int language = (int?)c.Obj("game")["language"] ?? 0;
            var opponents = (JObject)c.State.Stats(c.Me, language)["_opponents"];
            var list = opponents.Properties().Select(p =>
            {
                var entry = (JObject)p.Value.DeepClone();
                entry["opponent"] = c.State.Public(c.State.UserById(long.Parse(p.Name)), language);
                return entry;
            });
            return new JObject { ["opponentStatistics"] = new JArray(list), ["status"] = "OK" };
        }

        static JToken GlobalRankings(Call c)
        {
            int language = (int?)c.Obj("game")["language"] ?? 0;
            var top = c.State.Users.OrderByDescending(u => (int)c.State.Stats(u, language)["ranking"]).Take(50).Select(u => new JObject
            {
                ["userId"] = u["userId"], ["avatarId"] = u["avatarId"], ["facebookid"] = u["facebookId"], ["userName"] = u["username"],
                ["ranking"] = new JObject { ["ranking"] = c.State.Stats(u, language)["ranking"] },
            });
            return new JObject { ["rankingWrapper"] = new JArray(top) };
        }
        #endregion

        #region Settings and events
        static JToken Settings(Call c)
        {
            var properties = new Dictionary<string, string>
            {
                ["unityTeamPlayEnabled"] = "true", ["BackButtonDialogEnabled"] = "1", ["unityPermissionPopupRoundsPlayed"] = "3",
                ["unityRateUsPopupEnabled"] = "true", ["unityRateUsPopupDayInterval"] = "3",
                ["unityRateUsPopupNewUserRoundInterval"] = "10", ["unityRateUsPopupReturningUserRoundInterval"] = "20",
                ["doNotDisturbStartHours"] = "22", ["doNotDisturbStartMinutes"] = "0", ["doNotDisturbEndHours"] = "8", ["doNotDisturbEndMinutes"] = "0",
            };
            return new JObject
            {
                ["properties"] = new JArray(properties.Select(p => new JObject { ["key"] = p.Key, ["value"] = p.Value })),
                ["timestamp"] = State.Now, ["mainRefreshTime"] = 60, ["chatRefreshTime"] = 30, ["adConfig"] = AdConfig((string)c.Body["adConfigId"]),
                ["bannerCampaigns"] = new JArray(), ["notifications"] = new JArray(new JObject { ["time"] = 1440, ["type"] = "reminder" }),
            };
        }

        // The ad set-up that an ad config id of the client's Environment names: a banner for the
        // dashboard, the interstitials after a round (at most two a day) and a rewarded video, each
        // with an ad unit of the ad stand-in. A client without an id gets none.
        static string AdConfig(string adConfigId)
        {
            if (string.IsNullOrEmpty(adConfigId))
                return "";
            Func<string, string, JObject> placement = (name, interval) => new JObject { ["name"] = name, ["adUnitId"] = adConfigId + "-" + name, ["intervalId"] = interval };
            string[] interstitials = { "gamesummary", "tournamentsummary", "practice", "teamplaysummary" };
            return new JObject
            {
                ["testMode"] = 1,
                ["banner"] = new JObject { ["placements"] = new JArray(placement("dashboard", null)) },
                ["interstitial"] = new JObject
                {
                    ["placements"] = new JArray(interstitials.SelectMany(p => new[] { "A", "B", "C" }.Select(v => placement(p + v, "summary")))),
                    ["intervals"] = new JArray(new JObject { ["id"] = "summary", ["timeDelay"] = 0, ["tickDelay"] = 0, ["maxImpressions"] = 2, ["sessionTickDelay"] = 0, ["totalTickDelay"] = 0 }),
                },
                ["rewardedVideo"] = new JObject { ["placements"] = new JArray(placement("reward", null)) },
            }.ToString(Newtonsoft.Json.Formatting.None);
        }

        static JToken Store(Call c, string kind)
        {
            c.State.Events.Add(new JObject { ["kind"] = kind, ["userId"] = c.Body["userId"], ["time"] = State.Now, ["body"] = c.Body.DeepClone() });
            return new JObject();
        }
        #endregion
    }
}
