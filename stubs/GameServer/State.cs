// Stands in for the game server's storage: everything in memory, as JSON objects shaped like the
// client's models. Fields whose names start with "_" are the server's own and never leave it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class State
    {
        public const int Coins = 1, Money = 3, Ink = 6, Chips = 8;
        public const int Running = 1, Finished = 2;
        static readonly string[] s_botNames = { "Alfie", "Bea", "Cleo", "Dag", "Edda", "Finn", "Greta", "Hugo", "Ines" };

        public readonly Words Words;
        public readonly Random Random = new Random();
        public readonly List<JObject> Users = new List<JObject>();
        public readonly List<JObject> Games = new List<JObject>();
        public readonly List<JObject> Teams = new List<JObject>();
        public readonly List<JObject> Leagues = new List<JObject>();
        public readonly List<JObject> Tournaments = new List<JObject>();
        public readonly List<JObject> Events = new List<JObject>();
        // The experience each level starts at (the client's GameConfiguration).
        public int[] Levels = { 0 };
        long m_nextId = 100;

        public State(Words words)
        {
            Words = words;
            foreach (string name in s_botNames)
            {
                JObject bot = NewUser(name, null);
                bot["_bot"] = true;
                bot["_skill"] = 0.1 + Random.NextDouble() * 0.25;
                bot["avatarId"] = Random.Next(1, 20);
                bot["userProgress"]["userExperienceLevel"] = Random.Next(1, 30);
                JObject stats = Stats(bot, 0);
                stats["ranking"] = stats["bestRanking"] = stats["rankingOverTime"][0]["ranking"] = 1300 + Random.Next(400);
            }
        }

        public long NextId() { return ++m_nextId; }

        public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }

        #region Users
        public JObject NewUser(string username, string password)
        {
            var user = new JObject
            {
                ["userId"] = NextId(),
                ["username"] = username,
                ["password"] = password,
                ["email"] = null,
                ["avatarId"] = 0,
                ["useFacebookImage"] = false,
                ["facebookId"] = null,
                ["locale"] = "en_US",
                ["payer"] = false,
                ["applications"] = new JArray(1),
                ["abTests"] = new JArray(new JObject { ["name"] = "teamPlayEnabled:0", ["group"] = "1", ["data"] = "" }),
                ["inventory"] = new JArray(),
                ["userProgress"] = new JObject { ["userExperience"] = 0, ["userExperienceLevel"] = 1 },
                ["teamDetails"] = null,
                ["blockedUsers"] = new JArray(),
                ["ranking"] = 1500,
                ["tournamentId"] = -1,
                ["_friends"] = new JArray(),
                ["_wallet"] = new JObject { [Coins.ToString()] = 100, [Ink.ToString()] = 200, [Chips.ToString()] = 50 },
                ["_stats"] = new JObject(),
                ["_achievements"] = new JObject(),
            };
            Users.Add(user);
            return user;
        }

        public JObject UserById(long id) { return Users.FirstOrDefault(u => (long)u["userId"] == id); }

        public JObject UserByName(string name)
        {
            return name == null ? null : Users.FirstOrDefault(u => string.Equals((string)u["username"], name.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public JObject SessionUser(long userId, string session)
        {
            JObject user = UserById(userId);
            return user != null && session != null && (string)user["session"] == session ? user : null;
        }

        /// <summary>
        /// The public profile (RuzzleUser) of a user.
        /// </summary>
        public JObject Public(JObject user, int language = 0)
        {
            if (user == null) return new JObject { ["userId"] = -1 };
            return new JObject
            {
                ["userId"] = user["userId"],
                ["username"] = user["username"],
                ["avatarId"] = user["avatarId"],
                ["facebookId"] = user["facebookId"],
                ["useFacebookImage"] = user["useFacebookImage"],
                ["ranking"] = Stats(user, language)["ranking"],
                ["userProgress"] = user["userProgress"].DeepClone(),
                ["teamDetails"] = user["teamDetails"].DeepClone(),
            };
        }

        public long Balance(JObject user, int currency)
        {
            return (long?)user["_wallet"][currency.ToString()] ?? 0;
        }

        public void Credit(JObject user, int currency, long amount)
        {
            user["_wallet"][currency.ToString()] = Balance(user, currency) + amount;
        }

        public void AddInventory(JObject user, string name, int count = 1)
        {
            var items = (JArray)user["inventory"];
            JObject item = items.Children<JObject>().FirstOrDefault(i => (string)i["name"] == name);
            if (item == null) items.Add(new JObject { ["name"] = name, ["count"] = count });
            else item["count"] = (int)item["count"] + count;
        }

        /// <summary>
        /// The head-to-head statistics (UserStatistic, type 0) of a user in a language.
        /// </summary>
        public JObject Stats(JObject user, int language)
        {
            var all = (JObject)user["_stats"];
            var stats = all[language.ToString()] as JObject;
            if (stats == null)
            {
                stats = new JObject
                {
                    ["userId"] = user["userId"], ["language"] = language, ["type"] = 0,
                    ["ranking"] = 1500, ["bestRanking"] = 1500,
                    ["rankingOverTime"] = new JArray(new JObject { ["ranking"] = 1500, ["timestamp"] = Now }),
                    ["subsetOfRankingOverTime"] = new JArray(new JObject { ["ranking"] = 1500, ["timestamp"] = Now }),
                    ["bestScoreInRound"] = 0, ["mostWordsInRound"] = 0, ["bestScoreInMatch"] = 0,
                    ["matchesPlayed"] = 0, ["won"] = 0, ["lost"] = 0, ["draw"] = 0,
                    ["longestWord"] = "", ["bestWord"] = "", ["bestWordScore"] = 0,
                    ["mostGamesWonAgainstOpponent"] = 0, ["swipeDistance"] = 0,
                    ["winningStreak"] = 0, ["currentWinningStreak"] = 0,
                    ["accuracy"] = 0.0, ["creativity"] = 0.0, ["speed"] = 0.0,
                    ["_opponents"] = new JObject(), ["_words"] = 0,
                };
                all[language.ToString()] = stats;
            }
            return stats;
        }
        #endregion

        #region Games
        /// <summary>
        /// A game of three rounds with fresh boards; player2 null waits for a random opponent.
        /// </summary>
        public JObject NewGame(JObject player1, JObject player2, int language, int type, int state)
        {
            long id = NextId();
            var rounds = new JArray();
            for (int i = 0; i < 3; i++)
            {
                rounds.Add(new JObject
                {
                    ["gameId"] = id, ["round"] = i, ["board"] = Words.NewBoard(language),
                    ["player1Moves"] = "", ["player2Moves"] = "", ["player1MoveTimes"] = "", ["player2MoveTimes"] = "",
                    ["player1Done"] = false, ["player2Done"] = false, ["player1Score"] = 0, ["player2Score"] = 0,
                });
            }
            var game = new JObject
            {
                ["id"] = id, ["applicationId"] = 1, ["type"] = type, ["language"] = language, ["dictionaryVersion"] = 1,
                ["state"] = state, ["round"] = 0, ["rounds"] = rounds,
                ["player1Score"] = 0, ["player2Score"] = 0, ["lastUpdated"] = Now,
                ["chatConversation"] = new JObject { ["messages"] = new JArray() },
                ["_p1"] = player1["userId"], ["_p2"] = player2 == null ? -1 : (long)player2["userId"],
            };
            Games.Add(game);
            return game;
        }

        public JObject GameById(long id) { return Games.FirstOrDefault(g => (long)g["id"] == id); }

        public bool IsIn(JObject game, JObject user)
        {
            long id = (long)user["userId"];
            return (long)game["_p1"] == id || (long)game["_p2"] == id;
        }

        /// <summary>
        /// The game as the client reads it, with both players' current profiles.
        /// </summary>
        public JObject GameOut(JObject game)
        {
            var copy = (JObject)game.DeepClone();
            int language = (int)game["language"];
            copy["player1User"] = Public(UserById((long)game["_p1"]), language);
            copy["player2User"] = Public(UserById((long)game["_p2"]), language);
            return copy;
        }
        #endregion
    }
}
