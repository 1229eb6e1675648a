/*
 * Holds the static achievement state and the operations on it. Init registers the cache
 * serializer, restores counted game ids, loads the display asset and, if a cached list exists,
 * groups it by key and computes progress; InitOnLogin fetches statistics, then the server list,
 * then syncs. Achievements are grouped by GameAchievement into tiers; the update helpers add steps
 * or mark tiers done, then CommitAchievement reports completions, queues them for the popup and
 * recomputes the overall percentage. The serializer stores a list as the cache keys of its items
 * and rebuilds it from them.
 */
using UnityEngine;
using System.Collections.Generic;
using DavinciConnector;
using SampleClassLibrary;
using Newtonsoft.Json.Linq;

namespace Spitfire {
	public class AchievementMethods : Methods {
		
		/// <summary>
		/// Loaded in Init; GetAchievementInfoForAchievement reads it, so that lookup needs Init to
		/// have run.
		/// </summary>
		private static AchievementInfoData achivementInfoData;
		// map achievement to id
		public static Dictionary<GameAchievement, List<Spitfire.Achievement>> mapAchievement = new Dictionary<GameAchievement, List<Spitfire.Achievement>>();
		/// <summary>
		/// Percentage of point value earned, 0 to 100, rounded down by RecalculateProgress.
		/// </summary>
		public static int totalProgress;
		// all achievements avaiable
		public static AchievementList achievementList;
		/// <summary>
		/// Each entry is the full tier list of one key; ShowAchievementDetailPopup opens entry 0
		/// and removes it on close.
		/// </summary>
		public static List< List<Spitfire.Achievement>> newlyCompletedAchievements = new List<List<Spitfire.Achievement> >();
		// all game ids known to be completed
		public static List<string> completedGameIds = new List<string>();

		public static void Init() {
			// register cache serializers
			Methods.Cache.RegisterCacheSerializer(typeof(AchievementList), new AchievementListCacheSerializer());

			//load ingame Achievements
			AchievementHelper.GetPersistCompletedGameIds();

			// Resources.Load with AchievementDataType
			achivementInfoData = Resources.Load<AchievementInfoData>("AchievementData");

			// return achievements from cache
			achievementList = GetAchievementListFromCache();
			// Without a cached list the map and progress stay empty until GetAchievementList
			// succeeds; the guard matters because RecalculateProgress reads achievementList
			// directly.
			if(achievementList != null) {
				MapSimilarAchivements(achievementList);
				RecalculateProgress();
			}
		}
		
		public static void InitOnLogin() {
			// The achievement list is requested only inside the statistics callback, so the sync
			// runs on a freshly mapped list; null statistics skip the sync but the authentication
			// step still runs.
			StatisticMethods.GetAllPlayerStats(new RequestReceiver<UserStatistics>(delegate(UserStatistics userStats, Error error) {

					GetAchievementList(new RequestReceiver<AchievementList>((achievementList, error2) => {
					if(userStats != null) {
						//sync with stats
						AchievementHelper.SyncAchivementsOnLogin(userStats);
					}
					if(FilePersistantManager.IsGameCenterActive()){
						GameCenterFactory.AuthenticateGameCenter(); // play game center
					}
						return;
					}));

				return;
			}));
		}

		public static AchievementList GetAchievementListFromCache() {
			return Cache.GetCacheEntry<AchievementList>("achievementList");
		}

		public static void GetAchievementList(RequestReceiver<AchievementList> receiver) {
			// On success the list is regrouped, made current and cached before the receiver runs,
			// so callers see the map already built; on error the previous list and map stay as
			// they were.
			QueueExecutor.QueueRequest(new RequestListAchievements() { achievementList = new AchievementList() }, delegate (AchievementList achievement, Error error) {
				if(error != null) {
					receiver(null, error);
				}else {
					MapSimilarAchivements(achievement);
					Spitfire.AchievementMethods.achievementList = achievement;
					// save for cache
					Cache.DoCache(achievement);
					receiver(achievement, error);
				}
			});
		}

