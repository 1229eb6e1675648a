/*
 * Lists pending game invites in a table view and lets each one be declined. On each show, the list
 * is fetched again from MainTableViewContoller and the table is reloaded. The table then asks this
 * object for row counts, heights and cells. Declining an entry calls DeclineGameInvite, removes
 * the row and reloads, and the view pops itself once no rows remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;
using Fenlera;


[RequireComponent (typeof(ViewController))]
public class InvitedListController : MonoBehaviour, ITableViewDataSource
{
	List<Spitfire.Game> cellList = new List<Spitfire.Game>();
	public GenericUserCellController cellPrefab;
	public TableView tableView;

	private int numInstancesCreated;

	static ViewController s_viewController;

	public static void Open() {
		NavigationManager.Instance.Push(s_viewController);
	}

	void Awake()
	{
		s_viewController = GetComponent<ViewController>();

		s_viewController.OnWillShow += OnWillShow;

		tableView.dataSource = this;

	}

	void OnWillShow()
	{
		cellList = MainTableViewContoller.GetPendingInvites();
		tableView.ReloadData();
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return cellList.Count;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		// The last row, or the only row, is 20 units taller than the prefab: with a prefab 100
		// high, it gets 120.
		if (IsBottomCell(row) || IsSingleCell(row))
		{
			Rect rect = (cellPrefab.transform as RectTransform).rect;
			return rect.height+20;
		}
		else
			return (cellPrefab.transform as RectTransform).rect.height;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		GenericUserCellController cell = tableView.GetReusableCell(cellPrefab.reuseIdentifier)
			as GenericUserCellController;
		if (cell == null)
		{
			cell = GameObject.Instantiate(cellPrefab) as GenericUserCellController;
			// New cells get a running count in their name; reused cells keep theirs.
			cell.name = "GeneralCell_" + (++numInstancesCreated);
		}

		SetCellData(cell, row);
		return cell;
	}

	private bool IsBottomCell(int row)
	{
		return row == cellList.Count - 1;
	}

	private bool IsSingleCell(int row)
	{
		return cellList.Count == 1;
	}

	private bool IsTopCell(int row)
	{
		return row == 0;
	}

	public void SetCellData(TableViewCell cell, int row)
	{
		GenericUserCellController betterCell = cell as GenericUserCellController;

		// Change the information that belongs to each cell
		betterCell.SetCellPendingInvite(cellList[row].Opponent);

		// A reused cell still holds the listener of the row it showed before, and clearing it
		// keeps one tap from declining two invites. The row index is captured here and stays
		// correct, because each removal reloads and rebinds all rows.
		betterCell.playButton.onClick.RemoveAllListeners();
		betterCell.playButton.onClick.AddListener(() => {
			RemoveCell(row);

		});

		// A single row counts as both top and bottom, so it is tested first.
		if (IsSingleCell(row))
			betterCell.SetAsSingle();
		else if (IsTopCell(row))
			betterCell.SetAsTop();
		else if (IsBottomCell(row))
			betterCell.SetAsBottom();
		else
			betterCell.SetAsNormal();
	}

	public void RemoveCell(int row)
	{

		if (cellList.Count > 0)
		{

			Spitfire.GameMethods.DeclineGameInvite(cellList[row].id, cellList[row].language);


			cellList.RemoveAt(row);
			tableView.ReloadData();
		}

		// Pops the view once nothing is left, including when called on a list that was already
		// empty.
		if (cellList.Count <= 0)
		{
			NavigationManager.Instance.Pop();
		}
	}
}
