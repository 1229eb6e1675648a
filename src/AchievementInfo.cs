/*
 * Serializable display data for one achievement: three icons, title, description and its key,
 * which defaults to Unknown.
 */
using UnityEngine;

[System.Serializable]
public class AchievementInfo {
	public Sprite icon;
	public Sprite disabledIcon;
	public Sprite iconBig;
	[SerializeField] public Spitfire.GameAchievement achivement;
	public string title;
	public string description;
	
	public AchievementInfo() {
		achivement = Spitfire.GameAchievement.Unknown;
	}
}
