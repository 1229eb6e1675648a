/*
 * Shows a table of statistics against each opponent for one language, with a header row above one
 * row per opponent. Awake stores the attached view controller in a static field, so Open works
 * only after some instance has awoken. Open then sets the language and pushes that view. Each time
 * the view is about to show, the list is requested: the returned value is shown at once, and the
 * callback may later swap in a longer list.
 */
using UnityEngine;
using UnityEngine.UI;
using DavinciConnector;
using Spitfire;

[RequireComponent(typeof(global::Fenlera.ViewController))]
public class GameStatisticsController : MonoBehaviour, Tacticsoft.ITableViewDataSource 
{
	public HeaderCellController headerPrefab;
	public UserStatisticsCell userPrefab;

	public Tacticsoft.TableView tableView;
		
	private int numInstancesCreated;
	private OpponentStatsList statsList;
	public int language;

	private static Fenlera.ViewController s_viewController;
		
	public static void Open (int language) 
	{
		s_viewController.GetComponent<GameStatisticsController>().language = language;
		Fenlera.Singleton<Fenlera.NavigationManager>.Instance.Push( s_viewController );
	}

	void Awake()
	{
		s_viewController = GetComponent <global::Fenlera.ViewController>();
		s_viewController.OnWillShow += OnWillShow;
		
		tableView.dataSource = this;
	}

	void OnWillShow()
	{
		statsList = StatisticMethods.GetOpponentStatsList(language,OpponentStatsListRecieved);
		tableView.ReloadData ();
	}
	
	public int GetNumberOfRowsForTableView(Tacticsoft.TableView tableView)
	{
		if(statsList == null)
		{
			return 0;
		}
		// One extra row for the header at row 0; opponent i sits at row i + 1.
		return statsList.opponentStatistics.Count + 1;
	}
	
	public float GetHeightForRowInTableView(Tacticsoft.TableView tableView, int row)
	{
		if(IsHeaderCell(row))
		{	 
			 Rect r = (headerPrefab.transform as RectTransform).rect;
			 return r.height;
		}

		return (userPrefab.transform as RectTransform).rect.height;
	}
	
	public Tacticsoft.TableViewCell GetCellForRowInTableView(Tacticsoft.TableView tableView, int row)
	{
		string identifier = GetReusableCellIdentifier (row);		
		Tacticsoft.TableViewCell cell = tableView.GetReusableCell( identifier );
		if(cell == null)
		{
			if(identifier == headerPrefab.reuseIdentifier)
			{
				cell = Instantiate( headerPrefab );
				cell.name = "HeaderCellController_" + ++numInstancesCreated;
			}
			else
			{
				cell = Instantiate( userPrefab );
				cell.name = "UserCell_" + ++numInstancesCreated;
			}
		}
		
		if(IsHeaderCell(row))
		{
			(cell as HeaderCellController).SetTitle ("Wins - Draws - Losses",false);
		}
		else
		{
			(cell as UserStatisticsCell).SetCellData( row, statsList.opponentStatistics [row - 1] );
		}
		
		return cell;
	}

	bool IsHeaderCell (int row)
	{
		return row == 0;
	}
	
	string GetReusableCellIdentifier (int row)
	{
		if(IsHeaderCell(row))
		{
			return headerPrefab.reuseIdentifier;
		}
		
		return userPrefab.reuseIdentifier;
	}
	void OpponentStatsListRecieved(OpponentStatsList opponentStatsList, Error error)
	{
		// Replaces the shown list only when there is none yet or the new one has more entries:
		// with 4 shown, receiving 6 reloads, while receiving 4 keeps the old list.
		if(statsList == null || (opponentStatsList != null && opponentStatsList.opponentStatistics.Count > statsList.opponentStatistics.Count)){
			statsList = opponentStatsList;
			tableView.ReloadData();
		}
	}
}
