using System;
using System.Collections;
using System.Collections.Generic;
using DavinciConnector;

using CommonSerializer;

namespace Spitfire
{
	/// <summary>
	/// Client methods for tournaments. 
	/// This class is the de-facto semantic authority for retrieving tournaments and player leaderboards.
	/// </summary>
	public class TournamentMethods : Methods
	{
		/// <summary>
		/// Gets or sets the active tournament instance that was last retrieved.
		/// </summary>
		public static Tournament tournament { get; set; }

		/// <summary>
		/// Gets or sets the daily leaderboard of all tournament participants, sorted by current_day_score in decreasing order.
		/// </summary>
		public static List<TournamentParticipant> dailyLeaderboard { get; set; }

		/// <summary>
		/// Gets or sets the weekly leaderboard of all tournament participants, sorted by tournament_score in decreasing order.
		/// </summary>
		public static List<TournamentParticipant> weeklyLeaderboard { get; set; }

		/// <summary>
		/// Occurs when [tournament refreshed event].
		/// </summary>
		public static event Action<Tournament> TournamentRefreshedEvent;

		/// <summary>
		/// Initializes this instance.
		/// We only initialize the current running tournament as we don't need historical tournaments in the cache.
		/// </summary>
		public static void Init()
		{
			// we want to know when the tournament has been refreshed so we can update the client
			QueueExecutor.ListenToRequests(OnTournamentRefreshed,
			                               typeof(RequestPlayTournamentRound),
			                               typeof(RequestRefreshCache),
			                               typeof(RequestClaimTournamentPrice));

			// The lists are created once and refilled in place, so references held by callers stay
			// current.
			dailyLeaderboard = new List<TournamentParticipant>();
			weeklyLeaderboard = new List<TournamentParticipant>();

			// Get currently running tournament
			if (UserMethods.Player != null)
			{
				// The tournament is taken from the cache only, with no server call. It may be
				// null, and UpdateLeaderboards then leaves both lists empty.
				tournament = Cache.GetCacheEntry<Tournament>(UserMethods.Player.tournamentId);

				UpdateLeaderboards();
			}
		}

		/// <summary>
		/// Gets the tournament with the given id from Cache. If the cache doesn't have the tournament, return null.
		/// </summary>
		/// <param name='tournamentId'>
		/// Tournament identifier.
		/// </param>
		/// <remarks>
		/// This method does not leverate the server, and relies completely on the contents of the cache being up to date.
		/// </remarks>
		public static Tournament GetTournamentsFromCache(long tournamentId)
		{
			// Replaces the current tournament and the leaderboards, even when the cache has no
			// entry and returns null.
			tournament = Cache.GetCacheEntry<Tournament>(tournamentId);

			UpdateLeaderboards();

			return tournament;
		}

		/// <summary>
		/// Raises the tournament refreshed event.
		/// </summary>
		/// <param name="response">Response.</param>
		private static void OnTournamentRefreshed(Type request, Response response)
		{
			// Fires for a round played, a cache refresh or a prize claim. It passes the tournament
			// held at that moment.
			if (TournamentRefreshedEvent != null)
				TournamentRefreshedEvent(tournament);
		}

		/// <summary>
		/// Registers a delegate to handle Tournament Refresh events.
		/// </summary>
		public static void RegisterListener(Action<Tournament> action)
		{
			TournamentRefreshedEvent += action;
		}

		/// <summary>
		/// Both lists hold the same participant objects as tournament.participants, only in a
		/// different order. List.Sort is not stable, so tied scores may change order between calls.
		/// </summary>
		public static void UpdateLeaderboards()
		{
			if(tournament != null && tournament.participants != null)
			{
				// Sort the leaderboard
				dailyLeaderboard.Clear();
				// If tournament is null, both lists keep their old contents.
				dailyLeaderboard.AddRange(tournament.participants);
				dailyLeaderboard.Sort(new TournamentParticipantDailyComparer());
				
				weeklyLeaderboard.Clear();
				weeklyLeaderboard.AddRange(tournament.participants);
				weeklyLeaderboard.Sort(new TournamentParticipantWeeklyComparer());
			}
		}

