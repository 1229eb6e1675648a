/*
 * Fills one table cell from a list of achievement levels, with the first entry selecting the
 * shared title, description and icons. SetCellData fills the shared fields and then runs the
 * progress, icon and background steps. For lists of more than one level, it also rewrites the
 * description for the next level to unlock. When such a set is partly completed, it shows one
 * indicator per level. Clicks raise an event carrying the whole list, which owners subscribe to
 * through the public event wrapper.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Spitfire;

public class AchievementsCellController : Tacticsoft.TableViewCell {
	public Text title;
	public Text description;
	public Text progressLabel;
	public Image icon;
	/// <summary>
	/// Indexed by level minus one in ShowIndicators, so every level in the list must lie between 1
	/// and the array length.
	/// </summary>
	public GameObject[] indicators = new GameObject[5];
	public GameObject notCompleted;

	public Color colorBGDark;
	public Color colorBGLight;
	
	public Sprite indicator;
	public Sprite indicatorDisabled;
	public GameObject indicatorParent;

	private List<Spitfire.Achievement> listOfAchievements;
	private AchievementInfo achivementInfo;
	public delegate void OnAchievementCellClicked (List<Spitfire.Achievement> achievement);
	private event OnAchievementCellClicked m_onAchievementCellClicked;

	
	/// <summary>
	/// The public add and remove forward to the private event, so outside code can subscribe but
	/// only this class can raise it.
	/// </summary>
	public event OnAchievementCellClicked onAchievementCellClicked{
		add{
			this.m_onAchievementCellClicked += value;
		}
		remove{
			this.m_onAchievementCellClicked -= value;
		}
	}
	
	public void SetCellData(List<Spitfire.Achievement> achievement, int row){
		this.listOfAchievements = achievement;
		this.achivementInfo = AchievementMethods.GetAchievementInfoForAchievement(achievement[0].achievement);
		this.title.text = LocalizationManager.Localize(achivementInfo.title).ToUpper();
		this.description.text = LocalizationManager.Localize(achivementInfo.description);
		// Indicators start hidden; only ShowIndicators turns them back on, for partly completed
		// multi-level sets.
		indicatorParent.SetActive (false);
		
		SetProgress();
		SetIcon(achivementInfo);
		SetBackground(row);
		if (achievement.Count > 1) {
			this.description.text = GetDescriptionText ();
			if (AchievementMethods.AchivementPartlyCompleted (achievement)) {
				ShowIndicators ();
			}
		}
	}
	void SetProgress(){
		// Progress comes from the first level not yet completed, falling back to the last level
		// when all are done.
		Spitfire.Achievement achievementToLoopSteps = this.listOfAchievements[this.listOfAchievements.Count - 1];
		foreach (Spitfire.Achievement achievementToCheckCompleted in this.listOfAchievements) {
			if (achievementToCheckCompleted.userAchievement.completed == false) {
				achievementToLoopSteps = achievementToCheckCompleted;
				break;
			}	
		}
		// The float cast avoids integer division; for example 3 of 8 steps gives 37.5, floored to
		// 37%.
		int percentage = Mathf.FloorToInt((achievementToLoopSteps.userAchievement.stepsComplete / (float)achievementToLoopSteps.steps) * 100);
		this.progressLabel.text = percentage.ToString() + "%";
	}

	void SetIcon(AchievementInfo achivementInfo){
		if(AchievementMethods.AchivementCompleted(this.listOfAchievements)){
			this.icon.sprite = achivementInfo.icon;
			icon.gameObject.SetActive(true);
			notCompleted.SetActive(false);
		}else{
			icon.gameObject.SetActive(false);
			notCompleted.SetActive(true);
			notCompleted.transform.GetChild (0).GetComponent <Image>().sprite = achivementInfo.disabledIcon;
		}
	}

	string GetDescriptionText(){
		Spitfire.Achievement nextAchievementToUnlock = AchievementMethods.NextAchivementToUnlock(listOfAchievements);
		int currentLevel = nextAchievementToUnlock.level ;

		switch (listOfAchievements [0].achievement) {
		case GameAchievement.SPEEDSTER :
			// Level 2 gives 15 + 30 = 45, passed for both format slots.
			int value = 15 + (currentLevel * 15);
			return string.Format (LocalizationManager.Localize (achivementInfo.description), value, value);
		case GameAchievement.NOLIMIT :
			return string.Format (LocalizationManager.Localize (achivementInfo.description), (currentLevel * 20));
		case GameAchievement.ONFIRE :
			return string.Format (LocalizationManager.Localize (achivementInfo.description), (currentLevel * 5));
		case GameAchievement.DABOMB :
			return string.Format (LocalizationManager.Localize (achivementInfo.description),(currentLevel * 1000));
		default:
			return string.Format (LocalizationManager.Localize (achivementInfo.description), nextAchievementToUnlock.steps);
		}
	}
	void ShowIndicators(){
		indicatorParent.SetActive (true);
		foreach (Spitfire.Achievement achievement in this.listOfAchievements) {
			indicators [achievement.level - 1].SetActive (true);
			if (achievement.userAchievement.completed) {
				indicators[achievement.level - 1].GetComponent<Image>().sprite = indicator;
			} else {
				indicators[achievement.level - 1].GetComponent<Image>().sprite = indicatorDisabled;
			}
		}
		// Hides indicator slots beyond the number of levels; with 3 levels and 5 slots, indexes 3
		// and 4 are hidden.
		for (int i =  listOfAchievements.Count; i < indicators.Length ; i++ ) {
			indicators [i].SetActive (false);
		}
	}

	void SetBackground(int row){
		// Odd rows get the light color and even rows the dark one, striping the list.
		if(row % 2 != 0)
		{
			GetComponent<RawImage>().color = colorBGLight;
		}
		else
		{
			GetComponent<RawImage>().color = colorBGDark;
		}
	}

	public void CellClicked()
	{
		// Only partly completed sets forward the click.
		if (AchievementMethods.AchivementPartlyCompleted(listOfAchievements)) {
			m_onAchievementCellClicked.Invoke(listOfAchievements);
		}
	}
}
