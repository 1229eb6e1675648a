/*
 * Routes game events to the per-achievement update classes and keeps the list of finished games
 * already counted. Rounds, finished games and word moves each fan out to their own group of
 * checks; on login the per-language statistics are merged into one record and the syncable
 * achievements are brought in line with it. Counted game ids live in
 * AchievementMethods.completedGameIds and are saved to and restored from PlayerPrefsX, so a
 * recorded game is not scored again. Newly completed achievements are shown through a chain of
 * detail popups, one at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using SampleClassLibrary;

namespace Spitfire {
	public class AchievementHelper  {
		
		public AchievementHelper() {
		}

		public static void CheckAchivementsForRound(GameRound round) {
			Bookworm.UpdateBookWormAchievement(round);
			TopNotch.UpdateTopNotchAchievement(round);
			NoLimit.UpdateNoLimitAchievement(round);
			DaBomb.UpdateDaBombAchievement(round);
			FantasticFour.UpdateFantasticFourAchievement(round);
			Distance.UpdateDistanceAchievement(round);
		}

		public static void CheckAchivementsForGame(Game game) {
			// Unfinished games are ignored, so the game-level checks run only on a final result.
			if(game.state  == GameState.FINISHED) {
				Hooked.UpdateHookedAchievement(game);
				Checkmate.UpdateCheckMateAchievement(game);
				Lemon.UpdateLemonAchievement(game);
				UnderDog.UpdateUnderDogAchievement(game);
				Globetrotter.UpdateGlobetrotterAchievement(game);
				CloseCall.UpdateCloseCallAchievement(game);
				Tie.UpdateTieAchievement(game);
			}
		}

		public static void CheckAchivementsForWord(List<GameRoundMove> myMoves) {
			Dictionary.UpdateDictionaryAchievement(myMoves);
		}

		public static void SyncAchivementsOnLogin(UserStatistics userStats){
			UserStatistic unifiedStats = GetUnifiedStatistic(userStats);

			Hooked.SyncHookedAchievement(unifiedStats);
			Checkmate.SyncCheckmateAchievement(unifiedStats);
			Lemon.SyncLemonAchievement(unifiedStats);
			//UnderDog wont sync with statistics!
			Globetrotter.SyncGlobetrotterAchievement(userStats); // in separat
			Tie.SyncTieAchievement(unifiedStats);
			DaBomb.SyncDaBombAchievement(unifiedStats);
			NoLimit.SyncNoLimitAchievement(unifiedStats);
			Bookworm.SyncBookwormAchievement(unifiedStats);
			TopNotch.SyncTopNotchAchievement(unifiedStats);
			Juggernaut.SyncJuggernautAchievement(unifiedStats);
			Distance.SyncDistanceAchievement(unifiedStats);
			OnFire.SyncOnFireAchievement(unifiedStats);

			// Dictionary on login
			Dictionary.SyncDictionaryAchievement();
		}
	
		public static void CheckAchievementForFinishedGames(List<Game> finishedGames) {
			foreach(Game game in finishedGames) {
				if(game.state == GameState.FINISHED) {
					// The id is recorded before the checks run and a game already listed is
					// skipped, so the same finished game is never counted twice.
					if(!AchievementMethods.completedGameIds.Contains(game.id.ToString())) {
						AchievementMethods.completedGameIds.Add(game.id.ToString());
						AchievementHelper.CheckAchivementsForGame(game);
					}
				}
			}
			// Saves whenever the input list is non-empty, even if no new id was added.
			if(finishedGames.Count > 0) {
				PersistCompletedGameIds(AchievementMethods.completedGameIds);
			}
		}

		private static void PersistCompletedGameIds(List<string> completedGames) {
			string[] array = completedGames.ToArray();
			PlayerPrefsX.SetStringArray("achievement.game.gameIds", array);
		}

		public static void GetPersistCompletedGameIds() {
			// Appends to the in-memory list without clearing it; AchievementMethods.Init calls it
			// at startup.
			string[] jsonParsed = PlayerPrefsX.GetStringArray("achievement.game.gameIds");
			foreach(string id in jsonParsed) {
				AchievementMethods.completedGameIds.Add(id);
			}
		}
	
		public static UserStatistic GetUnifiedStatistic(UserStatistics userStats) {

			// Counts are summed across languages and per-game bests take the maximum, e.g. wins of
			// 3 and 5 give 8, best round scores of 900 and 1200 give 1200; longestWord starts
			// empty so the length comparison never meets null, and a null word is skipped.
			UserStatistic unifiedStats = new UserStatistic();
			unifiedStats.longestWord = string.Empty;

			foreach(UserStatistic statistic in userStats.statistics){
				unifiedStats.matchesPlayed = unifiedStats.matchesPlayed + statistic.matchesPlayed;
				unifiedStats.won = unifiedStats.won + statistic.won;
				unifiedStats.draw = unifiedStats.draw + statistic.draw;
				unifiedStats.lost = unifiedStats.lost + statistic.lost;
				if(statistic.longestWord != null && statistic.longestWord.Length > unifiedStats.longestWord.Length) {
					unifiedStats.longestWord = statistic.longestWord;
				}
				unifiedStats.mostWordsInRound = System.Math.Max(unifiedStats.mostWordsInRound, statistic.mostWordsInRound);
				unifiedStats.bestWordScore = System.Math.Max(unifiedStats.bestWordScore, statistic.bestWordScore);
				unifiedStats.bestScoreInRound = System.Math.Max(unifiedStats.bestScoreInRound, statistic.bestScoreInRound);
				unifiedStats.mostGamesWonAgainstOpponent = System.Math.Max(unifiedStats.mostGamesWonAgainstOpponent, statistic.mostGamesWonAgainstOpponent);
				unifiedStats.swipeDistance = unifiedStats.swipeDistance + statistic.swipeDistance;
				// as this can't be summed up, just take the highest
				unifiedStats.winningStreak = System.Math.Max(unifiedStats.winningStreak, statistic.winningStreak);
			}

			return unifiedStats;
		}

		public static void CheckAchievementCompleted(Achievement achievement) {
			// Clamps overshoot: with steps 10 and stepsComplete 12 the result is 10 and completed;
			// below the target nothing changes, and completed is never set back to false.
			if(achievement.userAchievement.stepsComplete >= achievement.steps) {
				achievement.userAchievement.stepsComplete = achievement.steps;
				achievement.userAchievement.completed = true;
			}
		}

		public static void ShowAchievementDetailPopup() {
			// Shows only the first queued entry; the close callback removes it and calls this
			// again, so popups appear one after another until the queue is empty.
			if(AchievementMethods.newlyCompletedAchievements.Count > 0) {
				AchievementDetailsController.Open( AchievementMethods.newlyCompletedAchievements[0], CloseAchievementDetailView);
			}
		}
	
		public static void CloseAchievementDetailView() {
			AchievementMethods.newlyCompletedAchievements.RemoveAt(0);
			AchievementHelper.ShowAchievementDetailPopup();
		}
	} 	 
}
