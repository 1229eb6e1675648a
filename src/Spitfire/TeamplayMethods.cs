using DavinciConnector;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spitfire {
	public class TeamplayMethods : Methods {

		public static event Action<Team> TeamRefreshedEvent;

		public static event Action<TeamLeague> TeamLeagueRefreshedEvent;

		public static event Action<Game> TeamGameRefreshedEvent;

		public static Team team { get; set; }

		public static TeamLeague teamLeague { get; set; }

		public static TeamGame teamGame { get; set; }

		public static TeamLeague archivedLeague { get; set; }

		public static void Init() {
			Cache.RegisterCacheSerializer(typeof(TeamLeague), new TeamLeagueListCacheSerializer());
			// RequestReadTeamLeague is also listed here, so reading a league fires both the team
			// and the league events. RequestPlayTeamplayRound likewise fires both the team and the
			// game events.
			QueueExecutor.ListenToRequests(OnTeamRefreshed,
				typeof(RequestPlayTeamplayRound),
				typeof(RequestReadTeam),
				typeof(RequestJoinTeam),
				typeof(RequestUpdateTeam),
				typeof(RequestLeaveTeam),
				typeof(RequestKickFromTeam),
				typeof(RequestResignCaptain),
				typeof(RequestReadTeamLeague)
			);
			QueueExecutor.ListenToRequests(OnTeamLeagueRefreshed,
				typeof(RequestReadTeamLeague)
			);
			QueueExecutor.ListenToRequests(OnTeamGameRefreshed, 
				typeof(RequestPlayTeamplayRound),
				typeof(RequestAcceptTeamGame)
			);

			// this is to make sure that the cached player is valid.
			// if the cache was done after a failed request, or could not be updated for some other reason, the cache could be out of sync
			if(TeamplayHelper.IsTeamPlayEnabledAndUnlocked() && TeamplayHelper.IsInTeam()) {
				// The team is cached under the team id, the league under the team's division and
				// the game under the fixed key "teamgame". The league and game can only be found
				// once the team has loaded.
				team = Cache.GetCacheEntry<Team>(UserMethods.Player.teamDetails.teamId);
				// the other data is not nescessary, only the team object contains the team identifier for the cache key
				if(team != null) {
					teamLeague = Cache.GetCacheEntry<TeamLeague>(team.division);
					teamGame = Cache.GetCacheEntry<TeamGame>("teamgame");
				}

			}
		}

		public static void RegisterTeamListener(Action<Team> action) {
			TeamRefreshedEvent += action;
		}

		public static void UnregisterTeamListener(Action<Team> action) {
			TeamRefreshedEvent -= action;
		}

		public static void RegisterTeamGameListener(Action<Game> action) {
			TeamGameRefreshedEvent += action;
		}

		public static void UnregisterTeamGameListener(Action<Game> action) {
			TeamGameRefreshedEvent -= action;
		}

		public static void RegisterTeamLeagueListener(Action<TeamLeague> action) {
			TeamLeagueRefreshedEvent += action;
		}

		public static void UnregisterTeamLeagueListener(Action<TeamLeague> action) {
			TeamLeagueRefreshedEvent -= action;
		}

		/// <summary>
		/// The event always carries the current static team, which may be null after the player was
		/// removed, not the response.
		/// </summary>
		static void OnTeamRefreshed(Type request, Response response) {
			if(TeamRefreshedEvent != null) {
				TeamRefreshedEvent(team);
			}
		}

		static void OnTeamLeagueRefreshed(Type request, Response response) {
			if(TeamLeagueRefreshedEvent != null) {
				TeamLeagueRefreshedEvent(teamLeague);
			}
		}

		static void OnTeamGameRefreshed(Type request, Response response) {
			if(TeamGameRefreshedEvent != null) {
				TeamGameRefreshedEvent(teamGame);
			}
		}

		/// <summary>
		/// The field and the cache entry are both cleared, so Init will not restore the game on the
		/// next start.
		/// </summary>
		public static void ClearTeamGame() {
			teamGame = null;
			Cache.ClearCacheEntry<TeamGame>("teamgame");
		}
		/// <summary>
		/// Updates the with team result. Also updates the player team identifier, in case of failure the player could be kicked.
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="error">Error.</param>
		static void UpdateWithTeamResult(TeamResult result, Error error) {
			// Only a successful reply with a result changes local state; each part of the result
			// (team, game, league, archived league) is applied independently, and a null part
			// leaves the cached value unchanged.
			if(error == null && result != null) {
				if(result.team != null) {
					// Stats are copied from the incoming team onto the current local team before
					// the local reference is replaced.
					if(team != null) {
						// Here I use a helper method to apply all variables from the team to the other. Includes stats etc.
						// this fixes a current Server bug, where a player rating is +1 instead of 0 for team games when switching teams.
						TeamplayHelper.ApplyStatsFromTeamToTeam(result.team, team);
					}

					team = result.team;

					// This will fix a server bug, which does not return any stats for the team
					if(team.stats == null) {
						team.stats = new LeagueStats();
					}

					// this fixes a current bug where a player can create a team but will not be invited as a member by the server
					// this does not fix a bug where server does not send Member object for a player kicked from a team.
					if(!TeamplayHelper.IsPlayerTeamMemberFromTeam(result.team)) {
						UserMethods.Player.teamDetails = null;
						Cache.DoCache(UserMethods.Player);
						team = null;
						teamLeague = null;
					}
					else {
						// The instance returned by DoCache is kept rather than the one passed in,
						// so later changes apply to the cached object.
						team = Cache.DoCache(team);
					}
				}

				if(result.game != null) {
					teamGame = result.game;
					teamGame = Cache.DoCache(teamGame);
				}
				if(result.league != null) {
					teamLeague = result.league;
					teamLeague = Cache.DoCache(teamLeague);

					// The current team's stats overwrite those of its own entry in the league
					// list. This runs after the team step above, so it uses the team as just
					// updated, or skips the loop if the player was removed.
					foreach(Team t in teamLeague.teams) {
						// the league result still returns stats for teams, desoite deprecation of the feature. This simply overwrites what could be 0 values after team changes
						if(team != null && t.teamId == team.teamId) {
							TeamplayHelper.ApplyStatsFromTeamToTeam(team, t);
						}
					}
				}
				if(result.archivedLeague != null) {
					archivedLeague = result.archivedLeague;
				}
			}
		}

		public static void ReadMyTeam(RequestReceiver<Team> receiver = null) {
			if(TeamplayHelper.IsInTeam() == false) {
				return;
			}
			QueueExecutor.QueueRequest(new RequestReadTeam() { 
				teamId = UserMethods.Player.teamDetails.teamId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result.team, error);
					}
				}
			});
		}

		/// <summary>
		/// Unlike ReadMyTeam, this only passes the team to the receiver and leaves the local team
		/// and cache untouched.
		/// </summary>
		public static void ReadTeam(long teamId, RequestReceiver<Team> receiver = null) {
			QueueExecutor.QueueRequest(new RequestReadTeam() { 
				teamId = teamId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					if(receiver != null) {
						receiver(result.team, error);
					}
				}
			});
		}


		public static void RequestTeamGame(RequestReceiver<TeamResult> receiver) {
			if(TeamplayHelper.IsTeamFetched() == false) {
				return;
			}

			QueueExecutor.QueueRequest(new RequestRequestTeamGame() { 
				gameLanguage = team.language
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		/// <summary>
		/// Accepts the game and updates the local cache, so there is less need for network request
		/// </summary>
		/// <param name="game">Game.</param>
		/// <param name="receiver">Receiver.</param>
		public static void AcceptTeamGame(TeamGame game, int betAmount, RequestReceiver<TeamGame> receiver = null) {
			if(TeamplayHelper.IsTeamFetched() == false) {
				return;
			}

			// here we emulate a user accepting the invite, by setting props on the object to what they would have if there was a server response
			CommerceMethods.UpdateChipsLocally(-betAmount);
			game.betAmount = betAmount;
			TeamplayHelper.AddPlayerToTeamGame(game);
			teamGame = game;
			teamGame = Cache.DoCache(teamGame);

			QueueExecutor.QueueRequest(new RequestAcceptTeamGame() { 
				game = game,
				betAmount = betAmount
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result.game, error);
					}
				}
			});
		}

		/// <summary>
		/// plays the teamplay round and updates the cached TeamGame object with the new information
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="reciever">Reciever.</param>
		public static void PlayTeamplayRound(GameRoundResult result, RequestReceiver<TeamGame> reciever) {
			// before the request finishes we set some info locally, that way we can optimize away some requests
			// it is useful to do it before sending the request, in case the player closes the app before request finishes

			// we emulate user experience
			UserMethods.Player.userProgress.userExperienceLevel = UserMethods.WillLevelUp(result.Experience) ? 
			                                                       UserMethods.GetCurrentLevelNumber() + 1 : 
			                                                       UserMethods.GetCurrentLevelNumber();
			UserMethods.Player.userProgress.userExperience += result.Experience;

			// teamGame must already be set, from the cache or an accepted game, before a round is
			// played; CurrentRound is read from it without a null check.
			GameRound round = teamGame.CurrentRound;
			round.swipeDistance = result.SwipeDistance;
			round.wordsInRound = result.Moves.Count;
			round.longestWord = result.LongestWord;
			round.bestWord = result.BestWord;
			round.bestWordScore = result.BestWordScore;
			round.xpGained = result.Experience;
			round.inkGained = result.Ink;
			round.player1Moves = GameHelper.EncodeMoves(result.Moves);
			round.player1MoveTimes = GameHelper.EncodeMoveTimes(result.Moves);
			// yes, we set player 1 because we play the same number all the time, for teamplay. the sever reports otherwise, and display differs for player. But we saves a parse of the team response
			round.player1Done = true;
			round.player1Score = result.Score;
			round.languageId = FilePersistantManager.GetCurrentLanguage();
			round.Game = teamGame;

			// When the opponent has already finished this round, the game is advanced locally so
			// the cached copy matches what the server would return without waiting for a reply.
			// The round number is capped at 2 and state set to 2. For example, finishing round 2
			// moves it to 3, which is clamped back to 2 with state 2. Otherwise only the round
			// object is changed and the game is not re-cached here.
			if(round.OpponentDone == true) {
				// in a response, the round is 1 ahead of what it should be
				teamGame.round++;
				teamGame.UpdateRounds();
				if(teamGame.round > 2) {
					teamGame.round = 2;
					teamGame.state = GameState.FINISHED;
				}
				teamGame = Cache.DoCache(teamGame);
			}

			QueueExecutor.QueueRequest(new RequestPlayTeamplayRound() {
				round = round,
				xpGained = round.xpGained,
				inkGained = round.inkGained
			}, (TeamResult teamResult, Error error) => {
				if(error != null) {
					if(reciever != null) {
						reciever(null, error);
					}
				}
				else {
					UpdateWithTeamResult(teamResult, error);
					if(reciever != null) {
						reciever(teamResult.game, error);
					}
				}
			});
		}

		public static void RequestAvailableTeams(int gameLanguage, int ranking, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestRequestAvailableTeams() {
				gameLanguage = gameLanguage,
				ranking = ranking
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}


		public static void JoinTeam(long teamId, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestJoinTeam() {
				teamId = teamId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					// The player's teamDetails are taken from the reply and cached before
					// UpdateWithTeamResult runs, because that step checks membership against the
					// player.
					UserMethods.Player.teamDetails = result.user.teamDetails;
					Cache.DoCache(UserMethods.Player);
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		/// <summary>
		/// Only the first id is tried; First throws InvalidOperationException on an empty list.
		/// </summary>
		public static void AutoJoinTeam(List<long> teamIds, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestJoinTeam() {
				teamId = teamIds.First()
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UserMethods.Player.teamDetails = result.user.teamDetails;
					Cache.DoCache(UserMethods.Player);
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void LeaveTeam(long teamId, RequestReceiver<TeamResult> receiver) {
			// Local team state is cleared before the request is sent, so the player counts as
			// teamless even while the leave is still pending. On success the server's teamDetails
			// replace the null and the team game is cleared.
			UserMethods.Player.teamDetails = null;
			Cache.DoCache(UserMethods.Player);
			team = null;
			teamLeague = null;
			archivedLeague = null;
			QueueExecutor.QueueRequest(new RequestLeaveTeam() {
				teamId = teamId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UserMethods.Player.teamDetails = result.user.teamDetails;
					Cache.DoCache(UserMethods.Player);
					ClearTeamGame();
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void FindTeam(string teamName, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestFindTeam() {
				teamName = teamName
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void ReadMyLeague(RequestReceiver<TeamLeague> receiver = null) {
			if(TeamplayHelper.IsTeamFetched() == false) {
				return;
			}
			// A leagueId of -1 is treated as having no league, and no request is made.
			if(team.leagueId == -1) {
				return;
			}
			QueueExecutor.QueueRequest(new RequestReadTeamLeague() {
				leagueId = team.leagueId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result == null ? null : result.league, error);
					}
				}
			});
		}

		/// <summary>
		/// The league is handed to the receiver only; local league state and events are not updated
		/// from this reply.
		/// </summary>
		public static void ReadLeague(long leagueId, RequestReceiver<TeamLeague> receiver = null) {
			QueueExecutor.QueueRequest(new RequestReadTeamLeague() {
				leagueId = leagueId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					if(receiver != null) {
						receiver(result == null ? null : result.league, error);
					}
				}
			});
		}

		public static void CreateTeam(Team team, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestCreateTeam() {
				team = team
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UserMethods.Player.teamDetails = result.user.teamDetails;
					Cache.DoCache(UserMethods.Player);
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void UpdateTeam(Team team, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestUpdateTeam() {
				team = team
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void KickFromTeam(long teamId, long memberId, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestKickFromTeam() {
				teamId = teamId,
				memberId = memberId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void ResignCaptain(long teamId, long memberId, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestResignCaptain() {
				teamId = teamId,
				memberId = memberId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					UpdateWithTeamResult(result, error);
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void InviteToTeam(long friendId, RequestReceiver<TeamResult> receiver) {
			QueueExecutor.QueueRequest(new RequestInviteUser() {
				friendId = friendId
			}, (TeamResult result, Error error) => {
				if(error != null) {
					if(receiver != null) {
						receiver(null, error);
					}
				}
				else {
					if(receiver != null) {
						receiver(result, error);
					}
				}
			});
		}

		public static void SendTeamChatMessage(long teamId, string message) {
			QueueExecutor.QueueRequest(new RequestSendTeamChatMessage() {
				teamId = teamId,
				chatMessage = message
			}, (TeamResult result, Error error) => {
				if(error != null) {
				}
				else {
					// teams that have been cached will have updated their chats, which will make the user team's chat non-null
					UpdateWithTeamResult(result, error);
				}
			});
		}

		public static void ClaimLeaguePrice() {
			if(team == null) {
				return;
			}
			// claim the past season results by making an optimization
			archivedLeague = null;
			QueueExecutor.QueueRequest(new RequestClaimTeamLeaguePrice() {
				teamId = team.teamId
			}, (TeamResult result, Error error) => {
				if(error != null) {
				}
				else {
					// Without this, UpdateWithTeamResult would store the archived league again
					// from the reply.
					result.archivedLeague = null;
					UpdateWithTeamResult(result, error);
				}
			});
		}

		public static void MarkTeamChatRead(long teamChat, DateTime lastReadDate) {
			// The last-read time is stored as Unix time text under the single key "TeamChat", so a
			// later call replaces the earlier value.
			PlayerPrefs.SetString("TeamChat", CommonHelper.ToUnixTime(lastReadDate).ToString());
		}
	}

	/// <summary>
	/// Leagues are cached as a list of team cache identifiers, and each team is cached as its own
	/// entry, so teams are shared with the team cache rather than embedded.
	/// </summary>
	public class TeamLeagueListCacheSerializer : CacheSerializer {

		public Dictionary<string, object> Serialize(CachedResponse respons, Cache cache) {
			TeamLeague response = (TeamLeague)respons;
			Dictionary<string, object> dict = new Dictionary<string, object>();
			List<object> teams = new List<object>();
			// allow team cache to store each team
			foreach(Team team in response.teams) {
				cache.DoCache(team);
				teams.Add(team.CacheIdentifier);
			}
			dict["cacheKey"] = response.cacheKey;
			dict["teamplayCacheKeys"] = teams;
			dict["division"] = response.division;
			dict["promoteLimit"] = response.promoteLimit;
			dict["demoteLimit"] = response.demoteLimit;
			dict["startDate"] = response.startDate;
			dict["duration"] = response.duration;
			return dict;
		}

		public CachedResponse DeSerialize(Dictionary<string, object> dict, Cache cache) {
			TeamLeague response = new TeamLeague();
			response.teams = new List<Team>();
			// Keys come back as a JArray after loading from JSON but as a List while still in
			// memory, so both forms are accepted.
			List<object> teams = dict["teamplayCacheKeys"] is JArray ? ((JArray)dict["teamplayCacheKeys"]).ToObject<List<object>>() : (List<object>)dict["teamplayCacheKeys"];
			response.cacheKey = (string)dict["cacheKey"];
			response.division = Convert.ToInt32(dict["division"]);
			response.promoteLimit = Convert.ToInt32(dict["promoteLimit"]);
			response.demoteLimit = Convert.ToInt32(dict["demoteLimit"]);
			response.startDate = Convert.ToInt64(dict["startDate"]);
			response.duration = Convert.ToUInt64(dict["duration"]);
			foreach(string cacheKey in teams) {
				// tries to get the cached team
				Team t = cache.GetCacheEntry<Team>(cacheKey);
				// Teams missing from the cache are skipped with a warning, so a restored league
				// can hold fewer teams than it was saved with.
				if(t == null) {
					Debug.LogWarning("A team with teamId " + cacheKey + " was not found in the cache");
					continue;
				}
				response.teams.Add(t);
			}
			return response;
		}
	}
}
