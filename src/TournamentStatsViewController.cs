/*
 * Builds the round-summary climbing slider. SetTournamentData fills the place labels, removes the
 * indicators left by the previous call, creates one indicator per participant in the climbing
 * window and chooses the headline text from the climbing state. Each indicator gets a role
 * (leader, player, ghost of the player or opponent) from its index, its user id and the state.
 * Each indicator starts at a position based on the window's incoming order and receives a target
 * position based on the order after the daily sort. StartAnimations then tells every indicator to
 * move. The window list passed in is sorted in place, so the caller's list is reordered too.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using Spitfire;

public class TournamentStatsViewController : MonoBehaviour
{
	public Text currentPlace;
	public Text totalPlaces;
	public Text comment;
	public Text commentTiny;
	public int currentScore;

	public Text youAreAt;

	public RectTransform sliderContent;
	public GameObject indicatorPrefab;

	public List<TournamentParticipant> placements;
	public TournamentHelper.ClimbingState state;

	private List<GameObject> playerIndicators = new List<GameObject>();

	public void SetTournamentData(TournamentHelper.ClimbingState state, List<TournamentParticipant> placements)
	{
		youAreAt.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_YOU_ARE_AT");

		currentPlace.text = string.Format(LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PLACE_X"), TournamentHelper.GetMeDailyPlacement()+1);
		totalPlaces.text = string.Format(LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_OF_X_TODAY"), TournamentHelper.GetNumberOfParticipants()+1);

		// Old indicators are destroyed before new ones are built, so repeated calls do not stack
		// icons on the slider.
		DestroyPlayerIndicators();
		SetupPlayerIndicators(state, placements);
		SetCommentText(state);
	}

	private void SetCommentText(TournamentHelper.ClimbingState state)
	{
		switch(state)
		{
			case TournamentHelper.ClimbingState.Alone:
				{
					comment.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_NEW_LEADER_TITLE");
					commentTiny.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_NEW_LEADER_TEXT");
					break;
				}

			case TournamentHelper.ClimbingState.PassedMyself:
				{
					comment.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PASSED_GHOST_TITLE");
					commentTiny.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PASSED_GHOST_TEXT");
					break;
				}
	
			case TournamentHelper.ClimbingState.PassedOpponent:
				{
					comment.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PASSED_OPPONENT_TITLE");
					commentTiny.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PASSED_OPPONENT_TEXT");
					break;
				}

			case TournamentHelper.ClimbingState.PassedLeader:
			{		
					comment.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_NEW_LEADER_TITLE");
					commentTiny.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_NEW_LEADER_TEXT");
				break;
			}

		case TournamentHelper.ClimbingState.PassedMyselfLeader:
			{		
					comment.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_BETTER_LEADER_TITLE");
					commentTiny.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_BETTER_LEADER_TEXT");
				break;
			}

		default:
		{
			comment.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_NOT_PASSED_TITLE");
			commentTiny.text = LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_NOT_PASSED_TEXT");
			break;
		}
	}
  }

  private void DestroyPlayerIndicators()
  {
  	foreach (GameObject indicator in playerIndicators)
    {
      Destroy(indicator);
    }
    playerIndicators.Clear();
  }

	void SetupPlayerIndicators(TournamentHelper.ClimbingState state, List<TournamentParticipant> climbingWindow) 
	{
		this.state = state;
		// Keeps a reference to the same list that is sorted further down, not a copy.
		placements = climbingWindow;
		RectTransform sliderParent = sliderContent.transform as RectTransform;
		float sliderWidth = sliderParent.rect.width;

		// Both arrays are indexed by position in the window: initialPositions uses the order
		// before sorting, and targetPositions is read using the order after sorting.
		float[] initialPositions = new float[climbingWindow.Count];
		float[] targetPositions = new float[climbingWindow.Count];
		// calculate initial/target positions per player indicator
		if (climbingWindow.Count <= 1)
		{
			//Only 1 player, set him into the middle
			initialPositions[0] = 0f; 
			targetPositions[0] = sliderWidth * 0.5f;
		}
		else
		{
			for(int i = 0; i < climbingWindow.Count; i++)
			{
				// Spreads the indicators evenly from right to left. With a width of 300 and 3
				// participants, index 0 sits at 300, index 1 at 150 and index 2 at 0.
				initialPositions[i] = (sliderWidth/(climbingWindow.Count-1))*(climbingWindow.Count-i-1);

				//In case the player is the last one in the window
				if (climbingWindow[climbingWindow.Count-1].user.userId == UserMethods.Player.userId)
				{
					// When the player is last in the window, the targets are squeezed toward the
					// right edge by 0.8. With a width of 300 and 3 participants, the targets are
					// 300, 180 and 60, so the field closes in.
					targetPositions[i] = sliderWidth-(sliderWidth/(climbingWindow.Count-1))*(i)*0.8f;
				} 
				else 
				{
					// Otherwise each target equals its start, and an indicator moves only if the
					// sort gives its participant a different index.
					targetPositions[i] = initialPositions[i];
				}
			}
		}
		bool playerWasCreated = false;

		// Walks the window from the end, so playerIndicators holds the indicators in reverse
		// window order.
		for(int j = climbingWindow.Count-1; j >= 0; j--)
		{
			GameObject obj = (GameObject)Instantiate(indicatorPrefab, Vector3.zero, Quaternion.identity);
			RectTransform t = obj.transform as RectTransform;
			t.SetParent(sliderParent, false);

			// Index 0 is the top of the window. Its icon is the leader, unless the state says the
			// leader was passed; in that case it is drawn as the player.
			if (j == 0 && climbingWindow.Count > 1) 
			{
				if (state == TournamentHelper.ClimbingState.PassedMyselfLeader || state == TournamentHelper.ClimbingState.PassedLeader)
				{
					obj.GetComponent<TournamentClimbingIcon>().SetAsPlayer(climbingWindow[j]);
				}
				else
				{
					obj.GetComponent<TournamentClimbingIcon>().SetAsLeader(climbingWindow[j]);
				}
			} 
			else if (climbingWindow[j].user.userId == UserMethods.Player.userId && !playerWasCreated)
			{
				if (state == TournamentHelper.ClimbingState.PassedMyselfLeader || state == TournamentHelper.ClimbingState.PassedLeader)
				{
					obj.GetComponent<TournamentClimbingIcon>().SetAsLeader(climbingWindow[j]);
				}
				else
				{
					obj.GetComponent<TournamentClimbingIcon>().SetAsPlayer(climbingWindow[j]);
				}
				playerWasCreated = true;
			} 
			else if (climbingWindow[j].user.userId == UserMethods.Player.userId)
			{
				// Any further entries for the same user are drawn as ghosts of the player's
				// earlier score.
				obj.GetComponent<TournamentClimbingIcon>().SetAsGhostPlayer(climbingWindow[j]);
			} 
			else 
			{
				obj.GetComponent<TournamentClimbingIcon>().SetAsOpponent(climbingWindow[j]);
			}
            
			t.anchoredPosition = new Vector2(initialPositions[j], 0);

			playerIndicators.Add(obj);
		}

		// The sort reorders the shared list so that each participant's new index selects its
		// target.
		climbingWindow.Sort(new TournamentMethods.TournamentParticipantDailyComparer());

		for(int player = 0; player < playerIndicators.Count; player++)
		{
			GameObject playerIndicator = playerIndicators[player];

			for(int participant = 0; participant < climbingWindow.Count; participant++)
			{
				// Matches by reference: an indicator whose participant moved from index 2 to index
				// 1 gets targetPositions[1].
				if (climbingWindow[participant] == playerIndicator.GetComponent<TournamentClimbingIcon>().participant)
				{
					playerIndicator.GetComponent<TournamentClimbingIcon>().targetPosition = targetPositions[participant];
				}
			}
		}
	}

	/// <summary>
	/// Call only after SetTournamentData; it animates whatever indicators the last setup created.
	/// </summary>
	public void StartAnimations()
	{
		for (int i = 0; i < playerIndicators.Count; i++)
		{
			GameObject current = playerIndicators[i];
			current.GetComponent<TournamentClimbingIcon>().AnimateMove();
		}
	}
}
