/*
 * Lists previous opponents, each once, in a table where each row can invite that player to a game.
 * The list is fetched after the view is shown, merged into cellList with duplicates dropped by
 * user ID, and cleared when the view hides. A row's play button opens a confirm popup. The chosen
 * row is kept in sendInviteRow until the popup's confirm callback marks that entry as invited,
 * redraws the table and sends the invite. Row position decides the cell style and the extra height
 * of the last or only row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using DavinciConnector;
using Spitfire;

[RequireComponent(typeof(global::Fenlera.ViewController))]
public class PreviousOpponentsController : MonoBehaviour, Tacticsoft.ITableViewDataSource
{
	public GenericUserCellController cellPrefab;
	public Tacticsoft.TableView tableView;

	/// <summary>
	/// Row data in display order; a row index is always the list index.
	/// </summary>
	private List<CellDescription> cellList = new List<CellDescription> ();
	private int numInstancesCreated;
	/// <summary>
	/// Row picked in InvitePlayerToGame, read later by InviteConfirmDelegate once the popup is
	/// confirmed.
	/// </summary>
	private int sendInviteRow;

	private static RuzzleViewController s_viewController;

	/// <summary>
	/// Per-row data; as a struct, changes to a list element must be written back into the list.
	/// </summary>
	struct CellDescription
	{
		public RuzzleUser user;
		public bool alreadyInvited;
		public long userID;

		public CellDescription (RuzzleUser user, long userID, bool invited)
		{
			this.user = user;
			this.alreadyInvited = invited;
			this.userID = userID;
		}
	}

	public static void Open ()
	{
		Fenlera.Singleton<Fenlera.NavigationManager>.Instance.Push (s_viewController);
	}

	void Awake ()
	{
		s_viewController = GetComponent <RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
		s_viewController.OnHidden += OnHide;

		tableView.dataSource = this;
	}

	void OnWillShow ()
	{
		tableView.ReloadData ();
	}

	void OnShow ()
	{
		GetPreviousOpponents ();
	}

	void OnHide ()
	{
		cellList.Clear ();
		tableView.ReloadData ();
	}

	public int GetNumberOfRowsForTableView (Tacticsoft.TableView tableView)
	{
		return cellList.Count;
	}

	public float GetHeightForRowInTableView (Tacticsoft.TableView tableView, int row)
	{
		if (IsBottomCell (row) || IsSingleCell (row))
		{
			Rect r = (cellPrefab.transform as RectTransform).rect;
			// The last row, or the only one, is 20 units taller than the prefab.
			return r.height + 20;
		}

		return (cellPrefab.transform as RectTransform).rect.height;
	}

	public Tacticsoft.TableViewCell GetCellForRowInTableView (Tacticsoft.TableView tableView, int row)
	{
		Tacticsoft.TableViewCell cell = tableView.GetReusableCell (cellPrefab.reuseIdentifier);
		if (cell == null) {
			cell = Instantiate (cellPrefab);
			cell.name = "PreviousOpponentCellController_" + ++numInstancesCreated;
		}
			
		SetCellData (cell, row);

		return cell;
	}

	void SetCellData (Tacticsoft.TableViewCell cell, int row)
	{
		GenericUserCellController cellController = cell as GenericUserCellController;
		cellController.SetCellPreviousOpponent (cellList [row].user, cellList [row].alreadyInvited);

		// Cells are reused across rows, so old listeners must go before adding this row's, or one
		// click would invite several players.
		cellController.playButton.onClick.RemoveAllListeners();
		cellController.playButton.onClick.AddListener(() => InvitePlayerToGame(row));

		// Single is tested first because a lone row is also both top and bottom.
		if (IsSingleCell (row))
		{
			cellController.SetAsSingle ();
		}
		else if (IsTopCell (row))
		{
			cellController.SetAsTop ();
		}
		else if (IsBottomCell (row))
		{
			cellController.SetAsBottom ();
		}
		else
		{
			cellController.SetAsNormal ();
		}
	}

	#region DataHandling
	void GetPreviousOpponents ()
	{
		OpponentStatsList opponentStatsList = StatisticMethods.GetOpponentStatsList (FilePersistantManager.GetCurrentLanguage (), OpponentStatsListRecieved);
		// The returned list is merged right away, and the callback merges again later; dropping
		// duplicates by user ID keeps rows unique.
		OpponentStatsListRecieved (opponentStatsList, null);
	}

	void OpponentStatsListRecieved (OpponentStatsList opponentStatsList, Error error)
	{
		if (opponentStatsList != null && opponentStatsList.opponentStatistics != null)
		{
			foreach (OpponentStats opponentStat in opponentStatsList.opponentStatistics)
			{
				AvoidAddingDuplicates (opponentStat.opponent);
			}

			tableView.ReloadData ();
		}
	}

	void AvoidAddingDuplicates (RuzzleUser opponent)
	{
		if (cellList.Any(item => item.userID == opponent.userId) == false)
		{
			// An opponent counts as already invited when any cached request game has that
			// opponent's user ID.
			bool alreadyInvited = GameMethods.GetAllGameListsFromCache ().Requests.Any (game => game.Opponent.userId == opponent.userId);
			cellList.Add (new CellDescription (opponent, opponent.userId, alreadyInvited));
		}
	}
	#endregion

	#region CellLocationLogic
	bool IsBottomCell (int row)
	{
		return row == cellList.Count - 1;
	}

	bool IsSingleCell (int row)
	{
		return cellList.Count == 1;
	}

	bool IsTopCell (int row)
	{
		return row == 0;
	}
	#endregion

	#region InvitePlayerLogic
	public void InvitePlayerToGame (int row)
	{
		sendInviteRow = row;

		MessageChoiceAlertData data = new MessageChoiceAlertData ();
		data.OnConfirm = InviteConfirmDelegate;
		data.titleText = string.Format(LocalizationManager.Localize("Invite {0} to a game?"), cellList [row].user.usernameStripped);
		data.confirmButtonText = LocalizationManager.Localize ("Invite");
		data.cancelButtonText = LocalizationManager.Localize ("Cancel");

		s_viewController.ShowPopup (data);
	}

	public void InviteConfirmDelegate ()
	{
		CellDescription description = cellList [sendInviteRow];
		// Removing and reinserting at the same index writes the modified struct copy back without
		// changing row order.
		cellList.RemoveAt (sendInviteRow);

		description.alreadyInvited = true;

		cellList.Insert (sendInviteRow, description);
		tableView.ReloadData ();

		GameMethods.SendGameInvite (cellList [sendInviteRow].userID, FilePersistantManager.GetCurrentLanguage ());
	}
	#endregion
}
