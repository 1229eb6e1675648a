using UnityEngine;
using UnityEngine.UI;

using Tacticsoft;

using Spitfire;

public class TournamentTopListBarCell : TableViewCell
{
	public Text daysLeft;
	public Text winnerGets;
	public Text title;

	/// <summary>
	/// Sets the cell data. Nothing special to do here except to
	/// fill the cell UI data.
	/// </summary>
	public void SetCellData()
	{
		// Counts the current day as remaining: on day 7 this shows 1.
		daysLeft.text = string.Format(LocalizationManager.Localize("TOURNAMENT_DAYS_LEFT"), 7 - TournamentHelper.GetCurrentDay() +1);
		winnerGets.text = string.Format(LocalizationManager.Localize("TOURNAMENT_LEAGUE_DESCRIPTION"), 100);
		title.text = LocalizationManager.Localize("TOURNAMENT_LEAGUE_TITLE");
	}
}
