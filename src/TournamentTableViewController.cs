/*
 * Lays out a horizontal leaderboard strip. SetTableViewData stores the list and the score mode,
 * then creates one cell per participant under contentParent, each with a one-based rank and either
 * its daily or its total score. Cells are only removed by ResetTableView, so calling
 * SetTableViewData again without a reset adds cells after the existing ones. AnimateToPlayer and
 * AnimateToEnd slide contentParent with relative DOTween moves, and ResetToStart cancels those
 * moves and returns to zero.
 */
using UnityEngine;
using DG.Tweening;

using Spitfire;
using System.Collections.Generic;

public class TournamentTableViewController : MonoBehaviour
{
	/// <summary>
	/// The prefab of the cells I want the Table View to display
	/// </summary>
	public GameObject cellPrefab;

	public RectTransform contentParent;

	public List<TournamentParticipant> participants;

	public bool userStartedScrolling;

	/// <summary>
	/// Chooses stats.dailyScore when true and stats.score when false.
	/// </summary>
	private bool dailyScore = true;

	public void SetTableViewData(List<TournamentParticipant> participants, bool dailyScore)
	{
		this.participants = participants;
		this.dailyScore = dailyScore;
		CreateCells();
	}

	private void CreateCells()
	{
		int i = 0;
		foreach(TournamentParticipant participant in participants)
		{
			GameObject obj = (GameObject)Instantiate(cellPrefab, Vector3.zero, Quaternion.identity);
			RectTransform t = obj.transform as RectTransform;
			t.SetParent(contentParent, false);
			SetCellData(obj.GetComponent<TournamentOpponentCell>(), i);
			i++;
		}
	}

	private void SetCellData(TournamentOpponentCell cell, int row)
	{
		if (dailyScore)
		{
			cell.SetCellData(row+1, participants[row].user, participants[row].stats.dailyScore);
		} 
		else 
		{
			cell.SetCellData(row+1, participants[row].user, participants[row].stats.score);
		}
	}

	public void ResetTableView()
	{
		foreach (Transform child in contentParent) 
	 	{
     		Destroy(child.gameObject);
 		}
	}

	/// <summary>
	/// Once set, this flag blocks automatic scrolling; nothing in this class clears it.
	/// </summary>
	public void UserStaredScrolling()
	{
		if (!userStartedScrolling)
		{
			userStartedScrolling = true;
		}
	}

	/// <summary>
	/// Runs only when the user has not scrolled and there are more than 5 participants. A placement
	/// in the last three jumps to the end, and placements 0 and 1 do not move. For example,
	/// placement 4 with cells 100 wide in a view 500 wide moves by -400 + 200 = -200 over 0.4
	/// seconds, which centres the cell.
	/// </summary>
	public void AnimateToPlayer(int placement)
	{
		if (!userStartedScrolling && TournamentHelper.GetNumberOfParticipants() > 5) 
		{
			int PlayersAfterCutline = TournamentHelper.GetNumberOfParticipants() - 3;
			float value;
			if (placement > PlayersAfterCutline)
			{
				AnimateToEnd();
			} 
			else if (placement > 1) 
			{
				float factor = 0.1f;
				Rect rect;
				rect = (cellPrefab.transform as RectTransform).rect;
				value = rect.width;
				value = -(placement*value);
				float offset = (transform as RectTransform).rect.width/2 - rect.width/2;
				value += offset;

				float duration = factor * placement;
				contentParent.DOLocalMoveX(value, duration).SetRelative();
			}
		}
	}

	/// <summary>
	/// Moves by the view width minus the content width, relative to the current position, over 2
	/// seconds, so the last cells line up with the right edge.
	/// </summary>
	public void AnimateToEnd()
	{
		float value;
		Rect rect;
		rect = contentParent.rect;
		value = -rect.width;
		float offset = (transform as RectTransform).rect.width;
		value += offset;
		contentParent.DOLocalMoveX(value, 2f).SetRelative();
	}

	public void ResetToStart()
	{
		// Running tweens are killed first, so an unfinished relative move cannot land after the
		// reset.
		contentParent.DOKill();
		contentParent.DOLocalMoveX(0, 0f);
	}
}
