using UnityEngine;
using System.Collections.Generic;

namespace Spitfire
{
	/// <summary>
	/// This class provides a number of tournament helper functions. It enables easy tournaments placement access, and tournament date calculations.
	/// </summary>
	/// <remarks>
	/// This class is to be favored for all tournament processing.
	/// For it avoids the need for each component to understand the underlying TournamentMethods Cache structure (only marginally complicated with the recent introduction of dailyLeaderboard and weeklyLeaderBoard).
	/// This way, there is a single site where decisions internal decisions such as using getPosition instead of a FOR LOOP can be reviewed.
	/// </remarks>
	public class TournamentHelper
	{
		/// <summary>
		/// Creates a tournament participant from player's score.
		/// </summary>
		/// <param name="user">The session user.</param>
		/// <param name="score">The score of the participant.</param>
		/// <returns>The tournament participant matching this score.</returns>
		public static TournamentParticipant CreateParticipantFromScore(RuzzleSessionUser user, int score)
		{
            // Copies the session user's fields into a fresh RuzzleUser, so the participant does
            // not share the session user object itself.
            RuzzleUser currentRuzzleUser = new RuzzleUser { 
                userId = user.userId,
                username = user.username,
                avatarId = user.avatarId,
                facebookId = user.facebookId,
                useFacebookImage = user.useFacebookImage,
                ranking = user.ranking,
                userProgress = user.userProgress,
            };

			// oldPosition -1 marks a participant with no earlier placement. Only dailyScore is
			// set; the weekly score stays at its default.
			TournamentParticipant currentTournamentParticipant = new TournamentParticipant
			{
				user = currentRuzzleUser,
				stats = new TournamentStats()
				{
					dailyScore = score,
					oldPosition = -1
				},
				reward = new Reward()
			};

			return currentTournamentParticipant;
		}

		/// <summary>
		/// Creates a tournament participant from an existing one. This is required to remove any throughfare dependencies between player's membership in a list, and the client.
		/// </summary>
		/// <param name="tournamentParticipant">The tournament participant.</param>
		/// <returns></returns>
		public static TournamentParticipant CreateParticipantFromParticipant (TournamentParticipant tournamentParticipant)
		{
			// Only stats is rebuilt. User and reward are the same objects as in the source
			// participant, so changes to them still show in both.
			TournamentParticipant currentTournamentParticipant = new TournamentParticipant
			{
				user = tournamentParticipant.user,
				stats = new TournamentStats()
				{
					dailyScore = tournamentParticipant.stats.dailyScore,
					oldPosition = tournamentParticipant.stats.oldPosition
				},
				reward = tournamentParticipant.reward
			};

			return currentTournamentParticipant;
		}

		/// <summary>
		/// Gets user's placement given the user ID and a list of tournament participants.
		/// This helper method is local, because it refers to the argument list to calculate its result.
		/// </summary>
		/// <param name="userId">The user ID.</param>
        /// <param name="leaderboard">List of tournament participants from Tournament Methods global cache.</param>
        /// <returns>Returns the user's placement.</returns>
        public static int GetUserPlacement(long userId, List<TournamentParticipant> leaderboard)
        {
            // The index is the placement: 0 is the top of the list. This only means a rank if the
            // list is already sorted, as the TournamentMethods leaderboards are.
            for (int currentPlacement = 0; currentPlacement < leaderboard.Count; ++currentPlacement)
            {
                TournamentParticipant currentParticipant = leaderboard[currentPlacement];
                if (currentParticipant.user.userId == userId)
                    return currentPlacement;
            }

            // A player who is not in the list gets 0, the same as the leader. Callers cannot tell
            // "absent" from "first" by this value.
            return 0;
        }

		/// <summary>
		/// Gets tournament participant's daily placement.
		/// </summary>
        /// <returns>Returns the user's placement.</returns>
        public static int GetMeDailyPlacement()
        {
			// Position 0 is the best daily score. Depends on UserMethods.Player being non-null.
			return GetUserPlacement(Spitfire.UserMethods.Player.userId, TournamentMethods.dailyLeaderboard);
		}

		/// <summary>
		/// Gets tournament participant's weekly placement.
		/// </summary>
        /// <returns>Returns the user's placement.</returns>
        public static int GetMeWeeklyPlacement()
        {
			// Position 0 is the best weekly score.
			return GetUserPlacement(Spitfire.UserMethods.Player.userId, TournamentMethods.weeklyLeaderboard);
		}

