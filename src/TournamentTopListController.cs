using UnityEngine;
using UnityEngine.UI;

using Tacticsoft;

using Spitfire;
using Fenlera;
using System.Collections.Generic;

/// <summary>
/// I am implementing the interface ITableViewDataSource, so that
///  this class can supply the TableView with data
/// </summary>
[RequireComponent(typeof(ViewController))]
public class TournamentTopListController : MonoBehaviour, ITableViewDataSource
{
	/// <summary>
	/// The prefab of the cells I want the Table View to display
	/// </summary>
	public TournamentOpponentCell cellPrefab;

	public TournamentTopListBarCell topListHeader;

	/// <summary>
	/// The Table View instance, which is content in this scene
	/// </summary>
	public TableView tableView;

	/// <summary>
	/// The number of cells that the Table View will display
	/// </summary>
	private int m_numRows;

	/// <summary>
	/// An auto-incrementing instance ID for created cells
	/// </summary>
	private int m_numInstancesCreated;

	public List<TournamentParticipant> participants;

	public Sprite up_arrow;
	public Sprite down_arrow;

	private static RuzzleViewController s_viewController;

	public static void Open()
	{
		NavigationManager.Instance.Push(s_viewController);
	}

	private void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnHidden += OnHide;

		tableView.dataSource = this;
	}


	private void OnWillShow()
	{
		participants =  TournamentMethods.weeklyLeaderboard;
		// One extra row for the header bar at row 0.
		m_numRows = TournamentHelper.GetNumberOfParticipants() + 1;
		tableView.ReloadData();
	}

	private void OnHide()
	{
		ResetTableView();
	}

	#region ITableViewDataSource

	/// <summary>
	/// Supplies the Table View with the number of cells it should display
	/// </summary>
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		return m_numRows;
	}

	/// <summary>
	/// Determines what heights each cell of the Table View should be
	/// NOTE: This only uses one height for all cells.
	/// </summary>
	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return ((cellPrefab.transform) as RectTransform).rect.height;
	}

	/// <summary>
	/// Supplies the Table View with an instance of a cell to display at a given row
	/// </summary>
	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		// Row 0 is always the header; participant rows are shifted down by one.
		if (row == 0)
		{
			TournamentTopListBarCell barCell = tableView.GetReusableCell(topListHeader.reuseIdentifier) as TournamentTopListBarCell;
			if (barCell == null)
			{
				barCell = Instantiate(topListHeader);
				barCell.name = "TournamentTopListBarCell_" + (++m_numInstancesCreated).ToString();
			}
			barCell.SetCellData();
			return barCell;
		}

		TournamentOpponentCell cell = tableView.GetReusableCell(cellPrefab.reuseIdentifier) as TournamentOpponentCell;
		if (cell == null)
		{
			cell = Instantiate(cellPrefab);
			cell.name = "TournamentOpponentCell_" + (++m_numInstancesCreated).ToString();
		}
		SetCellData(cell, row);
		return cell;
	}

	private void SetCellData(TournamentOpponentCell cell, int row)
	{
		// Converts the table row to a participant index, so row 1 shows participants[0] ranked 1.
		row--;
		cell.SetCellData(row + 1, participants[row].user, participants[row].stats.score);
		cell.SetTopListPositionIncidator(participants[row].stats.oldPosition, row+1, participants[row].stats.score, up_arrow, down_arrow);
	}

  public void ResetTableView()
  {
  	// Reloading with zero rows releases the cells when the screen hides.
  	m_numRows = 0;
    tableView.ReloadData();
  }

	#endregion
}