		public static void ReportAchievementDone(Spitfire.Achievement achievement) {
			// Completion goes through the request queue; a failure is only logged here.
			QueueExecutor.QueueRequest(new RequestReportAchievement() { achievement = achievement }, delegate(Spitfire.Achievement achivement, Error error) {
				if(error != null) {
					Debug.LogWarning("Reporting achievement " + achievement.name + " failed: " + error);
				}
			});
		}

		public static void MapSimilarAchivements(AchievementList achievementList) {
			// Rebuilds the map from scratch; items whose key is not a defined GameAchievement
			// value are dropped, and items sharing a key keep the list's order, which the tier
			// helpers below treat as ascending steps.
			mapAchievement.Clear();
			foreach(Spitfire.Achievement listItem in achievementList.achievement) {
				if(System.Enum.IsDefined(typeof(GameAchievement), listItem.achievement)) {
					if(mapAchievement.ContainsKey(listItem.achievement)) {
						mapAchievement[listItem.achievement].Add(listItem);
					}else {
						List<Spitfire.Achievement> newList = new List<Spitfire.Achievement>();
						newList.Add(listItem);
						mapAchievement.Add(listItem.achievement, newList);
					}
				}
			}
		}

		public static AchievementInfo GetAchievementInfoForAchievement(GameAchievement achivement) {
			// Linear search of the display asset by key; with no match a fresh entry with key
			// Unknown and null icons is returned instead of null.
			foreach(AchievementInfo listItem in achivementInfoData.achievementInfo) {
				if(listItem.achivement == achivement) {
					return listItem;
				}
			}
			// return some default achievement
			return new AchievementInfo();
		}

		// achievements with similar id
		public static List<Spitfire.Achievement> GetAchievementForKey(GameAchievement achivement) {
			if(mapAchievement.ContainsKey(achivement)) {
				return mapAchievement[achivement];
			}
			return null;
		}

		// every achievement for an achievements key
		public static bool AchivementCompleted(List<Spitfire.Achievement> listOfAchivement) {
			// An empty list counts as completed.
			foreach(Spitfire.Achievement achivement in listOfAchivement) {
				if(!achivement.userAchievement.completed)	 {
					return false;
				}
			}
			return true;
		}

		// not the 1, but 2 achievement and so on
		public static bool AchivementPartlyCompleted(List<Spitfire.Achievement> listOfAchivement) {
			foreach(Spitfire.Achievement achivement in listOfAchivement) {
				if(achivement.userAchievement.completed)	 {
					return true;
				}
			}
			return false;
		}

		// achievements ordered by step[] ASC
		public static Spitfire.Achievement NextAchivementToUnlock(List<Spitfire.Achievement> listOfAchivement) {
			// Returns the first open tier; when every tier is done the last one is returned, and
			// an empty list makes the final index -1 and throws.
			for(int i = 0; i < listOfAchivement.Count; i++) {
				if(!listOfAchivement[i].userAchievement.completed) {
					return listOfAchivement[i];
				}
			}
			return listOfAchivement[listOfAchivement.Count - 1];
		}

		// achievements ordered by step[] ASC
		public static int AmountOfUnlockedAchievements(List<Spitfire.Achievement> listOfAchivement) {
			// Counts the leading completed tiers, e.g. done, done, open, done gives 2.
			for(int i = 0; i < listOfAchivement.Count; i++) {
				if(!listOfAchivement[i].userAchievement.completed) {
					return i;
				}
			}
			return listOfAchivement.Count;
		}

		// update achivement progress
		public static void UpdateStepsForAchievement(int steps, GameAchievement achievementKey) {
			// find achivement with key
			List<Spitfire.Achievement> listOfAchievement = GetAchievementForKey(achievementKey);
			if(listOfAchievement != null) {
				// update till every achievement is done!
				foreach(Spitfire.Achievement achivement in listOfAchievement) {
					if(!achivement.userAchievement.completed) {  // achievement still not done?
						achivement.userAchievement.stepsComplete = achivement.userAchievement.stepsComplete + steps;
						if(achivement.userAchievement.stepsComplete >= achivement.steps) {
							achivement.userAchievement.stepsComplete = achivement.steps;  // cut overstep
							achivement.userAchievement.completed = true;
						}
						CommitAchievement(achivement, listOfAchievement);
					}
				}
			}
		}