		/// <summary>
		/// Gets the number of tournament participants.
		/// </summary>
		public static int GetNumberOfParticipants()
        {
			// With no tournament or no participant list, the count is 0, not an error.
			if(TournamentMethods.tournament != null && TournamentMethods.tournament.participants != null)
				return TournamentMethods.tournament.participants.Count;

            return 0;
        }

		/// <summary>
		/// Gets the daily placement from a score. This helper method does not reference the tournament state.
		/// It is vital to note, the score field of the parameter does not influence the result.
		/// </summary>
		/// <param name="score">The score that is queried against the leaderboards.</param>
		/// <param name="leaderboard">The list of tournament participants from global cache.</param>
		/// <returns>Returns the score's placement.</returns>
		public static int GetDailyPlacementFromScore(int score, List<TournamentParticipant> leaderboard)
		{
			// Returns the index of the first participant whose dailyScore is strictly less than
			// score, or leaderboard.Count if there is none. Example: daily scores [300, 200, 100]
			// and score 250 give 1; score 400 gives 0; an empty list gives 0.
			int currentPlacement = 0;
			for (; currentPlacement < leaderboard.Count; ++currentPlacement)
			{	
				TournamentParticipant currentParticipant = leaderboard[currentPlacement];
				if(currentParticipant.stats.dailyScore < score)
					break;
			}

			return currentPlacement;
		}

