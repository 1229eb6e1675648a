/*
 * Acts as the data source for a TableView whose first row is a top bar and whose remaining rows
 * are achievement groups. SetupAchievementView attaches this controller and builds the lists from
 * AchievementMethods.mapAchievement, collecting the completed groups and deciding whether row 16
 * stays hidden. The top bar's buttons flip allAchievementsVisible and reload the table. Row
 * counts, heights and cell contents then come from either the full map or the completed list.
 */
using UnityEngine;
using System.Collections.Generic;
using Tacticsoft;
using Spitfire;


public class AchievementsContentController : MonoBehaviour, ITableViewDataSource {
	public AchievementsCellController achievementPrefab;
	public TopBarButtonsController topButtonsPrefab;
	public TableView tableView;
	/// <summary>
	/// One counter is shared by both cell types, so every instantiated cell gets a distinct name
	/// suffix.
	/// </summary>
	private int m_numInstancesCreated = 0;
	
	private Dictionary<GameAchievement, List<Achievement>> allAchivements;
	private Dictionary<GameAchievement, List<Achievement>> completedAchivements = new Dictionary<GameAchievement, List<Achievement>> ();
	/// <summary>
	/// Completed keys are kept in the order they were found, so completed-mode row n reads entry
	/// n-1; the dictionary alone offers no lookup by index.
	/// </summary>
	private List <GameAchievement> keysCompletedAchivements = new List<GameAchievement>();
	private bool allAchievementsVisible = true;
	/// <summary>
	/// This stays true unless the NOTNOW group is completed, and while it is true, row 16 of the
	/// full list is collapsed and deactivated.
	/// </summary>
	private bool hideNotNow = true;

	public void SetupAchievementView() {

		// The data source is set before the list setup reloads, so that reload queries this
		// controller.
		tableView.dataSource = this;
		SetupAchivementList ();
	}

	// INHERITED_METHODS

	public int GetNumberOfRowsForTableView(TableView tableView) {

		// The extra row is the top bar, so 20 groups give 21 rows.
		if(allAchievementsVisible && allAchivements != null){
			return allAchivements.Count+1;
		}else if(completedAchivements != null){
			return completedAchivements.Count+1;
		}else{
			return 0;
		}
	}

	public float GetHeightForRowInTableView(TableView tableView, int row) {
		
		if(row == 0){
			return (topButtonsPrefab.transform as RectTransform).rect.height;
		}else{
			// A zero height collapses the hidden row without changing the row count.
			if(allAchievementsVisible && hideNotNow && row == 16)
				return 0;
			else 
				return (achievementPrefab.transform as RectTransform).rect.height;
		}
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row) {
		if(row == 0){
			TopBarButtonsController cell = tableView.GetReusableCell (topButtonsPrefab.reuseIdentifier) as TopBarButtonsController;
			if(cell == null){
				cell = GameObject.Instantiate (topButtonsPrefab) as TopBarButtonsController;
				cell.name = "TopBarButtonsController_" + (++m_numInstancesCreated);
				// Handlers are attached only to new instances, so reused cells are not subscribed
				// twice.
				cell.onLeftClicked += AllAchievementsClicked;
				cell.onRightClicked += CompletedAchievementsClicked;
				cell.LabelsTopButtons("ACHIEVEMENT_LIST_BUTTON_ALL", "ACHIEVEMENT_LIST_BUTTON_COMPLETED");
				cell.ResetButtons();
			}
			return cell;
		}else{
			AchievementsCellController cell = tableView.GetReusableCell(achievementPrefab.reuseIdentifier) as AchievementsCellController;

			if(cell == null){
				cell = GameObject.Instantiate(achievementPrefab) as AchievementsCellController;
				cell.name = "AchievementsCellController_" + (++m_numInstancesCreated);
				cell.onAchievementCellClicked += OnAchievementCellClicked;
			}
			
			if(allAchievementsVisible ){

				// Rows map to enum values by casting, and a row with no entry returns the cell
				// without new data.
				if(allAchivements.ContainsKey ((GameAchievement)row)){
					if(hideNotNow && row <=16){
						cell.SetCellData(allAchivements[(GameAchievement)row], row);
					}else{
						// Past row 16 the index shifts down by one, so row 17 passes 16, the same
						// index row 16 uses.
						cell.SetCellData(allAchivements[(GameAchievement)row], row-1);
					}
					
					
					if(hideNotNow && row == 16){
						cell.gameObject.SetActive(false);
					}else{
						cell.gameObject.SetActive(true);
					}
				}
			}else{
				// Row 1 reads the first completed key, row 2 the second, and so on.
				cell.SetCellData(completedAchivements[keysCompletedAchivements[row-1]], row);
				cell.gameObject.SetActive(true);
			}	

			return cell;
		}
	}

	public void ResetTableView (  ) {
		
	}

	public void AllAchievementsClicked(){
		// The table reloads only when the mode actually changes.
		if(!allAchievementsVisible){
			allAchievementsVisible = true;
			tableView.ReloadData();
		}
	}

	public void CompletedAchievementsClicked(){
		if(allAchievementsVisible){
			allAchievementsVisible = false;
			tableView.ReloadData();
		}
	}



	public void SetupAchivementList(){
		allAchivements = AchievementMethods.mapAchievement;
		// The lists are cleared first so that a repeated setup rebuilds them, since Add throws on
		// a key that is already present.
		completedAchivements.Clear ();
		keysCompletedAchivements.Clear();
		hideNotNow = true;
		foreach (List<Achievement> achievement in allAchivements.Values) {
			if(AchievementMethods.AchivementCompleted(achievement)){
				if(achievement[0].achievement == GameAchievement.NOTNOW)
					hideNotNow = false;

				completedAchivements.Add(achievement[0].achievement, achievement);
				keysCompletedAchivements.Add(achievement[0].achievement);

			}
		}

		tableView.ReloadData();
	}

	/// <summary>
	/// The details screen receives the group list from whichever cell raised the click event.
	/// </summary>
	public void OnAchievementCellClicked(List<Achievement> achievement){
		AchievementDetailsController.Open (achievement, null);
	}



}
