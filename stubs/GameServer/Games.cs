// Stands in for the game server's head-to-head games: lists, create, accept, decline, resign,
// read, rounds, chat and practice boards. The server's own players play their round as soon as
// it starts, so a game against them runs to its end.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Games
    {
        public const int Pending = 0, HeadToHead = 0, TeamGame = 2, TeamInvite = 3;
        static readonly string[] s_lists = { "requests", "invites", "games", "finishedGames" };

        public static void Register(Dictionary<string, Func<Call, JToken>> routes)
        {
            routes["game/common/refreshCache"] = RefreshCache;
            routes["game/common/listGames"] = c => List(c.State, c.Me, c.Str("gameListType") ?? "games");
            routes["game/common/createGame"] = CreateGame;
            routes["game/ruzzle/autocreateGame"] = AutoCreateGame;
            routes["game/common/acceptGame"] = AcceptGame;
            routes["game/common/declineGame"] = DeclineGame;
            routes["game/common/readGame"] = c => c.State.GameOut(Mine(c));
            routes["game/common/resignGame"] = ResignGame;
            routes["game/ruzzle/playRound"] = PlayRound;
            routes["game/common/sendChatMessage"] = SendChatMessage;
            routes["game/common/markChatRead"] = MarkChatRead;
            routes["game/ruzzle/practiceBoard"] = c => c.State.Words.NewBoard((int?)c.Obj("game")["language"] ?? 0);
        }

        #region Lists
        /// <summary>
        /// One GameList: requests = invites the user sent, invites = invites to the user (team
        /// invites too), games = running, finishedGames = finished, newest first.
        /// </summary>
        public static JObject List(State state, JObject user, string name)
        {
            long me = (long)user["userId"];
            IEnumerable<JObject> games = state.Games.Where(g => g["_declined"] == null && (int)g["type"] != TeamGame && state.IsIn(g, user));
            switch (name)
            {
                case "requests": games = games.Where(g => (int)g["state"] == Pending && (long)g["_p1"] == me); break;
                case "invites": games = games.Where(g => (int)g["state"] == Pending && (long)g["_p2"] == me); break;
                case "finishedGames": games = games.Where(g => (int)g["state"] == State.Finished).OrderByDescending(g => (long)g["lastUpdated"]).Take(30); break;
                default: games = games.Where(g => (int)g["state"] == State.Running); break;
            }
            return new JObject { ["games"] = new JArray(games.Select(state.GameOut)), ["status"] = "OK" };
        }

        static JToken RefreshCache(Call c)
        {
            var requests = c.Body["requests"] as JArray ?? new JArray();
            var lists = new JArray();
            for (int i = 0; i < s_lists.Length; i++)
            {
                string name = i < requests.Count ? (string)requests[i]["gameListType"] ?? s_lists[i] : s_lists[i];
                lists.Add(List(c.State, c.Me, name));
            }
            var answer = new JObject { ["cacheableGameList"] = lists };
            if (c.Body["includeTournaments"]?.Value<bool>() == true) answer["tournament"] = Teams.TournamentFor(c.State, c.Me);
            return answer;
        }
        #endregion

        #region Create, accept, decline, resign
        static JToken CreateGame(Call c)
        {
            JObject me = c.Me, sent = c.Obj("game");
            int language = (int?)sent["language"] ?? 0;
            long opponentId = (long?)sent["player2User"]?["userId"] ?? -1;
            JObject game;
            if (opponentId == -1)
            {
                // A random opponent: the server's player nearest the requested ranking.
                int wanted = (int?)sent["requestedRanking"] ?? 1500;
                JObject bot = c.State.Users.Where(u => u["_bot"] != null)
                    .OrderBy(u => Math.Abs((int)c.State.Stats(u, language)["ranking"] - wanted) + c.State.Random.Next(150)).First();
                game = c.State.NewGame(me, bot, language, HeadToHead, State.Running);
            }
            else
            {
                game = Invite(c.State, me, opponentId, language, HeadToHead);
            }
            Advance(c.State, game);
            return c.State.GameOut(game);
        }

        /// <summary>
        /// An invite waits in the invitee's invites; the server's players accept at once.
        /// </summary>
        public static JObject Invite(State state, JObject me, long opponentId, int language, int type)
        {
            JObject opponent = state.UserById(opponentId);
            if (opponent == null || opponent == me) throw new ServerError("entity not found", "no user " + opponentId);
            if (((JArray)opponent["blockedUsers"]).Any(t => (long)t == (long)me["userId"])) throw new ServerError("wrong user", "blocked by " + opponent["username"]);
            bool accepts = opponent["_bot"] != null && type != TeamInvite;
            return state.NewGame(me, opponent, language, type, accepts ? State.Running : Pending);
        }

        static JToken AutoCreateGame(Call c)
        {
            var ids = (c.Body["facebookIds"] as JArray ?? new JArray()).Select(t => (string)t).ToList();
            int language = (int?)c.Obj("game")["language"] ?? 0;
            JObject first = null;
            foreach (JObject friend in c.State.Users.Where(u => u["facebookId"] != null && ids.Contains((string)u["facebookId"]) && u != c.Me).ToList())
            {
                JObject game = Invite(c.State, c.Me, (long)friend["userId"], language, HeadToHead);
                first = first ?? game;
            }
            return first == null ? new JObject() : c.State.GameOut(first);
        }

        static JObject Mine(Call c)
        {
            long id = (long?)c.Obj("game")["id"] ?? 0;
            JObject game = c.State.GameById(id);
            if (game == null || !c.State.IsIn(game, c.Me)) throw new ServerError("entity not found", "no game " + id);
            return game;
        }

        static JToken AcceptGame(Call c)
        {
            JObject game = Mine(c);
            if ((int)game["state"] == Pending && (long)game["_p2"] == (long)c.Me["userId"])
            {
                // A team invite is answered by joining the team; the invite itself is then done.
                if ((int)game["type"] == TeamInvite) game["_declined"] = true;
                else game["state"] = State.Running;
                game["lastUpdated"] = State.Now;
            }
            return c.State.GameOut(game);
        }

        static JToken DeclineGame(Call c)
        {
            JObject game = Mine(c);
            if ((int)game["state"] == Pending) game["_declined"] = true;
            return c.State.GameOut(game);
        }

        static JToken ResignGame(Call c)
        {
            JObject game = Mine(c);
            if ((int)game["state"] == State.Running)
            {
                bool p1 = (long)game["_p1"] == (long)c.Me["userId"];
                game["player1Score"] = p1 ? 0 : 300;
                game["player2Score"] = p1 ? 300 : 0;
                game["resignedBy"] = c.Me["userId"];
                Finish(c.State, game);
            }
            return c.State.GameOut(game);
        }
        #endregion

        #region Rounds
        /// <summary>
        /// The round names its game by gameId; a round without it is matched by its board.
        /// A round played twice (a persisted request sent again) changes nothing.
        /// </summary>
        static JToken PlayRound(Call c)
        {
            // The tutorial's round names no game and no board: it comes back as the player's own game, and nothing is kept.
            JObject sent = c.Obj("round");
            if (((long?)sent["gameId"] ?? 0) == 0 && !(sent["board"] is JObject))
                return new JObject { ["game"] = new JObject { ["id"] = 0, ["state"] = State.Running, ["rounds"] = new JArray(sent) }, ["userProgress"] = c.Me["userProgress"].DeepClone() };
            JObject game = ApplyRound(c);
            return new JObject { ["game"] = c.State.GameOut(game), ["userProgress"] = c.Me["userProgress"].DeepClone() };
        }

        public static JObject ApplyRound(Call c)
        {
            JObject me = c.Me, sent = c.Obj("round");
            long gameId = (long?)sent["gameId"] ?? 0;
            string board = (string)sent["board"]?["board"];
            JObject game = c.State.GameById(gameId)
                ?? c.State.Games.FirstOrDefault(g => c.State.IsIn(g, me) && g["rounds"].Any(r => (string)r["board"]["board"] == board));
            if (game == null || !c.State.IsIn(game, me)) throw new ServerError("entity not found", "no game for this round");
            string side = (long)game["_p1"] == (long)me["userId"] ? "player1" : "player2";
            int index = (int?)sent["round"] ?? (int)game["round"];
            var round = (JObject)game["rounds"][Math.Max(0, Math.Min(2, index))];
            if ((int)game["state"] == State.Running && !(bool)round[side + "Done"])
            {
                foreach (string field in new[] { "Moves", "MoveTimes", "Score" }) round[side + field] = sent[side + field];
                round[side + "Done"] = true;
                round["_" + side + "Words"] = sent["wordsInRound"];
                round["_" + side + "Best"] = sent["bestWord"];
                RoundStats(c.State, me, (int)game["language"], sent, side);
                Gain(c.State, me, c.Int("xpGained"));
                c.State.Credit(me, State.Ink, c.Int("inkGained"));
                game["lastUpdated"] = State.Now;
                Advance(c.State, game);
            }
            return game;
        }

        /// <summary>
        /// Experience, and the level it reaches with the rewards of each level passed.
        /// </summary>
        public static void Gain(State state, JObject user, int xp)
        {
            var progress = (JObject)user["userProgress"];
            int experience = (int)progress["userExperience"] + xp;
            progress["userExperience"] = experience;
            int level = (int)progress["userExperienceLevel"], reached = Math.Max(level, state.Levels.Count(min => min <= experience));
            progress["userExperienceLevel"] = reached;
            for (int passed = level + 1; passed <= reached; passed++)
                foreach (JToken reward in state.LevelRewards[passed - 1])
                    state.Credit(user, (int)reward["price"]["currency"], (long)reward["price"]["amount"]);
        }

        static void RoundStats(State state, JObject user, int language, JObject round, string side)
        {
            JObject stats = state.Stats(user, language);
            int score = (int?)round[side + "Score"] ?? 0, words = (int?)round["wordsInRound"] ?? 0;
            stats["bestScoreInRound"] = Math.Max((int)stats["bestScoreInRound"], score);
            stats["mostWordsInRound"] = Math.Max((int)stats["mostWordsInRound"], words);
            stats["swipeDistance"] = (long)stats["swipeDistance"] + ((long?)round["swipeDistance"] ?? 0);
            stats["_words"] = (int)stats["_words"] + words;
            string longest = (string)round["longestWord"] ?? "";
            if (longest.Length > ((string)stats["longestWord"]).Length) stats["longestWord"] = longest;
            if (((int?)round["bestWordScore"] ?? 0) > (int)stats["bestWordScore"])
            {
                stats["bestWord"] = round["bestWord"];
                stats["bestWordScore"] = round["bestWordScore"];
            }
        }

        /// <summary>
        /// The server's players play the current round; when both sides are done the game moves
        /// to the next round, and after the third it is finished.
        /// </summary>
        public static void Advance(State state, JObject game)
        {
            while ((int)game["state"] == State.Running)
            {
                var round = (JObject)game["rounds"][(int)game["round"]];
                foreach (string side in new[] { "player1", "player2" })
                {
                    JObject player = state.UserById((long)game["_p" + side[6]]);
                    if (player != null && player["_bot"] != null && !(bool)round[side + "Done"])
                    {
                        state.Words.PlayRound((int)game["language"], round, side, (double)player["_skill"]);
                        game["lastUpdated"] = State.Now;
                    }
                }
                if (!(bool)round["player1Done"] || !(bool)round["player2Done"]) return;
                game["player1Score"] = game["rounds"].Sum(r => (int)r["player1Score"]);
                game["player2Score"] = game["rounds"].Sum(r => (int)r["player2Score"]);
                if ((int)game["round"] == 2) Finish(state, game);
                else game["round"] = (int)game["round"] + 1;
            }
        }

        /// <summary>
        /// Finishes the game: its winner, and both players' statistics and rankings.
        /// </summary>
        public static void Finish(State state, JObject game)
        {
            game["state"] = State.Finished;
            game["lastUpdated"] = State.Now;
            int s1 = (int)game["player1Score"], s2 = (int)game["player2Score"];
            JObject p1 = state.UserById((long)game["_p1"]), p2 = state.UserById((long)game["_p2"]);
            game["winner"] = s1 == s2 ? 0 : s1 > s2 ? (long)game["_p1"] : (long)game["_p2"];
            if ((int)game["type"] == TeamGame) Teams.Settle(state, game);
            if ((int)game["type"] != HeadToHead || p1 == null || p2 == null) return;
            int language = (int)game["language"];
            JObject a = state.Stats(p1, language), b = state.Stats(p2, language);
            double expected = 1 / (1 + Math.Pow(10, ((int)b["ranking"] - (int)a["ranking"]) / 400.0));
            double result = s1 > s2 ? 1 : s1 < s2 ? 0 : 0.5;
            int change = (int)Math.Round(32 * (result - expected));
            Record(state, p1, a, p2, result, change, s1);
            Record(state, p2, b, p1, 1 - result, -change, s2);
        }

        static void Record(State state, JObject user, JObject stats, JObject opponent, double result, int change, int score)
        {
            string outcome = result == 1 ? "won" : result == 0 ? "lost" : "draw";
            stats["matchesPlayed"] = (int)stats["matchesPlayed"] + 1;
            stats[outcome] = (int)stats[outcome] + 1;
            stats["currentWinningStreak"] = result == 1 ? (int)stats["currentWinningStreak"] + 1 : 0;
            stats["winningStreak"] = Math.Max((int)stats["winningStreak"], (int)stats["currentWinningStreak"]);
            stats["bestScoreInMatch"] = Math.Max((int)stats["bestScoreInMatch"], score);
            int ranking = (int)stats["ranking"] + change;
            stats["ranking"] = ranking;
            stats["bestRanking"] = Math.Max((int)stats["bestRanking"], ranking);
            var history = (JArray)stats["rankingOverTime"];
            history.Add(new JObject { ["ranking"] = ranking, ["timestamp"] = State.Now });
            stats["subsetOfRankingOverTime"] = new JArray(history.Skip(Math.Max(0, history.Count - 10)).Select(t => t.DeepClone()));
            int played = (int)stats["matchesPlayed"];
            // Chances from 0 to 1, as the team help booster reads them: matches won, words a round
            // out of 100, the best match's score out of 1000.
            stats["accuracy"] = Math.Round((double)(int)stats["won"] / played, 2);
            stats["creativity"] = Math.Round(Math.Min(1.0, (double)(int)stats["_words"] / (3 * played) / 100), 2);
            stats["speed"] = Math.Round(Math.Min(1.0, (double)(int)stats["bestScoreInMatch"] / 1000), 2);
            user["ranking"] = ranking;
            var opponents = (JObject)stats["_opponents"];
            string key = opponent["userId"].ToString();
            var against = opponents[key] as JObject;
            if (against == null) opponents[key] = against = new JObject { ["matchesPlayed"] = 0, ["won"] = 0, ["lost"] = 0, ["draw"] = 0, ["language"] = stats["language"], ["type"] = 0 };
            against["matchesPlayed"] = (int)against["matchesPlayed"] + 1;
            against[outcome] = (int)against[outcome] + 1;
            stats["mostGamesWonAgainstOpponent"] = opponents.Properties().Max(p => (int)p.Value["won"]);
        }
        #endregion

        #region Chat
        static JToken SendChatMessage(Call c)
        {
            JObject game = Mine(c);
            string message = (string)c.Obj("game")["chatMessage"];
            if (!string.IsNullOrEmpty(message))
            {
                ((JArray)game["chatConversation"]["messages"]).Add(new JObject { ["message"] = message, ["sender"] = c.Me["userId"], ["timeSent"] = State.Now, ["read"] = false });
                game["lastUpdated"] = State.Now;
            }
            return c.State.GameOut(game);
        }

        static JToken MarkChatRead(Call c)
        {
            JObject game = Mine(c);
            foreach (JToken m in game["chatConversation"]["messages"].Where(m => (long)m["sender"] != (long)c.Me["userId"])) m["read"] = true;
            return new JObject();
        }
        #endregion
    }
}