		/// <summary>
		/// Plays a round in the tournament. Will call back the reciever method when done with the
		/// gameResponse being null if the round was not the last one.
		/// </summary>
		/// <param name="result">Result from the round</param>
		/// <param name="reciever">Method to call, takes a GameResponse and an Error</param>
		public static void PlayTournamentRound(GameRoundResult result, RequestReceiver<GameResponse> reciever)
		{
			// Create game round
			GameRound round = new GameRound();
			
			// Set swipe distance
			round.swipeDistance = result.SwipeDistance;
			
			// Set number of moves
			round.wordsInRound = result.Moves.Count;
			
			// Set longest word
			round.longestWord = result.LongestWord;
			
			// Set best word played
			round.bestWord = result.BestWord;
			
			// Set score of best word
			round.bestWordScore = result.BestWordScore;
			
			// Set XP
			round.xpGained = result.Experience;
			
			// Set Ink
			round.inkGained = result.Ink;
			
			// Set player words
			round.player1Moves = GameHelper.EncodeMoves(result.Moves);
			
			// Set player time per word
			round.player1MoveTimes = GameHelper.EncodeMoveTimes(result.Moves);
			
			// Set player as done
			round.player1Done = true;
			
			// Set game result to session round result.
			round.player1Score = result.Score;
			
			// Set language id to session round language.
			round.languageId = FilePersistantManager.GetCurrentLanguage();

			// -1 is sent when no tournament is known.
			long currentTournamentId = -1;
			
			if(tournament != null)
			{
				currentTournamentId = tournament.tournamentId;
				
				// Find the player in the participant list
				int index = tournament.participants.FindIndex(item => item.user.userId == UserMethods.Player.userId);
				
				// Is the score better than today's?
				TournamentParticipant myScoreOnTournamentDay = index >= 0 ? tournament.participants[index] : null;
				
				// Only a better score than today's best replaces it. Equal or lower scores leave
				// the cache unchanged.
				if(myScoreOnTournamentDay != null && myScoreOnTournamentDay.stats.dailyScore < result.Score)
				{
					// Update score
					myScoreOnTournamentDay.stats.score -= myScoreOnTournamentDay.stats.dailyScore;
					myScoreOnTournamentDay.stats.dailyScore = result.Score;
					myScoreOnTournamentDay.stats.score += result.Score;
					
					// Recache the tournament
					Cache.DoCache(tournament);
					
					// Resort the leaderboard
					UpdateLeaderboards();
				}
			}
			else
			{
				// A local tournament with id -1, so the player sees themselves on a board before
				// the server replies.
				Tournament currentTournament = new Tournament 
				{ 
					tournamentId = -1, 
					startDate = CommonMethods.timeStamp,
					participants = new List<TournamentParticipant>()
				};

				// The tournament is set and sorted before it is cached, so listeners and the cache
				// see the same object.
				currentTournament.participants.Add(TournamentHelper.CreateParticipantFromScore(UserMethods.Player, result.Score));

				tournament = currentTournament;
				
				UpdateLeaderboards();

				// Recache the tournament
				Cache.DoCache(tournament);
			}

			// The request is queued after the local update, so the board already shows the new
			// score.
			QueueExecutor.QueueRequest<GameResponse>(new RequestPlayTournamentRound()
			{
				round = round,
				tournamentId = currentTournamentId,
				score = result.Score,
				xpGained = round.xpGained,
				inkGained = round.inkGained,
			},
			(GameResponse gameResponse, Error error) =>
			{
				// On error, the receiver gets the error and the local update stays as it is.
				if (error != null)
				{
					reciever(null, error);
				}
				else
				{
					// If a tournament was created from server, re-set/recache it
					if(gameResponse != null && gameResponse.tournament != null)
					{
						// The server tournament replaces the local one, including the -1
						// placeholder.
						tournament = gameResponse.tournament;
						Cache.DoCache(gameResponse.tournament);
						UpdateLeaderboards();
					}
					
					// Dispatch message
					reciever(gameResponse, error);
				}
			});
		}

		/// <summary>
		/// Claim tournament price. Figures out current user's position in the leaderboard, claims the associated award,
		/// and returns the new tournament state object. See Claim flow in next tournament proposal.
		/// </summary>
		/// <param name="reciever">Completion handler for the request.</param>
		public static void ClaimTournamentPrice(RequestReceiver<Tournament> reciever)
		{
			// Update the wallet amount in cache, from tournament being won (optimistic update)
			CommerceWallet currentWallet = CommerceMethods.GetCachedCommerceWalletCoins();
			// The wallet is credited before the request is sent, using the reward at the player's
			// weekly placement. An error response takes the credit back.
			var claimedReward = weeklyLeaderboard[TournamentHelper.GetMeWeeklyPlacement()].reward.amount;
			currentWallet.amount += claimedReward;
			
			// Notify about wallet stuff
			Cache.DoCache(currentWallet);
			// Tells listeners that the wallet changed, as if a balance request had returned.
			CommerceMethods.OnWalletUpdated(typeof(RequestGetBalance), currentWallet);

			long tournamentId = -1;
			
			if(tournament != null)
			{
				tournamentId = tournament.tournamentId;
			}
			
			QueueExecutor.QueueRequest<Tournament>(new RequestClaimTournamentPrice()
			{
				tournamentId = tournamentId
			},
			(Tournament newTournament, Error error) =>
			{
				if (error != null)
				{
					CommerceWallet wallet = CommerceMethods.GetCachedCommerceWalletCoins();
					wallet.amount -= claimedReward;
					Cache.DoCache(wallet);
					CommerceMethods.OnWalletUpdated(typeof(RequestGetBalance), wallet);
					reciever(null, error);
				}
				else
				{
					// The reply's nested tournament becomes the current tournament, then it is
					// sorted and cached.
					tournament = newTournament.tournament;
					UpdateLeaderboards();
					Cache.DoCache(newTournament.tournament);
                    
                    reciever(tournament, error);
				}
			});
		}

		/// <summary>
		/// Comparer class for sorting the players in daily leaderboard.
		/// </summary>
		public class TournamentParticipantDailyComparer : IComparer<TournamentParticipant>
		{
			public int Compare(TournamentParticipant x, TournamentParticipant y)
			{
				// y is compared to x, so the sort puts the highest daily score first.
				return y.stats.dailyScore.CompareTo(x.stats.dailyScore);
			}
		}

		/// <summary>
		/// Comparer class for sorting the players in weekly leaderboard.
		/// </summary>
		public class TournamentParticipantWeeklyComparer : IComparer<TournamentParticipant>
		{
			public int Compare(TournamentParticipant x, TournamentParticipant y)
			{
				// Highest weekly score first.
				return y.stats.score.CompareTo(x.stats.score);
			}
		}
	}
}