		// trophy for level* achievements
		public static void UpdateCompleteLevelForAchievement(int level, GameAchievement achievementKey) {
			// find achivement with key
			List<Spitfire.Achievement> listOfAchievement = GetAchievementForKey(achievementKey);
			if(listOfAchievement != null) {
				// update till every achievement is done!
				foreach(Spitfire.Achievement achivement in listOfAchievement) {
					// Only the tier whose level equals the given level is completed; its full step
					// target is added to stepsComplete without clamping.
					if(!achivement.userAchievement.completed && level == achivement.level) { // achievement still not done?
						achivement.userAchievement.stepsComplete = achivement.userAchievement.stepsComplete + achivement.steps;
						achivement.userAchievement.completed = true;
						CommitAchievement(achivement, listOfAchievement);
					}
				}
			}
		}

		// commit achievement
		public static void CommitAchievement(Spitfire.Achievement achivementDone, List<Spitfire.Achievement> listOfAchievement) {
			// Reporting and queueing happen only for a completed tier, but progress is recomputed
			// and GameCenterFactory.ReportAchievement is called on every commit, partial progress
			// included.
			if(achivementDone.userAchievement.completed) {
				ReportAchievementDone(achivementDone);
				// The test compares the completed tier's name with the first tier of each queued
				// list, so a key is not queued again when that first tier completes while its list
				// is already waiting.
				if(!newlyCompletedAchievements.Exists(item => item[0].name == achivementDone.name)) {
					newlyCompletedAchievements.Add(listOfAchievement);
				}
			}
			RecalculateProgress();
			GameCenterFactory.ReportAchievement(achivementDone);
		}

		public static void RecalculateProgress() {
			int totalAmount = 0;
			int completed = 0;
			// Weights by pointValue: tiers worth 10, 20 and 30 with the first two done give
			// floor(100 * 30 / 60) = 50.
			foreach(Spitfire.Achievement achivement in achievementList.achievement) {
				if(achivement.userAchievement.completed) {
					completed = completed + achivement.pointValue;
				}
				totalAmount = totalAmount + achivement.pointValue;
			}
			totalProgress = (int)Mathf.Floor(100 * ((float)completed / (float)totalAmount));
		}
	}

	public class AchievementListCacheSerializer : CacheSerializer {

		public Dictionary<string, System.Object> Serialize(CachedResponse o, Cache cache) {
			// Each achievement is cached as its own entry and the list keeps only their cache
			// identifiers, in list order.
			AchievementList list = (AchievementList)o;
			Dictionary<string, System.Object> serialized = new Dictionary<string, System.Object>();
			// generic achievements
			List<System.Object> achievementCacheKeys = new List<System.Object>();
			foreach(Spitfire.Achievement achievement in list.achievement) {
				cache.DoCache(achievement);
				achievementCacheKeys.Add(achievement.CacheIdentifier);
			}
			serialized["achievementCacheKeys"] = achievementCacheKeys;

			return serialized;
		}

		public CachedResponse DeSerialize(Dictionary<string, System.Object> dict, Cache cache) {
			AchievementList list = new AchievementList();
			// only achievements
			list.achievement = new List<Spitfire.Achievement>();
			// The stored keys can come back as a Newtonsoft JArray or as the original list; both
			// become a List<object> of identifiers.
			List<System.Object> achievementCacheKeys = (dict["achievementCacheKeys"] is JArray) ? ((JArray)dict["achievementCacheKeys"]).ToObject<List<System.Object>> () : (List<System.Object>)dict["achievementCacheKeys"];
			foreach(string achivementId in achievementCacheKeys) {
				// Identifiers whose entry is missing are logged and skipped, so the rebuilt list
				// can be shorter than the stored one.
				Spitfire.Achievement achivement = cache.GetCacheEntry<Spitfire.Achievement>(achivementId);
				if(achivement == null) {
					Debug.LogWarning("A statistic with statisticId " + achivementId + " was not found in the cache");
				}else {
					list.achievement.Add(achivement);
				}
			}
			
			return list;
		}
		
	}

	
}
