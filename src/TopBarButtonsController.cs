/*
 * Two-tab header cell whose selected tab is drawn taller, with the selected sprite and brighter
 * text. Clicking a tab restyles both buttons, tweens their heights and raises the matching event.
 * The heights for both states come from the prefab as read in Awake. ResetButtons returns to the
 * left-selected look without animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Tacticsoft;

public class TopBarButtonsController : TableViewCell {
	
	public Sprite selectedSprite;
	public Sprite unSelectedSprite;
	public GameObject leftButton;
	public GameObject rightButton;

	public Text leftButtonText;
	public Text rightButtonText;

	private float selectedHeight;
	private float unselectedHeight;

	public delegate void OnleftClicked();
	public event OnleftClicked onLeftClicked;

	public delegate void OnRightClicked();
	public event OnRightClicked onRightClicked;


	void Awake() {

		// The left button's starting height becomes the selected height and the right's the
		// unselected one, so the prefab must start with the left tab selected.
		selectedHeight = leftButton.GetComponent<LayoutElement>().preferredHeight;
		unselectedHeight = rightButton.GetComponent<LayoutElement>().preferredHeight;
	}

	public void LabelsTopButtons(string leftButton, string rightButton) {
		leftButtonText.text = LocalizationManager.Localize(leftButton).ToUpper();
		rightButtonText.text = LocalizationManager.Localize(rightButton).ToUpper();
	}

	public void ResetButtons() {

		SetButtonAppearance (leftButton, rightButton);
		rightButton.GetComponent<LayoutElement>().preferredHeight = unselectedHeight;
		leftButton.GetComponent<LayoutElement>().preferredHeight = selectedHeight;
	}

	public void LeftClicked() {
		
		Animate (true);

		if (onLeftClicked != null)
			onLeftClicked ();
	}

	public void RightClicked() {
		
		Animate (false);

		if (onRightClicked != null)
			onRightClicked ();
	}

	/// <summary>
	/// Sprites and colours change at once; only the preferred height is tweened, over 0.2 seconds
	/// by default, with each button's current width kept.
	/// </summary>
	private void Animate(bool leftSelected, float duration = 0.2f) {

		GameObject animateSelect = leftButton;
		GameObject animateUnselect = rightButton;

		if (!leftSelected) {
			animateSelect = rightButton;
			animateUnselect = leftButton;
		}

		SetButtonAppearance(animateSelect, animateUnselect);
	
		animateSelect.GetComponent<LayoutElement>().DOPreferredSize(
			new Vector2(animateSelect.GetComponent<LayoutElement>().preferredWidth, selectedHeight), duration);
		animateUnselect.GetComponent<LayoutElement>().DOPreferredSize(
			new Vector2(animateUnselect.GetComponent<LayoutElement>().preferredWidth, unselectedHeight), duration);

	}

	private void SetButtonAppearance(GameObject animateSelect, GameObject animateUnselect) {

		animateUnselect.GetComponent<Image>().sprite = unSelectedSprite;
		// Each button's first child must hold both a Text and a Shadow component.
		animateUnselect.transform.GetChild (0).GetComponent<Text> ().color = new Color (0.65f, 0.65f, 0.65f);
		animateUnselect.transform.GetChild (0).GetComponent<Shadow> ().effectColor = new Color (1f, 1f, 1f, 0.75f);

		animateSelect.GetComponent<Image>().sprite = selectedSprite;
		animateSelect.transform.GetChild (0).GetComponent<Text> ().color = new Color (1f, 1f, 1f);
		animateSelect.transform.GetChild (0).GetComponent<Shadow> ().effectColor = new Color (0, 0, 0, 0.5f);
	}
}
