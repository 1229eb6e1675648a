using UnityEngine;
using System.Collections.Generic;
using SampleClassLibrary;
using Newtonsoft.Json.Linq;

namespace Spitfire {
	public class Dictionary {
		
		public Dictionary() {
		}

		/// <summary>
		/// Words seen so far, kept in memory and saved to PlayerPrefs after each update.
		/// </summary>
		static Dictionary<string, bool> uniqueWords = new Dictionary <string, bool>();

		public static void SyncDictionaryAchievement() {
			// check if achivement is done, if not go on!
			List<Spitfire.Achievement> achivement = AchievementMethods.GetAchievementForKey(GameAchievement.DICTIONARY);
			// The saved word list is always read back, so higher tiers keep counting from it.
			uniqueWords.Clear();
			string[] jsonParsed = PlayerPrefsX.GetStringArray("achievement.dictionary.words");
			foreach(string word in jsonParsed) {
				uniqueWords.Add(word, true);
			}

			// Only the first tier is synced from the saved word list.
			if(achivement != null && !achivement[0].userAchievement.completed) {					
				achivement[0].userAchievement.stepsComplete = jsonParsed.Length;
				AchievementHelper.CheckAchievementCompleted(achivement[0]);
				AchievementMethods.CommitAchievement(achivement[0], achivement);
			}
		}

		public static void UpdateDictionaryAchievement(List<GameRoundMove> listMoves) {
			List<Spitfire.Achievement> listOfAchievement = AchievementMethods.GetAchievementForKey(GameAchievement.DICTIONARY);
			if(listOfAchievement != null) {
				// update till every achievement is done!
				foreach(Spitfire.Achievement achivement in listOfAchievement) {
					if(!achivement.userAchievement.completed) {  // achievement still not done?
						foreach(GameRoundMove move in listMoves) {
							// Duplicate words are counted once; progress is the total of distinct
							// words.
							if(!uniqueWords.ContainsKey(move.Word)) {
								uniqueWords.Add(move.Word, true);
							}
						}
						achivement.userAchievement.stepsComplete = uniqueWords.Count;
						AchievementHelper.CheckAchievementCompleted(achivement);
						AchievementMethods.CommitAchievement(achivement, listOfAchievement);
					}
				}
			}
			// save unique words
			List<string> wordList = new List<string>(uniqueWords.Keys);
			string[] array = wordList.ToArray();
			PlayerPrefsX.SetStringArray("achievement.dictionary.words", array);
		}
	}
	}
