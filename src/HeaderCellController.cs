/*
 * Table header cell that shows a localized, upper-cased title and can also show a clear-all-games
 * button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Tacticsoft;


public class HeaderCellController : TableViewCell
{
	
	#region Public variables
	public Text title;
	public Button clearAllGamesButton;
	#endregion

	#region Methods
	public void SetTitle(string title, bool hasClearAllGames = false){
		this.title.text = LocalizationManager.Localize(title).ToUpper();
		// Showing the button requires it to be assigned; hiding it is skipped when it is missing.
		if(hasClearAllGames){
			clearAllGamesButton.gameObject.SetActive(true);
		}else if( clearAllGamesButton!=null ){
			clearAllGamesButton.gameObject.SetActive(false);
		}
	}
	#endregion
} // class HeaderCellController
