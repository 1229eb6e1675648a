/*
 * Shows one settings toggle for each widget feature the user owns, under a header that appears
 * only when at least one toggle is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DavinciConnector;
using Spitfire;

public class SettingsWidgetsController : MonoBehaviour {

	public GameObject headerView;
	public Sprite cellBackground;
	public Sprite bottomCellBackground;

	WidgetToggle[] widgetToggles;

	// Use this for initialization
	void Awake () {
		// Only children active at this point are found, and each of them gets the change handler
		// once.
		widgetToggles = GetComponentsInChildren<WidgetToggle>();

		foreach(var widgetToggle in widgetToggles) {
			widgetToggle.onToggleChanged += OnToggleChanged;
		}
	}

	public void OnWillShow() {
		WidgetToggle found = null;
		foreach(var widgetToggle in widgetToggles) {
			widgetToggle.UpdateState();

			if(	UserMethods.HasInventory(widgetToggle.feature)) {
				widgetToggle.gameObject.SetActive(true);

				found = widgetToggle;
				widgetToggle.SetBackground(cellBackground, false);
			}else{
				widgetToggle.gameObject.SetActive(false);
			}
		}

		// found is the last owned toggle in hierarchy order, so it gets the bottom background and
		// the taller layout height.
		if(found != null) {
			headerView.SetActive(true);
			found.SetBackground(bottomCellBackground, true);
		} else {
			headerView.SetActive(false);
		}
	}

	// Update is called once per frame
	void Update () {
		
	}

	public void OnToggleChanged() {
		foreach(var widgetToggle in widgetToggles) {
			if(widgetToggle.gameObject.activeInHierarchy) {
				widgetToggle.UpdateState();
			}
		}
	}
}
