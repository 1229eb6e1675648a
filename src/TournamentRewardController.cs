/*
 * Drives the weekly tournament reward screen. Awake hooks the view's show and hide events and
 * keeps the view in a static field so that Open can push it through NavigationManager. Before the
 * view shows, the player's labels, the coin-pack and trophy images and the weekly leaderboard
 * table are filled, and the table is scrolled back to the start. Once it is shown, the claim
 * button is enabled unless this tournament's reward is already recorded locally as claimed, and
 * the table animates toward the player's placement. Hiding the view destroys the table's cells.
 */
using UnityEngine;
using UnityEngine.UI;

using Spitfire;
using DavinciConnector;
using Fenlera;

[RequireComponent(typeof(ViewController))]
public class TournamentRewardController : MonoBehaviour
{
	public ToggleUserImage avatar;
	public Text username;
	public Text levelIndicator;
	public Text placeDaily;
	public Text totalPlayers;
	public Button claimButton;
	public Text claimAmount;
	public Image coinPack;
	public Image throphy;

	public TournamentTableViewController tableViewController;

	public Sprite coin_pack_1;
	public Sprite coin_pack_2;
	public Sprite coin_pack_3;
	public Sprite coin_pack_4;

	public Sprite trophy_gold;
	public Sprite trophy_silver;
	public Sprite trophy_bronze;
		
	/// <summary>
	/// Set in Awake, so Open depends on Awake having run on this component; if several instances
	/// wake, the last one replaces it.
	/// </summary>
	private static RuzzleViewController s_viewController;

	public static void Open()
	{
		NavigationManager.Instance.Push(s_viewController);
	}

	private void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnWillHide += OnWillHide;
		s_viewController.OnHidden += OnHide;
	}

	private void OnWillShow()
	{
		SetLabels(UserMethods.Player);
		SetImages();
		tableViewController.SetTableViewData(TournamentMethods.weeklyLeaderboard, false);
		tableViewController.ResetToStart();
	}

	private void OnShow()
	{
		if (FilePersistantManager.IsTournamentRewardClaimed(TournamentMethods.tournament.tournamentId))
		{
			claimButton.interactable = false;
		}
		else
		{
			claimButton.interactable = true;
		}

		tableViewController.AnimateToPlayer(TournamentHelper.GetMeWeeklyPlacement());
	}

	private void OnWillHide()
	{
		CancelInvoke();
	}

	private void OnHide()
	{
		tableViewController.ResetTableView();
	}

	private void SetLabels(RuzzleSessionUser user)
	{
		username.DoEmojiText(user.usernameStripped.ToUpper());
		avatar.SetImage(user as User, false);
		levelIndicator.text = UserMethods.GetCurrentLevelNumber().ToString();
		// The weekly placement is zero-based, so index 0 is shown as place 1.
		placeDaily.text = string.Format(LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PLACE_X"), TournamentHelper.GetMeWeeklyPlacement() + 1);
		totalPlayers.text = string.Format(LocalizationManager.Localize("TOURNAMENT_PANEL_OF_X_PLAYERS"), TournamentHelper.GetNumberOfParticipants());
		// When the participant has no reward, claimAmount keeps whatever text it already had.
		if (TournamentHelper.GetMyWeeklyTournamentParticipant().reward != null)
		{
			claimAmount.text = TournamentHelper.GetMyWeeklyTournamentParticipant().reward.amount.ToString();
		}
	}

	public void ClaimTournamentPrice()
	{
		if (TournamentMethods.tournament != null)
		{
			// The claim is marked locally only once the server call succeeds, so a failed call
			// can be retried.
			var tournamentId = TournamentMethods.tournament.tournamentId;
			TournamentMethods.ClaimTournamentPrice((t, e) =>
			{
				if (e == null)
				{
					FilePersistantManager.SetTournamentRewardClaimed(tournamentId);
				}
				TournamentCallback(t, e);
			});
			// The button is disabled as soon as the request is sent, before the callback arrives,
			// so the claim cannot be started twice while the call is running.
			claimButton.interactable = false;
		}

		// The screen is popped even when there is no current tournament.
		NavigationManager.Instance.Pop();
	}

	private void TournamentCallback(Tournament tournament, Error error)
	{
		// Coins are refreshed whether or not the claim succeeded.
		CommerceMethods.UpdateAvailableCoins();
	}

	private void SetImages()
	{
		// The trophy is hidden first so that a rank below third shows no trophy, even if an
		// earlier opening of the screen enabled one.
		throphy.enabled = false;

		// Maps the one-based rank to images: ranks 1–3 get coin_pack_4 and a gold, silver or
		// bronze trophy; ranks 4–9 get coin_pack_3; ranks 10–16 get coin_pack_2; any other rank
		// gets coin_pack_1. For example, placement index 5 becomes rank 6 and selects coin_pack_3
		// with no trophy.
		switch(TournamentHelper.GetMeWeeklyPlacement()+1)
		{
			case 1:
			{
				coinPack.sprite = coin_pack_4;
				throphy.sprite = trophy_gold;
				throphy.enabled = true;
				break;
			}

			case 2:
			{
				coinPack.sprite = coin_pack_4;
				throphy.sprite = trophy_silver;
				throphy.enabled = true;
				break;
			}

			case 3:
			{
				coinPack.sprite = coin_pack_4;
				throphy.sprite = trophy_bronze;
				throphy.enabled = true;
				break;
			}

			case 4: case 5: case 6: case 7: case 8: case 9:
			{
				coinPack.sprite = coin_pack_3;
				break;
			}

			case 10: case 11: case 12: case 13: case 14: case 15: case 16:
			{
				coinPack.sprite = coin_pack_2;
				break;
			}

			default:
			{
				coinPack.sprite = coin_pack_1;
				break;
			}
		}
	}
}
