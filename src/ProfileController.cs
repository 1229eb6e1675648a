/*
 * Shows the signed-in player's own profile with four tabs: stats, rewards, achievements and top
 * list. On show it fills the header from the session user, requests the player's stats, and opens
 * either the stats tab or the tab remembered by Save. Each tab method acts only when its toggle is
 * on, swaps the visible content and highlights the toggle. The stats pager reports page changes to
 * SnapFinished, which shows that page's ranking and a change indicator built from the two newest
 * ranking entries.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spitfire;
using System;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(ViewController))]
public class ProfileController : MonoBehaviour {
	public  Text username;
	public  ToggleUserImage userImage;
	public  Text rank;
	public  Text rankChangeIndicator;
	public  Text achievementsProgress;
	public  Text level;

	private GameObject activeContent;
	/// <summary>
	/// Set by Save before leaving; OnShow reopens that tab once and then clears it.
	/// </summary>
	private GameObject savedActiveContent;
	public GameObject statsContent;
	public GameObject rewardContent;
	public GameObject achivementsContent;
	public GameObject topListContent;

	private Toggle activeButton;
	public Toggle statsButton;
	public Toggle rewardButton;
	public Toggle achivementsButton;
	public Toggle topListButton;
	
	private UserStatistics userStats;
	
	/// <summary>
	/// Set in Awake; Open and Save rely on it, and with several instances the last one to wake is
	/// used.
	/// </summary>
	static RuzzleViewController s_viewController;
	
	public static void Open()
	{
		NavigationManager.Instance.Push (s_viewController);
	}
	
	public static void Save()
	{
		s_viewController.GetComponent<ProfileController> ().SaveActiveContent ();
	}
	
	void Awake() {
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnHidden += OnHide;
	}
	
	void OnWillShow() {
		SetUserData(UserMethods.Player);
	}
	
	void OnShow()
	{
		// The returned value is used at once; GetUserStatsCallBack may replace it later.
		userStats = StatisticMethods.GetAllPlayerStats(GetUserStatsCallBack);
		
		activeContent = savedActiveContent == null ? statsContent : savedActiveContent;
		ShowContent (activeContent);
		
		// Only when no tab was saved does this set up the stats view and show page 0's ranking
		// straight away.
		if (savedActiveContent == null) {
			if(userStats != null) {
				SetupStatsContent ();
			}
			
			if(userStats != null && userStats.statistics != null && userStats.statistics.Count > 0) {
				SnapFinished (0);
			}
		}
		
		savedActiveContent = null;
	}

	void OnHide() {
		activeContent.SetActive (false);
	}
	
	private void SetUserData(RuzzleSessionUser user)
	{
		username.DoEmojiText(user.usernameStripped.ToUpper());
		userImage.SetImage(user);
		rank.text = user.ranking.ToString ();
		level.text = UserMethods.GetCurrentLevelNumber ().ToString ();
		achievementsProgress.text = AchievementMethods.totalProgress.ToString () + " %";
	}
	
	private void GetUserStatsCallBack(UserStatistics userStats, DavinciConnector.Error error)
	{
		if (userStats != null) {
			// A later reply replaces the current stats only if it has more entries, e.g. 2 entries
			// replace 1 but not 3.
			if(this.userStats == null || userStats.statistics.Count > this.userStats.statistics.Count) {
				this.userStats = userStats;
				statsContent.GetComponent<StatContentController> ().SetupStatsView(userStats);
			}
		}
	}
	
	public void SaveActiveContent()
	{
		savedActiveContent = activeContent;
	}

	public void ShowContent(GameObject content)
	{
		// Compares by instance ID; any object other than the rewards, achievements or top-list
		// content falls back to the stats tab.
		if (content.GetInstanceID () == rewardContent.GetInstanceID ()) {
			rewardButton.isOn = true;
			ShowRewardsContent ();
		} else if (content.GetInstanceID () == achivementsContent.GetInstanceID ()) {
			achivementsButton.isOn = true;
			ShowAchievementsContent();
		} else if(content.GetInstanceID () == topListContent.GetInstanceID ()) {
			topListButton.isOn = true;
			ShowTopListContent();
		} else {
			statsButton.isOn = true;
			ShowStatsContent ();
		}
	}

	public void ShowStatsContent()
	{
		// The isOn check makes this a no-op when its toggle is being switched off.
		if (statsButton.isOn) {
			SetActiveContent (statsContent);
			SetActiveButton (statsButton);
			
			SetupStatsContent ();
			TrackTabPressed("StatsTab");
		}
	}

	private void SetupStatsContent ()
	{
		StatContentController statContoller = statsContent.GetComponent<StatContentController> ();
		statContoller.SetupStatsView (userStats);
		// Any earlier SnapFinished handler is removed first, so only one stays subscribed.
		statContoller.snapper.onMoveToSnapFinished -= SnapFinished;
		statContoller.snapper.onMoveToSnapFinished += SnapFinished;
	}

	public void ShowRewardsContent()
	{
		if (rewardButton.isOn) {
			SetActiveContent (rewardContent);
			SetActiveButton (rewardButton);
			

			rewardContent.GetComponent<RewardsContentContoller> ().SetupRewardsView ();
			TrackTabPressed("RewardsTab");
		}
	}

	public void ShowAchievementsContent()
	{
		if(achivementsButton.isOn) {
			SetActiveContent(achivementsContent);
			SetActiveButton(achivementsButton);
			
			achivementsContent.GetComponent<AchievementsContentController>().SetupAchievementView();
			TrackTabPressed("AchievementsTab");
		}
	}

	public void ShowTopListContent()
	{
		if(topListButton.isOn) {
			SetActiveContent(topListContent);
			SetActiveButton(topListButton);
			
			topListContent.GetComponent<TopListContentController>().SetupTopListView();
			TrackTabPressed("TopListTab");
		}
	}

	private void SetActiveButton(Toggle button)
	{
		// Reselecting the same toggle does nothing. Otherwise the old toggle slides to y -10 and
		// greys its label (child 1), and the new one slides to 0 and turns white, each over 0.2
		// seconds.
		if (activeButton != button) {
			if(activeButton != null) {
				activeButton.transform.DOLocalMoveY(-10f, 0.2f);
				activeButton.transform.GetChild(1).GetComponent<Text>().color = Color.gray;
			}
			
			activeButton = button;
			
			activeButton.transform.DOLocalMoveY(0f, 0.2f);
			activeButton.transform.GetChild(1).GetComponent<Text>().color = Color.white;
		}
	}

	private void SetActiveContent(GameObject content)
	{
		if (activeContent != null) {
			activeContent.SetActive(false);
		}
		
		activeContent = content;
		activeContent.SetActive (true);
	}

	public void GameCenterClicked()
	{
		if (!FilePersistantManager.IsGameCenterActive ()) {
			// Authenticates first when Game Center is not active; only an active session opens the
			// achievements UI.
			GameCenterFactory.AuthenticateGameCenter ();
		}else {
			Social.ShowAchievementsUI();
		}
	}

	public void UpdateRankText(string ranking) 
	{
		rank.text = ranking;
	}

	public void SnapFinished(int activePage)
	{
		// Hidden first so that a page with fewer than two ranking entries shows no stale
		// indicator.
		rankChangeIndicator.gameObject.SetActive (false);
		
		if (userStats != null && userStats.statistics.Count > activePage && userStats.statistics[activePage].subsetOfRankingOverTime != null) {
			List<UserRankingEntry> subsetOfRankingOverTime = userStats.statistics [activePage].subsetOfRankingOverTime;
			SetUpRankingChangedIndicator(ref subsetOfRankingOverTime);
				
			rank.text = userStats.statistics [activePage].ranking.ToString ();
		} else {
			// Without stats or ranking history for this page, the rank reads 1500.
			rank.text = "1500";
		}
	}

	private void SetUpRankingChangedIndicator(ref List<UserRankingEntry> subsetOfRankingOverTime)
	{
		if (subsetOfRankingOverTime.Count > 1) {
			// Sorts newest first. ToList builds a new list, and ref writes it back only to the
			// caller's local, leaving userStats unchanged.
			subsetOfRankingOverTime = subsetOfRankingOverTime.OrderByDescending(item => item.timestamp).ToList ();
			
			long latestRank = subsetOfRankingOverTime [0].ranking;
			long oldRank = subsetOfRankingOverTime [1].ranking;
			
			// Example: a latest rank of 1480 after 1500 shows "-20" in the first colour; 1520
			// after 1500 shows "+20" in the second; equal ranks hide the indicator.
			if (oldRank == latestRank) {
				rankChangeIndicator.gameObject.SetActive (false);
			} else if (oldRank > latestRank) {
				rankChangeIndicator.text = (latestRank - oldRank).ToString ();
				rankChangeIndicator.gameObject.SetActive (true);
				rankChangeIndicator.color = new Color32 (255, 142, 0, 255);
			} else {
				rankChangeIndicator.gameObject.SetActive (true);
				rankChangeIndicator.text = "+" + (latestRank - oldRank).ToString ();
				rankChangeIndicator.color = new Color32 (0, 142, 0, 255);
			}
		}
	}

	private void TrackTabPressed(string tabName)
	{
		// Logs a GUI interaction event tagged with this object's name and the tab name.
		DavinciEvents.LogEvent (Spitfire.Event.GuiInteraction, gameObject.name, tabName);
	}
}
