/*
 * Table cell whose title shows the given text passed through LocalizationManager.Localize.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyCellController : Tacticsoft.TableViewCell {

	public Text title;
	
	public void SetText(string text) {
		title.text = LocalizationManager.Localize(text);
	}
}
