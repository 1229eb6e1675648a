/*
 * Editor-created asset holding the list of achievement display entries.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu()]
public class AchievementInfoData : ScriptableObject {
	public List<AchievementInfo> achievementInfo = new List<AchievementInfo>();
}
