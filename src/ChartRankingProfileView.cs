/*
 * Builds a fifteen-day ranking line chart for a table cell from a user's ranking history.
 * SetupChart sorts entries newest first and fills a list with real entries plus padding days that
 * repeat a neighbouring ranking, capped at fifteen. It then reverses the list to oldest first for
 * plotting and labelling. The list is the same object stored on the statistic's
 * subsetOfRankingOverTime, so callers see it filled and reversed. Min and max gathered while
 * plotting set the Y-axis labels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using CP.ProChart;
using System.Collections.Generic;
using System.Linq;
using Spitfire;

public class ChartRankingProfileView : Tacticsoft.TableViewCell {

	public LineChart lineChart;
	ChartData2D dataSet;

	public Text yAxisTop;
	public Text yAxisMiddle;
	public Text yAxisBottom;

	public GameObject xAxisLabels;

	private float max = float.MinValue;
	private float min = float.MaxValue;

	private float padding = 10;

	private List<UserRankingEntry> subsetOfRankningData = new List<UserRankingEntry>();


	public void SetupChart(UserStatistic userStats) {
		// Null or empty history leaves the cell as it was; the guard also keeps the first-index
		// and last-index lookups below in range.
		if (userStats != null && userStats.rankingOverTime != null && userStats.rankingOverTime.Count > 0) {
			dataSet = new ChartData2D ();
			max = float.MinValue;
			min = float.MaxValue;
			userStats.subsetOfRankingOverTime = new List<UserRankingEntry> ();
			subsetOfRankningData = userStats.subsetOfRankingOverTime;

			GetSubSetOfData (userStats.rankingOverTime);
			SetLineChartData ();
			SetupLabelsYAxis ();
			SetupLabelsXAxis (userStats.subsetOfRankingOverTime);
		}
	}

	private void SetLineChartData() {

		// Reversing in place puts the oldest day at index 0 and the newest at 14, and reorders the
		// statistic's list too.
		subsetOfRankningData.Reverse ();

		// Any non-empty history always yields exactly fifteen entries, because back-padding adds
		// exactly the shortfall.
		for (int i = 0; i < 15; i++) {
			UserRankingEntry entry = subsetOfRankningData [i];

			dataSet [0, i] = entry.ranking;
			max = (entry.ranking > max) ? (int)entry.ranking : max;
			min = (entry.ranking < min) ? (int)entry.ranking : min;
		}
	
		lineChart.SetSelectedColor (0, new Color32 (255, 142, 0, 255), default(Color32));
		lineChart.SetColor (0, new Color32 (255, 142, 0, 255), default(Color32));
		lineChart.SetValues (ref dataSet);
	}

	private void GetSubSetOfData(List<UserRankingEntry> rankingOverTime) {
	
		rankingOverTime = rankingOverTime.OrderByDescending (item => item.timestamp).ToList();
		FillUpDataPointsUntilNow (rankingOverTime);

		FillUpDataPoints (rankingOverTime);

		if (subsetOfRankningData.Count < 15) {
			AddPaddingDaysBackInTime (15 - subsetOfRankningData.Count, rankingOverTime[rankingOverTime.Count-1]);
		}
	}

	private void FillUpDataPointsUntilNow(List<UserRankingEntry> rankingOverTime) {

		System.DateTime newestTime = CommonHelper.FromUnixTime (rankingOverTime [0].timestamp);
		// Counts missing whole days after the newest entry up to today: a newest entry dated today
		// gives 0, and one from yesterday gives 1, so one entry stamped now is added.
		int days = DaysInBetween (newestTime, DateTime.Now.AddDays(1));

		if (days >= 1)
			AddPaddingDaysUntilNow (days, rankingOverTime[0].ranking);
	}

	private void FillUpDataPoints(List<UserRankingEntry> rankingOverTime) {
	
		for (int i = 0; i < rankingOverTime.Count; i++) {
		
			if (subsetOfRankningData.Count >= 15)
				break;

			subsetOfRankningData.Add (rankingOverTime [i]);
		
			// Entry i is newer than i+1 here, whatever the variable names say; entries dated the
			// 10th and 7th give 2 padding entries, the 9th then the 8th, both carrying the older
			// ranking.
			if (rankingOverTime.Count > i+1) {
				DateTime newestDate = CommonHelper.FromUnixTime (rankingOverTime [i + 1].timestamp);
				DateTime oldestDate = CommonHelper.FromUnixTime (rankingOverTime [i].timestamp);

				int days = DaysInBetween (newestDate, oldestDate);

				if (days >= 1)
					AddPaddingDays (days, rankingOverTime [i + 1]);
			}

		}
	}

	private void AddPaddingDaysUntilNow(int days, long ranking) {
	
		for (int i = 0; i < days; i++) {

			if (subsetOfRankningData.Count >= 15)
				break;

			UserRankingEntry entry = new UserRankingEntry ();
			entry.ranking = ranking;

			System.DateTime paddingUntilNow = System.DateTime.Now.AddDays (-i);
			entry.timestamp = CommonHelper.ToUnixTime (paddingUntilNow);

			subsetOfRankningData.Add (entry);
		}
	}

	private void AddPaddingDays(int days, UserRankingEntry copyRank) {
	
		for (int i = days; i > 0; i--) {
		
			if (subsetOfRankningData.Count >= 15)
				break;

			UserRankingEntry entry = new UserRankingEntry ();
			entry.ranking = copyRank.ranking;

			System.DateTime paddingDate = CommonHelper.FromUnixTime (copyRank.timestamp).AddDays (i);
			entry.timestamp = CommonHelper.ToUnixTime (paddingDate);

			subsetOfRankningData.Add (entry);
		}
	}

	private void AddPaddingDaysBackInTime(int days, UserRankingEntry copyRank) {

		for (int i = 0; i < days; i++) {

			if (subsetOfRankningData.Count >= 15)
				break;

			UserRankingEntry entry = new UserRankingEntry ();
			entry.ranking = copyRank.ranking;

			System.DateTime paddingDate = CommonHelper.FromUnixTime (copyRank.timestamp).AddDays (-i-1);
			entry.timestamp = CommonHelper.ToUnixTime (paddingDate);

			subsetOfRankningData.Add (entry);
		}
	}

	/// <summary>
	/// Subtracting one turns the calendar-day gap into the number of days strictly between the two
	/// dates.
	/// </summary>
	private int DaysInBetween(DateTime startDate, DateTime endDate) {
		TimeSpan difference = endDate.Date - startDate.Date;
		return (int)difference.TotalDays - 1;
	}

	private void SetupLabelsYAxis() {

		// With max 37 and min 12: top is round(9.4)*5=45, bottom is round(0.4)*5=0, and middle is
		// (int)49/2=24, shown as 25; Math.Round sends halves to the even number.
		yAxisTop.text = Math.Round((max + padding) / 5d) * 5 + "";
		yAxisBottom.text = Math.Round ((min - padding) / 5d) * 5 + "";
		int halfMin = (int)(max + min) / 2;
		yAxisMiddle.text = Math.Round (halfMin / 5d) * 5 + "";
	}

	private void SetupLabelsXAxis(List<UserRankingEntry> rankingOverTime) {

		// Shows the oldest day, three middle days and the newest day; this needs the fifteen-entry
		// list.
		xAxisLabels.transform.GetChild (0).GetComponent<Text> ().text = GetDateLabel (rankingOverTime [0].timestamp);
		xAxisLabels.transform.GetChild (1).GetComponent<Text> ().text = GetDateLabel (rankingOverTime [3].timestamp);
		xAxisLabels.transform.GetChild (2).GetComponent<Text> ().text = GetDateLabel (rankingOverTime [7].timestamp);
		xAxisLabels.transform.GetChild (3).GetComponent<Text> ().text = GetDateLabel (rankingOverTime [11].timestamp);
		xAxisLabels.transform.GetChild (4).GetComponent<Text> ().text = GetDateLabel (rankingOverTime [14].timestamp);
	}

	private string GetDateLabel(long timestamp) {
		System.DateTime time = CommonHelper.FromUnixTime (timestamp);

		int day = time.Day;
		return day.ToString() + "/" + time.Month.ToString();
	}

}