		/// <summary>
		/// Determines whether the specified player's placement has any other participant ahead.
		/// </summary>
		/// <param name="placement">The player's placement.</param>
        /// <param name="leaderboard">List of tournament participants from Tournament Methods global cache.</param>
        /// <returns>true if user can climb leaderboard.</returns>
		public static bool HasOpponentAhead(int placement, List<TournamentParticipant> leaderboard)
		{
			// Only the index is checked. Any placement above 0 counts as having someone ahead, and
			// the list is not read.
			if (placement <= 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Determines whether the specified placement has multiple opponents ahead.
		/// </summary>
		/// <param name="placement">The player's placement.</param>
		/// <param name="leaderboard">List of tournament participants from Tournament Methods global cache.</param>
		/// <returns>true if user can climb leaderboard twice.</returns>
		public static bool HasMultipleOpponentsAhead(int placement, List<TournamentParticipant> leaderboard)
		{
			// Placement 2 or more means there is at least one participant between the leader and
			// the player.
			if (placement <= 1)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Determines whether the specified player's placement has another participant below him.
		/// </summary>
		/// <param name="placement">The player's placement.</param>
		/// <param name="leaderboard">List of tournament participants from Tournament Methods global cache.</param>
		/// <returns>true if user has an opponent lurking below.</returns>
		public static bool HasOpponentBelow(int placement, List<TournamentParticipant> leaderboard)
		{
			// The last index, or any index past it, has nobody below. With an empty list, Count -
			// 1 is -1, so every placement returns false.
			if (placement >= (leaderboard.Count - 1))
				return false;
			else
				return true;
		}

		/// <summary>
		/// Gets an ordered list of participants that shows a short snapshot of the tournament, as known by the client.
		/// </summary>
		/// <param name="state">The state of the resulting participant list. Can be alone, unchanged, climbed or climbedLeader.</param>
		/// <param name="newScore">The new score.</param>
		/// <param name="leaderboard">List of tournament participants from Tournament Methods global cache.</param>
		/// <returns>A concatenation of never more than 4 participants (fewer is possible).</returns>
		/// <remarks>This particular method is used during end-screening. See TournamentManager and EndScreen. 
		/// All tournament participant duplications are necesssary to walk around potential dangling references, somewhere in the refereence tournament formats.
		/// </remarks>
		public static List<TournamentParticipant> GetPlacementWindow(out ClimbingState state, int newScore, List<TournamentParticipant> leaderboard)
		{
			// When the player is not on the board this is 0, so the code below treats them as the
			// leader.
			int placement = GetUserPlacement(Spitfire.UserMethods.Player.userId, leaderboard);
			// The new score as its own entry, separate from the player's stored entry on the
			// board.
			TournamentParticipant @unknownParticipant = CreateParticipantFromScore(UserMethods.Player, newScore);
			
			// The window holds at most 4 entries: leader, the one just ahead, the stored entry and
			// the new-score entry.
			List<TournamentParticipant> window = new List<TournamentParticipant>(4);
			// Later checks may overwrite this, and the last one that matches wins.
			// PassedMyselfLeader is checked after PassedLeader so it takes priority.
			state = ClimbingState.Unchanged;

			// Index 0 is always added first, so window[0] is the leader in every branch below.
			if(leaderboard.Count > 0) // some participants, regardless of the player membership
			{
				window.Add(CreateParticipantFromParticipant(leaderboard[0]));

				if(HasOpponentAhead(placement, leaderboard)) // player has existing opponents ahead
				{
					// Beating the player's own stored daily score.
					if(newScore > leaderboard[placement].stats.dailyScore)
						state = ClimbingState.PassedMyself;

					if(HasMultipleOpponentsAhead(placement, leaderboard)) // user has climbable doppelganger AND additional opponents above him
					{
						// The participant directly above the player. This is added only when that
						// spot is not index 0, so the leader is not added twice.
						window.Add (CreateParticipantFromParticipant(leaderboard[placement - 1]));
					}
					
					// Beating the leader's score. This overrides PassedMyself.
					if(newScore > window[0].stats.dailyScore)
						state = ClimbingState.PassedLeader;
					
					// Can only match when the leader entry has the player's id. With placement
					// above 0 that needs the id to appear twice on the board.
					if(newScore > window[0].stats.dailyScore && window[0].user.userId == Spitfire.UserMethods.Player.userId)
						state = ClimbingState.PassedMyselfLeader;

					// The stored entry, then the new score. Example: placement 3 gives leader, #2,
					// the stored entry and the new score, which is 4 entries.
					window.Add(CreateParticipantFromParticipant(leaderboard[placement]));
					window.Add(CreateParticipantFromParticipant(@unknownParticipant));
				}
				else // player has NO existing opponents ahead
				{
					// Reached when placement is 0: the player leads, or is absent.
					if(HasOpponentBelow(placement, leaderboard)) // there are existing opponents below the player
					{
						// The new score is placed above or below the runner-up, depending on which
						// is higher. A tie puts the runner-up first.
						if(@unknownParticipant.stats.dailyScore > leaderboard[placement + 1].stats.dailyScore)
						{
							window.Add(CreateParticipantFromParticipant(@unknownParticipant));
							window.Add(CreateParticipantFromParticipant(leaderboard[placement + 1]));
						}
						else
						{
							window.Add(CreateParticipantFromParticipant(leaderboard[placement + 1]));
							window.Add(CreateParticipantFromParticipant(@unknownParticipant));
						}
					}
					else
					{
						// The player is the only one on the board, so the window is the leader
						// entry plus the new score.
						window.Add(CreateParticipantFromParticipant(@unknownParticipant));
					}

					// window[0] is leaderboard[0]. When the player leads, that is their own stored
					// score, so the next check usually matches too.
					if(newScore > window[0].stats.dailyScore)
						state = ClimbingState.PassedLeader;

					if(newScore > window[0].stats.dailyScore && window[0].user.userId == Spitfire.UserMethods.Player.userId)
						state = ClimbingState.PassedMyselfLeader;
				}
			}
			else
			{
				// With an empty board, the window holds only the new score and the state is Alone.
				window.Add(CreateParticipantFromParticipant(@unknownParticipant));
				state = ClimbingState.Alone;
			}			

			return window;
		}

		/// <summary>
		/// Gets the user's tournament participant.
		/// </summary>
		/// <returns>My weekly tournament participant.</returns>
		public static TournamentParticipant GetMyWeeklyTournamentParticipant()
		{
			// A player who is not on the board gets index 0, so this returns the leader. An empty
			// board makes the index out of range.
			return TournamentMethods.weeklyLeaderboard[TournamentHelper.GetMeWeeklyPlacement()];
		}
		
		/// <summary>
		/// Gets the user's tournament daily participant.
		/// </summary>
		/// <returns>Mydaily tournament participant.</returns>
		public static TournamentParticipant GetMyDailyTournamentParticipant()
		{
			// Same index behaviour as the weekly lookup.
			return TournamentMethods.dailyLeaderboard[TournamentHelper.GetMeDailyPlacement()];
		}

		/// <summary>
		/// Gets the current day. First day is 1.
		/// Valid values returned are 1-7.
		/// </summary>
		/// <returns>The current day of the week.</returns>
		public static int GetCurrentDay()
		{
			if (TournamentMethods.tournament == null)
				return 1;
			
			// startDate is counted in milliseconds since the Unix epoch, in UTC.
			System.DateTime Jan1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			long startdate = TournamentMethods.tournament.startDate;
			System.DateTime nowTime = System.DateTime.Now.ToLocalTime();
			System.DateTime tournamentStartTime = Jan1970.AddMilliseconds(startdate).ToLocalTime();
			
			// Whole days only, with fractions dropped. Example: a start 3.5 days ago gives 3, so
			// the method returns day 4.
			int elapsedDays = (nowTime - tournamentStartTime).Days;

			// if we're at the first day (day 0) or passed the last day (day 6)
			// set the elapsed days to the last/first day in the week
			if(elapsedDays < 0)
			{
				// The result is clamped so it stays between 1 and 7, even before the start or
				// after a week has passed.
				elapsedDays = 0;
			}
			else if(elapsedDays > 6)
			{
				elapsedDays = 6;
			}

			// Turns the 0-based count into a 1-based day.
			elapsedDays += 1;

			return elapsedDays;
		}

		/// <summary>
		/// Gets the remaining time till tournament end.
		/// </summary>
		/// <returns>The remaining time of the week.</returns>
		public static System.TimeSpan GetRemainingTimeSpan()
		{
			// With no tournament, a full week is reported.
			if (TournamentMethods.tournament == null)
				return new System.TimeSpan(7, 0, 0, 0);
			
			System.DateTime Jan1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			// The end is startDate plus duration, both in milliseconds. Example: a duration of
			// 604800000 is 7 days after the start.
			System.DateTime tournamentEndTime = Jan1970.AddMilliseconds(TournamentMethods.tournament.startDate + TournamentMethods.tournament.duration).ToLocalTime();
			
			// Becomes negative once the end time has passed.
			return tournamentEndTime - System.DateTime.Now;
		}

		/// <summary>
		/// Checks if tournaments are available. This is stricter than the tournament feature flag, as it requires a non-null user in ruzzleSession for features to be enabled.
		/// </summary>
		/// <returns><c>true</c> if tournaments are available; otherwise, <c>false</c>.</returns>
		public static bool isTournamentAvailable()
		{
			// Both the feature flag and a logged-in player are needed.
			if (GameConfigurationMethods.IsFeatureAvailable(GameFeature.Tournaments) && UserMethods.Player != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if tournament is pending.
		/// </summary>
		/// <returns><c>true</c> if tournament is pending; otherwise, <c>false</c>.</returns>
		public static bool IsTournamentPending()
		{
			// Pending means available but no tournament is loaded yet.
			if ((isTournamentAvailable()) && (TournamentMethods.tournament == null))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if tournament is active.
		/// </summary>
		/// <returns><c>true</c> if tournament is active; otherwise, <c>false</c>.</returns>
		public static bool IsTournamentActive()
		{
			// Any state other than Finished counts as active.
			if ((isTournamentAvailable()) && (TournamentMethods.tournament != null) && (TournamentMethods.tournament.state != (int)TournamentState.Finished))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Checks if tournament is finished.
		/// </summary>
		/// <returns><c>true</c> if tournament is finished and not rewarded yet; otherwise, <c>false</c>.</returns>
		public static bool IsTournamentFinished()
		{
			// A finished tournament only counts here until its reward claim is stored locally for
			// this tournamentId.
			if ((isTournamentAvailable()) && (TournamentMethods.tournament != null) && (TournamentMethods.tournament.state == (int)TournamentState.Finished) && (FilePersistantManager.IsTournamentRewardClaimed(TournamentMethods.tournament.tournamentId) == false))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Defines a small set of tournament situations, as perceived by the player.
		/// </summary>
		public enum ClimbingState
		{
			/// <summary>
			/// Yes, I'm so 1337.
			/// </summary>
			Alone,

			/// <summary>
			/// Elo ranking pfft.
			/// </summary>
			Unchanged,

			/// <summary>
			/// Level one: my achievements are impressive.
			/// </summary>
			PassedMyself,

			/// <summary>
			/// Level two: tops their scores!
			/// </summary>
			PassedOpponent,

			/// <summary>
			/// All hail the leader, having largest achievements thus far.
			/// </summary>
			PassedLeader,

			/// <summary>
			/// After a series of successful courses, I have bested the one to beat.
			/// </summary>
			PassedMyselfLeader
		};
	}
}
