// Stands in for the game server's tournaments and team play: teams, leagues, team games with
// bets, team chat and rewards.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Teams
    {
        public const int TournamentRunning = 1, TournamentFinished = 2;
        // A team's privacy: 1 is open to all, 0 by invitation; a team is full at 6, as the client counts.
        const int Open = 1, MaxMembers = 6, Divisions = 4;
        // A tournament week and a league season last a week, or GAME_WEEK_SECONDS when set.
        static readonly long Week = (long.TryParse(Environment.GetEnvironmentVariable("GAME_WEEK_SECONDS"), out long seconds) && seconds > 0 ? seconds : 7L * 24 * 3600) * 1000;
        // The first three places' coins: the winner gets 100, as the client's standings tell.
        static readonly int[] s_rewards = { 100, 50, 25 };

        public static void Register(Dictionary<string, Func<Call, JToken>> routes)
        {
            routes["tournament/playRound"] = PlayTournamentRound;
            routes["tournament/claimPrice"] = ClaimTournamentPrice;
            routes["team/readTeam"] = c => Result(c, TeamById(c.State, c.Long("teamId")));
            routes["team/readLeague"] = ReadLeague;
            routes["team/requestAvailableTeams"] = c => Found(c, t => (int)t["privacy"] == Open && (int)t["language"] == c.Int("gameLanguage") && t["_members"].Count() < MaxMembers);
            routes["team/findTeam"] = c => Found(c, t => ((string)t["name"]).IndexOf(c.Str("teamName") ?? "", StringComparison.OrdinalIgnoreCase) >= 0);
            routes["team/createTeam"] = CreateTeam;
            routes["team/updateTeam"] = UpdateTeam;
            routes["team/joinTeam"] = JoinTeam;
            routes["team/leaveTeam"] = c => { Leave(c.State, c.Me); return Result(c, null); };
            routes["team/kickFromTeam"] = KickFromTeam;
            routes["team/resignCaptain"] = ResignCaptain;
            routes["team/inviteUser"] = InviteUser;
            routes["team/sendChatMessage"] = SendChatMessage;
            routes["team/requestTeamGame"] = RequestTeamGame;
            routes["team/acceptTeamGame"] = AcceptTeamGame;
            routes["team/playRound"] = PlayTeamRound;
            routes["team/claimLeaguePrice"] = ClaimLeaguePrice;
        }

        #region Tournaments
        /// <summary>
        /// The running weekly tournament; an ended one is finished and the next one started, with
        /// the server's players taking part.
        /// </summary>
        static JObject Current(State state)
        {
            JObject current = state.Tournaments.LastOrDefault();
            if (current != null && (int)current["state"] == TournamentRunning && State.Now < (long)current["startDate"] + Week) return current;
            if (current != null) current["state"] = TournamentFinished;
            current = new JObject { ["tournamentId"] = state.NextId(), ["startDate"] = State.Now, ["duration"] = Week, ["state"] = TournamentRunning, ["_scores"] = new JObject(), ["_claimed"] = new JArray() };
            foreach (JObject bot in state.Users.Where(u => u["_bot"] != null)) current["_scores"][bot["userId"].ToString()] = state.Random.Next(100, 900);
            state.Tournaments.Add(current);
            return current;
        }

        /// <summary>
        /// The tournament as the client reads it: participants by score, with their reward.
        /// </summary>
        static JObject TournamentOut(State state, JObject tournament)
        {
            var copy = (JObject)tournament.DeepClone();
            var ranked = ((JObject)tournament["_scores"]).Properties().OrderByDescending(p => (int)p.Value).ToList();
            copy["participants"] = new JArray(ranked.Select((p, i) => new JObject
            {
                ["user"] = state.Public(state.UserById(long.Parse(p.Name))),
                ["stats"] = new JObject { ["score"] = p.Value, ["dailyScore"] = tournament["_daily"]?[p.Name] ?? 0, ["oldPosition"] = -1 },
                ["reward"] = new JObject { ["amount"] = i < s_rewards.Length ? s_rewards[i] : 20 },
            }));
            copy["status"] = "OK";
            return copy;
        }

        /// <summary>
        /// A finished tournament the user has not claimed yet, else the running one once the
        /// user has played in it; none before that (the client then offers to join).
        /// </summary>
        public static JObject TournamentFor(State state, JObject user)
        {
            JObject current = Current(state);
            string id = user["userId"].ToString();
            JObject unclaimed = state.Tournaments.FirstOrDefault(t => (int)t["state"] == TournamentFinished && t["_scores"][id] != null && !t["_claimed"].Any(x => (string)x == id));
            if (unclaimed == null && current["_scores"][id] == null) return null;
            return TournamentOut(state, unclaimed ?? current);
        }

        /// <summary>
        /// Enters the running tournament (a tournamentId of -1 or an old one). A player's score is
        /// the sum of each day's best round, as the client counts it.
        /// </summary>
        static JToken PlayTournamentRound(Call c)
        {
            JObject me = c.Me, tournament = Current(c.State);
            string id = me["userId"].ToString();
            string today = DateTime.UtcNow.ToString("yyyyMMdd");
            if ((string)tournament["_day"] != today) { tournament["_day"] = today; tournament["_daily"] = new JObject(); }
            int best = (int?)tournament["_daily"][id] ?? 0, score = c.Int("score");
            var scores = (JObject)tournament["_scores"];
            scores[id] = ((int?)scores[id] ?? 0) + Math.Max(0, score - best);
            tournament["_daily"][id] = Math.Max(best, score);
            me["tournamentId"] = tournament["tournamentId"];
            Games.Gain(c.State, me, c.Int("xpGained"));
            c.State.Credit(me, State.Ink, c.Int("inkGained"));
            return new JObject { ["tournament"] = TournamentOut(c.State, tournament), ["userProgress"] = me["userProgress"].DeepClone() };
        }

        /// <summary>
        /// Pays the reward of the player's place in a finished tournament once; the answer holds
        /// the running tournament in its tournament field, with the player entered (the client
        /// then plays its rounds as a participant's).
        /// </summary>
        static JToken ClaimTournamentPrice(Call c)
        {
            JObject me = c.Me;
            string id = me["userId"].ToString();
            JObject done = c.State.Tournaments.FirstOrDefault(t => (long)t["tournamentId"] == c.Long("tournamentId") && (int)t["state"] == TournamentFinished);
            if (done != null && done["_scores"][id] != null && !done["_claimed"].Any(x => (string)x == id))
            {
                var participants = (JArray)TournamentOut(c.State, done)["participants"];
                JToken mine = participants.First(p => p["user"]["userId"].ToString() == id);
                c.State.Credit(me, State.Coins, (long)mine["reward"]["amount"]);
                ((JArray)done["_claimed"]).Add(id);
            }
            JObject current = Current(c.State);
            me["tournamentId"] = current["tournamentId"];
            current["_scores"][id] = current["_scores"][id] ?? 0;
            JObject answer = TournamentOut(c.State, current);
            answer["tournament"] = TournamentOut(c.State, current);
            return answer;
        }
        #endregion

        #region Teams and leagues
        static JObject TeamById(State state, long id)
        {
            JObject team = state.Teams.FirstOrDefault(t => (long)t["teamId"] == id);
            if (team == null) throw new ServerError("entity not found", "no team " + id);
            return team;
        }

        static JObject MyTeam(Call c)
        {
            long id = (long?)(c.Me["teamDetails"] as JObject)?["teamId"] ?? 0;
            return id > 0 ? TeamById(c.State, id) : null;
        }

        static JObject Stats() { return new JObject { ["score"] = 0, ["position"] = 0, ["oldPosition"] = 0, ["played"] = 0, ["won"] = 0, ["lost"] = 0, ["equal"] = 0 }; }

        /// <summary>
        /// The league of a division, made on first use with teams of the server's players; an
        /// ended season is archived for its rewards and a new one started.
        /// </summary>
        static JObject League(State state, int division)
        {
            JObject league = state.Leagues.FirstOrDefault(l => (int)l["division"] == division);
            if (league == null)
            {
                league = new JObject { ["leagueId"] = division, ["division"] = division, ["promoteLimit"] = 2, ["demoteLimit"] = 2, ["startDate"] = State.Now, ["duration"] = Week };
                state.Leagues.Add(league);
                // The server's players' teams start in the first division.
                var bots = state.Users.Where(u => u["_bot"] != null).ToList();
                for (int i = 0; i < (division == 1 ? 3 : 0); i++)
                {
                    JObject team = NewTeam(state, "Team " + bots[i * 3]["username"], i + 1, 0);
                    for (int j = 0; j < 3 && i * 3 + j < bots.Count; j++) Join(state, bots[i * 3 + j], team);
                }
            }
            if (State.Now >= (long)league["startDate"] + Week)
            {
                // The members' rewards go by the places of the season just ended.
                JObject archived = LeagueOut(state, league);
                foreach (JObject team in TeamsOf(state, league)) team["_archived"] = archived;
                archived = LeagueOut(state, league);
                // The first teams of the season go up a division and the last down (4 is the highest).
                var places = archived["teams"].Select(t => (long)t["teamId"]).ToList();
                foreach (JObject team in TeamsOf(state, league).ToList())
                {
                    int place = places.IndexOf((long)team["teamId"]), up = place < (int)league["promoteLimit"] ? 1 : place >= places.Count - (int)league["demoteLimit"] ? -1 : 0;
                    team["_archived"] = archived.DeepClone();
                    team["division"] = team["leagueId"] = Math.Max(1, Math.Min(Divisions, division + up));
                    foreach (JToken id in team["_members"]) state.UserById((long)id)["teamDetails"] = Details(team);
                    team["_claimed"] = new JArray();
                    team["stats"] = Stats();
                    foreach (JProperty member in ((JObject)team["_memberStats"]).Properties()) member.Value = Stats();
                }
                league["startDate"] = State.Now;
            }
            return league;
        }

        static IEnumerable<JObject> TeamsOf(State state, JObject league)
        {
            return state.Teams.Where(t => (long)t["leagueId"] == (long)league["leagueId"]);
        }

        static JObject LeagueOut(State state, JObject league)
        {
            var copy = (JObject)league.DeepClone();
            var teams = TeamsOf(state, league).OrderByDescending(t => (int)t["stats"]["score"]).ToList();
            for (int i = 0; i < teams.Count; i++) teams[i]["stats"]["position"] = i + 1;
            copy["teams"] = new JArray(teams.Select(t => TeamOut(state, t)));
            return copy;
        }

        static JObject NewTeam(State state, string name, int icon, int language)
        {
            var team = new JObject
            {
                ["teamId"] = state.NextId(), ["name"] = name, ["icon"] = icon, ["language"] = language, ["privacy"] = Open, ["captainId"] = 0,
                ["leagueId"] = 1, ["division"] = 1, ["stats"] = Stats(), ["betAmount"] = 0, ["description"] = "",
                ["chatConversation"] = new JObject { ["messages"] = new JArray() }, ["_members"] = new JArray(), ["_memberStats"] = new JObject(),
            };
            state.Teams.Add(team);
            return team;
        }

        static JObject Details(JObject team)
        {
            return new JObject { ["teamId"] = team["teamId"], ["name"] = team["name"], ["icon"] = team["icon"], ["division"] = team["division"] };
        }

        /// <summary>
        /// The team as the client reads it, with each member's profile, statistics and reward.
        /// </summary>
        static JObject TeamOut(State state, JObject team)
        {
            var copy = (JObject)team.DeepClone();
            copy["leagueStats"] = team["stats"].DeepClone();
            // The season reward goes by the team's place in the archived league.
            int position = (team["_archived"]?["teams"] ?? new JArray()).Select(t => (long)t["teamId"]).ToList().IndexOf((long)team["teamId"]);
            copy["members"] = new JArray(team["_members"].Select(id => state.UserById((long)id)).Where(u => u != null).Select(u => new JObject
            {
                ["user"] = state.Public(u, (int)team["language"]),
                ["memberStatistics"] = state.Stats(u, (int)team["language"]).DeepClone(),
                ["stats"] = team["_memberStats"][u["userId"].ToString()]?.DeepClone() ?? Stats(),
                ["reward"] = new JObject { ["currency"] = State.Coins, ["amount"] = position >= 0 && position < s_rewards.Length ? s_rewards[position] : 10 },
                ["claimed"] = team["_claimed"]?.Any(x => (long)x == (long)u["userId"]) ?? false,
            }));
            return copy;
        }

        /// <summary>
        /// A TeamResult: the player, the team and its league, the archived league while its
        /// reward is unclaimed.
        /// </summary>
        static JObject Result(Call c, JObject team)
        {
            var result = new JObject { ["user"] = c.Me.DeepClone(), ["userProgress"] = c.Me["userProgress"].DeepClone(), ["status"] = "OK" };
            if (team != null)
            {
                JObject league = League(c.State, (int)team["division"]);
                result["team"] = TeamOut(c.State, team);
                result["league"] = LeagueOut(c.State, league);
                if (team["_archived"] != null && team["_members"].Any(x => (long)x == (long)c.Me["userId"]) && !team["_claimed"].Any(x => (long)x == (long)c.Me["userId"]))
                    result["archivedLeague"] = team["_archived"].DeepClone();
            }
            return result;
        }

        static JToken Found(Call c, Func<JObject, bool> match)
        {
            League(c.State, 1);
            JObject result = Result(c, null);
            result["teams"] = new JArray(c.State.Teams.Where(match).Select(t => TeamOut(c.State, t)));
            return result;
        }

        static JToken ReadLeague(Call c)
        {
            JObject league = c.State.Leagues.FirstOrDefault(l => (long)l["leagueId"] == c.Long("leagueId"));
            if (league == null) throw new ServerError("entity not found", "no league " + c.Long("leagueId"));
            JObject result = Result(c, MyTeam(c));
            result["league"] = LeagueOut(c.State, League(c.State, (int)league["division"]));
            return result;
        }

        static JToken JoinTeam(Call c)
        {
            JObject team = TeamById(c.State, c.Long("teamId"));
            if (team["_members"].Count() >= MaxMembers && !team["_members"].Any(x => (long)x == (long)c.Me["userId"]))
                throw new ServerError("internal error", "team " + team["teamId"] + " is full");
            Join(c.State, c.Me, team);
            return Result(c, team);
        }

        static void Join(State state, JObject user, JObject team)
        {
            Leave(state, user);
            ((JArray)team["_members"]).Add(user["userId"]);
            team["_memberStats"][user["userId"].ToString()] = Stats();
            if ((long)team["captainId"] == 0) team["captainId"] = user["userId"];
            user["teamDetails"] = Details(team);
        }

        /// <summary>
        /// The captaincy passes to the next member.
        /// </summary>
        static void Leave(State state, JObject user)
        {
            long me = (long)user["userId"];
            foreach (JObject team in state.Teams.Where(t => t["_members"].Any(x => (long)x == me)).ToList())
            {
                foreach (JToken x in team["_members"].Where(x => (long)x == me).ToList()) x.Remove();
                ((JObject)team["_memberStats"]).Remove(me.ToString());
                if ((long)team["captainId"] == me) team["captainId"] = team["_members"].FirstOrDefault() ?? 0;
            }
            user["teamDetails"] = null;
        }

        static string ValidName(State state, JObject sent, JObject team)
        {
            string name = ((string)sent["name"] ?? "").Trim();
            if (name.Length < 3 || name.Length > 24 || state.Teams.Any(t => t != team && string.Equals((string)t["name"], name, StringComparison.OrdinalIgnoreCase)))
                throw new ServerError("invalid teamname", "the name is taken or not 3 to 24 characters: " + name);
            return name;
        }

        static JToken CreateTeam(Call c)
        {
            JObject sent = c.Obj("team");
            League(c.State, 1);
            JObject team = NewTeam(c.State, ValidName(c.State, sent, null), (int?)sent["icon"] ?? 0, (int?)sent["language"] ?? 0);
            team["description"] = sent["description"] ?? "";
            team["privacy"] = sent["privacy"] ?? Open;
            Join(c.State, c.Me, team);
            team["captainId"] = c.Me["userId"];
            return Result(c, team);
        }

        static JObject Captained(Call c, long teamId)
        {
            JObject team = TeamById(c.State, teamId);
            if ((long)team["captainId"] != (long)c.Me["userId"]) throw new ServerError("wrong user", "only the captain may do this");
            return team;
        }

        static JToken UpdateTeam(Call c)
        {
            JObject sent = c.Obj("team");
            JObject team = Captained(c, (long?)sent["teamId"] ?? 0);
            team["name"] = ValidName(c.State, sent, team);
            foreach (string field in new[] { "icon", "description", "privacy" })
            {
                if (sent[field] != null && sent[field].Type != JTokenType.Null) team[field] = sent[field];
            }
            foreach (JToken id in team["_members"]) c.State.UserById((long)id)["teamDetails"] = Details(team);
            return Result(c, team);
        }

        static JToken KickFromTeam(Call c)
        {
            JObject team = Captained(c, c.Long("teamId"));
            JObject member = c.State.UserById(c.Long("memberId"));
            if (member != null && member != c.Me && team["_members"].Any(x => (long)x == (long)member["userId"])) Leave(c.State, member);
            return Result(c, team);
        }

        static JToken ResignCaptain(Call c)
        {
            JObject team = Captained(c, c.Long("teamId"));
            if (!team["_members"].Any(x => (long)x == c.Long("memberId"))) throw new ServerError("entity not found", "no member " + c.Long("memberId"));
            team["captainId"] = c.Long("memberId");
            return Result(c, team);
        }

        /// <summary>
        /// The friend finds a team invite (a game of type 3) among the invites.
        /// </summary>
        static JToken InviteUser(Call c)
        {
            JObject team = MyTeam(c);
            if (team == null) throw new ServerError("entity not found", "the player has no team");
            Games.Invite(c.State, c.Me, c.Long("friendId"), (int)team["language"], Games.TeamInvite);
            return Result(c, team);
        }

        static JToken SendChatMessage(Call c)
        {
            JObject team = TeamById(c.State, c.Long("teamId"));
            if (!team["_members"].Any(x => (long)x == (long)c.Me["userId"])) throw new ServerError("wrong user", "not a member of team " + team["teamId"]);
            ((JArray)team["chatConversation"]["messages"]).Add(new JObject { ["message"] = c.Str("chatMessage"), ["sender"] = c.Me["userId"], ["timeSent"] = State.Now, ["read"] = false });
            return Result(c, team);
        }

        static JToken ClaimLeaguePrice(Call c)
        {
            JObject team = TeamById(c.State, c.Long("teamId"));
            long me = (long)c.Me["userId"];
            if (team["_archived"] != null && team["_members"].Any(x => (long)x == me) && !team["_claimed"].Any(x => (long)x == me))
            {
                JToken mine = TeamOut(c.State, team)["members"].First(m => (long)m["user"]["userId"] == me);
                c.State.Credit(c.Me, State.Coins, (long)mine["reward"]["amount"]);
                ((JArray)team["_claimed"]).Add(me);
            }
            return Result(c, team);
        }
        #endregion

        #region Team games
        /// <summary>
        /// A team game as the client reads it: the opponent's statistics, the odds and the bet.
        /// </summary>
        static JObject TeamGameOut(State state, JObject game)
        {
            JObject copy = state.GameOut(game);
            copy["statistics"] = state.Stats(state.UserById((long)game["_p2"]), (int)game["language"]).DeepClone();
            return copy;
        }

        /// <summary>
        /// Up to three offers against members of other teams, whose rounds are already played;
        /// the odds grow with the opponent's ranking.
        /// </summary>
        static JToken RequestTeamGame(Call c)
        {
            JObject me = c.Me, team = MyTeam(c);
            if (team == null) throw new ServerError("entity not found", "the player has no team");
            int language = c.Int("gameLanguage");
            foreach (JObject old in c.State.Games.Where(g => g["_offer"] != null && (long)g["_p1"] == (long)me["userId"])) old["_declined"] = true;
            var opponents = c.State.Teams.Where(t => t != team).SelectMany(t => t["_members"]).Select(id => c.State.UserById((long)id))
                .Where(u => u != null && u["_bot"] != null).OrderBy(u => c.State.Random.Next()).Take(3).ToList();
            var games = new JArray();
            foreach (JObject opponent in opponents)
            {
                JObject game = c.State.NewGame(me, opponent, language, Games.TeamGame, Games.Pending);
                foreach (JObject round in game["rounds"]) c.State.Words.PlayRound(language, round, "player2", (double)opponent["_skill"]);
                int diff = (int)c.State.Stats(opponent, language)["ranking"] - (int)c.State.Stats(me, language)["ranking"];
                game["odds"] = Math.Round(Math.Max(1.2, Math.Min(3.0, 1.8 + diff / 400.0)), 2);
                game["teamPoolId"] = "pool" + team["division"];
                game["betAmount"] = 0;
                game["_offer"] = true;
                games.Add(TeamGameOut(c.State, game));
            }
            JObject result = Result(c, team);
            result["games"] = games;
            return result;
        }

        /// <summary>
        /// The bet (in chips) is paid when the game is accepted.
        /// </summary>
        static JToken AcceptTeamGame(Call c)
        {
            JObject me = c.Me;
            JObject game = c.State.GameById((long?)c.Obj("game")["id"] ?? 0);
            if (game == null || game["_offer"] == null || (long)game["_p1"] != (long)me["userId"]) throw new ServerError("entity not found", "no team game " + c.Obj("game")["id"]);
            if ((int)game["state"] == Games.Pending)
            {
                int bet = Math.Max(0, c.Int("betAmount"));
                if (c.State.Balance(me, State.Chips) < bet) throw new ServerError("not enough funds", "the bet is " + bet + " chips");
                c.State.Credit(me, State.Chips, -bet);
                game["betAmount"] = bet;
                game["state"] = State.Running;
                game["_team"] = MyTeam(c)?["teamId"];
                foreach (JObject other in c.State.Games.Where(g => g != game && g["_offer"] != null && (long)g["_p1"] == (long)me["userId"] && (int)g["state"] == Games.Pending)) other["_declined"] = true;
            }
            JObject result = Result(c, MyTeam(c));
            result["game"] = TeamGameOut(c.State, game);
            return result;
        }

        static JToken PlayTeamRound(Call c)
        {
            JObject game = Games.ApplyRound(c);
            JObject result = Result(c, MyTeam(c));
            result["game"] = TeamGameOut(c.State, game);
            return result;
        }

        /// <summary>
        /// A finished team game: a won bet times the odds is split as the client's result popup
        /// shows it (the bet back to the player, the rest to the team), and both teams and the
        /// player's member entry get the result (3 points a win, 1 a draw).
        /// </summary>
        public static void Settle(State state, JObject game)
        {
            JObject player = state.UserById((long)game["_p1"]), opponent = state.UserById((long)game["_p2"]);
            int s1 = (int)game["player1Score"], s2 = (int)game["player2Score"], bet = (int)game["betAmount"];
            JObject mine = state.Teams.FirstOrDefault(t => (long?)t["teamId"] == (long?)game["_team"]);
            JObject theirs = state.Teams.FirstOrDefault(t => t["_members"].Any(x => (long)x == (long)opponent["userId"]));
            if (s1 > s2)
            {
                state.Credit(player, State.Chips, bet);
                if (mine != null) mine["betAmount"] = (int)mine["betAmount"] + (int)(bet * (double)game["odds"]) - bet;
            }
            foreach (var (team, user, us, them) in new[] { (mine, player, s1, s2), (theirs, opponent, s2, s1) })
            {
                if (team == null) continue;
                foreach (JToken stats in new[] { team["stats"], team["_memberStats"][user["userId"].ToString()] }.Where(s => s != null))
                {
                    string outcome = us > them ? "won" : us < them ? "lost" : "equal";
                    stats["played"] = (int)stats["played"] + 1;
                    stats[outcome] = (int)stats[outcome] + 1;
                    stats["score"] = (int)stats["score"] + (us > them ? 3 : us == them ? 1 : 0);
                }
            }
        }
        #endregion
    }
}
