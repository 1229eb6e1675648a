/*
 * Supplies rows to a table view that lists the words found in a round, with a mini board and
 * summary for the word at the table's centre. GenerateData builds the player's, the opponent's and
 * the merged word lists, each sorted by descending score. SwapActiveContent switches between these
 * found words and the full list of possible words. The table always has two more rows than words:
 * the first and last rows are empty spacers, and data row r shows move r-1. UpdateMiniBoard maps
 * the row at the vertical centre back to a move, clamped into range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Spitfire;

public class StatsTableViewController : MonoBehaviour, Tacticsoft.ITableViewDataSource
{
	public StatsScrollViewCell cellPrefab;
	public EmptyCellController emptyCellPrefab;
	public Tacticsoft.TableView tableView;
	public BoardMiniController boardMiniController;
	public SummaryController summaryController;
	public RectTransform tableViewRect;
	public Board board;
	public GameRound gameRound;


	public List<GameRoundMove> allFoundMoves = new List<GameRoundMove>();
	private List<GameRoundMove> myMoves = new List<GameRoundMove>();
	private List<GameRoundMove> opponentMoves = new List<GameRoundMove>();

	private bool showAllWords = false;
	/// <summary>
	/// Word count plus the two spacer rows. A value of 2 or less means only the spacers exist.
	/// </summary>
	private int numRows = 0;
	private int numInstancesCreated = 0;

	public GameObject scrollRectContent;

	private int emptyCellHeight;

	public FloatingStoreCellToggler storeCellToggler;
    	
	private void OnEnable()
	{
		tableView.dataSource = this;
		StartCoroutine(UpdateRectTransform());
	}

	public void OnWillShow()
	{
		storeCellToggler.OnWillShow();
		storeCellToggler.SetForceHide(true);
	}

	public void GenerateData()
	{
		myMoves.Clear();
		allFoundMoves.Clear();
		opponentMoves.Clear();

		if (AbstractGameController.isPracticeMode || 
			AbstractGameController.isTutorialMode || 
			AbstractGameController.isTournamentMode)
		{
			// In these modes the player's moves are the only source, so the merged list and the
			// player's list hold the same moves.
			allFoundMoves.AddRange(GameResultData.Instance.listMoves);
			myMoves.AddRange(GameResultData.Instance.listMoves);
			myMoves = myMoves.OrderByDescending(s => s.TotalScore).ToList();
            allFoundMoves = allFoundMoves.OrderByDescending(s => s.TotalScore).ToList();
		}
		else
		{
			GenerateFoundWordsGameMode();
		}

		numRows = allFoundMoves.Count + 2;

		// Sorted so that index 0 is the highest-scoring possible word, which CheckAchievement and
		// the all-words view rely on.
		GameResultData.Instance.listAllMoves = GameResultData.Instance.listAllMoves.OrderByDescending(s => s.TotalScore).ToList();		
		CheckAchievement();
	}

	private void CheckAchievement()
	{
		if (myMoves.Count > 0)
		{
			if (GameResultData.Instance.listAllMoves.Count > 0)
			{
				// Both lists are sorted by descending score, so the achievement update fires only
				// when the player's best word matches the top possible word.
				GameRoundMove myBestMove = myMoves[0];
				GameRoundMove bestMove = GameResultData.Instance.listAllMoves[0];
				if (myBestMove.Word == bestMove.Word)
				{
					Ultimate.UpdateUltimateAchievement();

					if (AchievementMethods.newlyCompletedAchievements.Count > 0)
					{
						AchievementHelper.ShowAchievementDetailPopup();
					}
				}
			}
		}
	}

	IEnumerator UpdateRectTransform()
	{
		// Waits one frame before reading the rect height. With a 600-unit table the spacer height
		// is 600/2 - 25 = 275, which lets the first and last words scroll to about the centre.
		yield return 0;
		emptyCellHeight = (int)((tableViewRect.rect.height / 2) - 25);
		tableView.ReloadData();
	}
        
	public void UpdateEmtpyCellHeight()
	{

	}

	#region TableView Functions

	public int GetNumberOfRowsForTableView(Tacticsoft.TableView tableView)
	{
		return numRows;
	}
        
	public float GetHeightForRowInTableView(Tacticsoft.TableView tableView, int row)
	{
		RectTransform rect = cellPrefab.transform as RectTransform;
		// The first and last rows are the spacers; every other row uses the prefab's height.
		if (row == 0 || row == (numRows - 1))
		{
			return emptyCellHeight;
		}
		else
		{
			return rect.rect.height;
		}
	}
        
	public Tacticsoft.TableViewCell GetCellForRowInTableView(Tacticsoft.TableView tableView, int row)
	{
		if (row == 0 || row == (numRows - 1))
		{
			EmptyCellController cell = tableView.GetReusableCell(emptyCellPrefab.reuseIdentifier) as EmptyCellController;
			if(cell == null)
			{
				cell = (EmptyCellController)GameObject.Instantiate (emptyCellPrefab);
				// The counter is shared with data cells and serves only to give each new instance
				// a distinct name.
				cell.name = "StatsScrollViewCellLastFirst_" + ++numInstancesCreated;
			}
			return cell;
		}

		StatsScrollViewCell scroll_cell = tableView.GetReusableCell(cellPrefab.reuseIdentifier) as StatsScrollViewCell;
		if(scroll_cell == null)
		{
			scroll_cell = (StatsScrollViewCell)GameObject.Instantiate (cellPrefab);
			scroll_cell.name = "StatsScrollViewCell_" + ++numInstancesCreated;
		}
		SetCellData(scroll_cell,row);
		return scroll_cell;
	}
	#endregion TableView Functions

	private void SetCellData (StatsScrollViewCell cell,int row)
	{
		if(showAllWords)
		{
			// Row 0 is a spacer, so row r shows move r-1. In the all-words view the third flag is
			// always true.
			GameRoundMove move = GameResultData.Instance.listAllMoves [row - 1];
			cell.SetCellData (move, myMoves.Exists(item=>item.Word == move.Word),true); 
		} 
		else 
		{
			GameRoundMove move = allFoundMoves [row - 1];
			cell.SetCellData (move, myMoves.Exists (item => item.Word == move.Word), 
				opponentMoves.Exists (item => item.Word == move.Word));
		}
	} 

	private void GenerateFoundWordsGameMode()
	{
		foreach (GameRoundMove move in gameRound.MyMoves)
		{
			// Word and score are recomputed from the board and written back into the round's move
			// objects.
			move.Word = board.WordForSequence(move.Sequence as List<int>);
			move.TotalScore = board.TotalScoreForSequence(move.Sequence as List<int>);
			myMoves.Add (move); 
		}

		// Opponent words are gathered only after the opponent has finished, so earlier cells never
		// mark a word as found by the opponent.
		if (gameRound.OpponentDone)
		{
			foreach (GameRoundMove move in gameRound.OpponentMoves)
			{
				move.Word = board.WordForSequence (move.Sequence as List<int>);
				move.TotalScore = board.TotalScoreForSequence (move.Sequence as List<int>);
				opponentMoves.Add (move);
			}
		}
            
		// The player's moves are merged first, so when both found a word the merged list keeps the
		// player's move object.
		DontAddDuplicates (myMoves);
		DontAddDuplicates (opponentMoves);

		myMoves = myMoves.OrderByDescending (s => s.TotalScore).ToList ();
		allFoundMoves = allFoundMoves.OrderByDescending (s => s.TotalScore).ToList ();
	}

	private void DontAddDuplicates(List<GameRoundMove> listOfMoves)
	{
		foreach (GameRoundMove move in listOfMoves)
		{
			if (!allFoundMoves.Exists (item => item.Word == move.Word))
			{
				allFoundMoves.Add (move);
			}
		}
	}

	public void SwapActiveContent(bool showAllWords)
	{
		this.showAllWords = showAllWords;

		ScrollRect[] contentScroll = GetComponentsInChildren<ScrollRect>();

		if (showAllWords)
		{
			storeCellToggler.SetForceHide(false);

			// In the all-words view scrolling is turned off while the store toggler reports itself
			// locked.
			if (storeCellToggler.IsLocked())
			{
				foreach (ScrollRect s in contentScroll)
				{
					s.enabled = false;
				}
			}
			else // is not locked
			{
				foreach (ScrollRect s in contentScroll)
				{
					s.enabled = true;
				}
			}

			numRows = GameResultData.Instance.listAllMoves.Count + 2;
			tableView.ReloadData();

			boardMiniController.UpdateMiniBoard (GameResultData.Instance.listAllMoves[0]);

			// After a reload the view jumps back to the first row, so the mini board starts on the
			// top-scoring word.
			tableView.scrollY = tableView.GetScrollYForRow(0, true);
		}
		else
		{
            foreach (ScrollRect s in contentScroll)
            {
                s.enabled = true;
            }

            numRows = allFoundMoves.Count + 2;
            tableView.ReloadData();
			
            if (allFoundMoves.Count > 0)
			{
				boardMiniController.UpdateMiniBoard (allFoundMoves[0]);
			}
            else
			{
				boardMiniController.UnselectAll ();
				summaryController.EmptySummary ();
			}
			tableView.scrollY = tableView.GetScrollYForRow(0, true);
			storeCellToggler.SetForceHide(true);
		}
	}

	public void OnValueChanged()
	{
		UpdateMiniBoard();
	}	

	public void UpdateMiniBoard()
	{
		//If less than 2, we only have the empty cells
		if (numRows <= 2)
		{
			return;
		}			
				
		//Calculate the middle point of the tableView.
		float centerPoint = tableView.scrollY + tableViewRect.rect.height / 2;
		//And find the cell at that position.
		int minirow = tableView.FindIndexOfRowAtY (centerPoint);

		if (showAllWords)
		{
			// Clamps the centre row into 1..Count so the spacers map to the nearest real word.
			// With 5 words, row 0 becomes 1 (move 0) and row 6 becomes 5 (move 4).
			if (minirow > GameResultData.Instance.listAllMoves.Count)
			{
				minirow = GameResultData.Instance.listAllMoves.Count;
			}
			else if (minirow - 1 <= 0)
			{
				minirow = 1;
			}

			boardMiniController.UpdateMiniBoard (GameResultData.Instance.listAllMoves[minirow - 1]);
			summaryController.UpdateSummary (GameResultData.Instance.listAllMoves[minirow - 1]);
		}
		else if(allFoundMoves.Count > 0)
		{
			if (minirow > allFoundMoves.Count)
			{
				minirow = allFoundMoves.Count;
			}
			else if (minirow - 1 <= 0)
			{
				minirow = 1;
			}

			boardMiniController.UpdateMiniBoard (allFoundMoves [minirow - 1]);
			summaryController.UpdateSummary (allFoundMoves [minirow - 1]);
		}
	}
}
