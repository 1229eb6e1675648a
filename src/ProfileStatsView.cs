/*
 * Builds a player's statistics page as a column of cells under contentParent. It adds a ranking
 * chart first, then one row per statistic, then optionally a game-statistics cell whose click
 * opens the game stats screen for the statistic's language. With no statistic the chart receives
 * null and every row reads the localized HIDDEN text. Rows are numbered by a running counter
 * passed to each cell.
 */
using UnityEngine;
using System;
using Spitfire;

public class ProfileStatsView : MonoBehaviour {
	public GameObject dataCellPrefab;
	public GameObject gameStatsPrefab;
	public GameObject chartPrefab;
	
	public RectTransform contentParent;
	
	public bool addGameStatisticsCell;

	private UserStatistic userStats;
	/// <summary>
	/// Incremented once per data row and never reset, so calling SetupView again on the same view
	/// continues numbering where the last call stopped.
	/// </summary>
	private int numberOfCells;

	public void SetupView(UserStatistic userStats, bool addGameStatisticsCell)
	{
		this.addGameStatisticsCell = addGameStatisticsCell;
		this.userStats = userStats;
		
		// A null statistic builds the hidden layout: twelve rows with the same titles as the
		// filled layout.
		if (userStats == null) {
			CreateCellsForChart (true);
			SetupTableViewCellsHidden ();
		} else {
			CreateCellsForChart (false);
			SetupTableViewCells (userStats);
		}
		
		if (addGameStatisticsCell) {
			CreateCellsForGameStatistics ();
		}
	}
	
	public void CreateCellsForChart(bool noData)
	{
		GameObject chartCell = (GameObject)Instantiate(chartPrefab, Vector3.zero, Quaternion.identity);
		// worldPositionStays is false, so the cell takes its position from contentParent instead
		// of keeping world coordinates.
		chartCell.transform.SetParent(contentParent, false);

		if (noData) {
			chartCell.GetComponent<ChartRankingProfileView> ().SetupChart (null);
		} else {
			chartCell.GetComponent<ChartRankingProfileView> ().SetupChart (userStats);
		}
	}
	
	public void CreateCellsForGameStatistics()
	{
		GameObject chartCell = (GameObject)Instantiate(gameStatsPrefab, Vector3.zero, Quaternion.identity);
		chartCell.transform.SetParent(contentParent, false);
		chartCell.GetComponent<GameStatisticsCellController> ().SetLabels (LocalizationManager.Localize ("Game statistics"));
		// Each call adds a new cell with its own subscription to GameStatisticsClicked.
		chartCell.GetComponent<GameStatisticsCellController> ().onGameStatsClicked+=GameStatisticsClicked;
	}

	private void CreateCell(string title, string data)
	{
		GameObject cell = (GameObject)Instantiate(dataCellPrefab, Vector3.zero, Quaternion.identity);
		cell.transform.SetParent(contentParent, false);
		// Passes the counter before incrementing it, so the first row gets 0.
		cell.GetComponent<DataCellController>().SetLabels(numberOfCells, title, data);
		numberOfCells++;
	}
	
	private void SetupTableViewCellsHidden() {
		CreateCell (LocalizationManager.Localize ("STATS_LABEL_BEST_RANKING"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Highest round score"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Highest game score"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Highest word count"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Number of games"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Number of wins"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Number of losses"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Number of draws"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("STATS_LABEL_WIN_STREAK"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Longest word"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("Best word"), LocalizationManager.Localize ("HIDDEN"));
		CreateCell (LocalizationManager.Localize ("STATS_LABEL_SWIPE_DISTANCE"), LocalizationManager.Localize ("HIDDEN"));
	}
	
	private void SetupTableViewCells(UserStatistic userStats) {
		CreateCell (LocalizationManager.Localize ("STATS_LABEL_BEST_RANKING"), userStats.bestRanking.ToString ());
		CreateCell (LocalizationManager.Localize("Highest round score"), string.Format (LocalizationManager.Localize("{0} points"), userStats.bestScoreInRound));
		CreateCell (LocalizationManager.Localize("Highest game score"), string.Format (LocalizationManager.Localize("{0} points"), userStats.bestScoreInMatch));
		CreateCell (LocalizationManager.Localize ("Highest word count"), userStats.mostWordsInRound.ToString ());
		// Derived rather than read, e.g. 5 won, 3 lost and 2 drawn give 10 games.
		int totalGames = userStats.won + userStats.lost + userStats.draw;
		CreateCell (LocalizationManager.Localize ("Number of games"), totalGames.ToString ());
		CreateCell (LocalizationManager.Localize ("Number of wins"), userStats.won.ToString ());
		CreateCell (LocalizationManager.Localize ("Number of losses"), userStats.lost.ToString ());
		CreateCell (LocalizationManager.Localize ("Number of draws"), userStats.draw.ToString ());
		CreateCell (LocalizationManager.Localize ("STATS_LABEL_WIN_STREAK"), userStats.winningStreak.ToString ());
		// Without a longest word that row is skipped, so the filled layout can have eleven rows
		// instead of twelve.
		if (userStats.longestWord != null) {
			CreateCell (LocalizationManager.Localize ("Longest word"), userStats.longestWord.ToUpper ());
		}
		// Without a best word the row shows only the bracketed score.
		if (userStats.bestWord == null)
			CreateCell (LocalizationManager.Localize ("Best word"), " (" + string.Format (LocalizationManager.Localize ("{0} points"), userStats.bestWordScore) + ")");
		else
			CreateCell (LocalizationManager.Localize ("Best word"), userStats.bestWord.ToUpper () + " (" + string.Format (LocalizationManager.Localize ("{0} points"), userStats.bestWordScore) + ")");
		// Divides swipeDistance by 100 and rounds, e.g. 12345 shows 123 followed by the localized
		// metres label.
		CreateCell (LocalizationManager.Localize ("STATS_LABEL_SWIPE_DISTANCE"), Mathf.Round (userStats.swipeDistance / 100).ToString () + " " + LocalizationManager.Localize ("STATS_VALUE_METERS"));
	}
	public void GameStatisticsClicked()
	{
		// The hidden layout has no statistic, so a click there does nothing.
		if (userStats == null) {
			return;
		}
		GameStatisticsController.Open (userStats.language);
	} 
}
