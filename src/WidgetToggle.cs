using UnityEngine;
using UnityEngine.UI;
using Spitfire;

/// <summary>
/// Shows one feature's membership in the two persisted widget slots and writes changes back to
/// them.
/// </summary>
public class WidgetToggle : MonoBehaviour {

	public GameFeature feature;

	bool prevSet = false;
	Toggle toggle;

	public delegate void ToggleChangedEvent();
	public event ToggleChangedEvent onToggleChanged;

	void Awake() {
		toggle = GetComponent<Toggle>();
		toggle.onValueChanged.AddListener(ToggleChanged);	
	}

	/// <summary>
	/// Update the UI to match the current state of the toggle feature
	/// </summary>
	public void UpdateState() {
		if (toggle == null) {
			toggle = GetComponent<Toggle>();
		}

		// prevSet records whether the feature was in a slot before the user acts, so ToggleChanged
		// can tell a real user change from the isOn writes made here.
		prevSet = false;
		toggle.isOn = false;

		if(FilePersistantManager.GetWidgetSlot1().Equals(feature.ToString())) {
			prevSet = true;
			toggle.isOn = true;
		}

		if(FilePersistantManager.GetWidgetSlot2().Equals(feature.ToString())) {
			prevSet = true;
			toggle.isOn = true;
		}
	}

	/// <summary>
	/// Manages the data for when the toggle state changes
	/// </summary>
	/// <param name="isSet">If set to <c>true</c> is set.</param>
	public void ToggleChanged(bool isSet) {
		// The isOn writes in UpdateState also fire onValueChanged, but prevSet then already
		// matches isSet, so no slot is written.
		if(isSet && !prevSet) {
			// Toggle went from unchecked to checked
			if(FilePersistantManager.GetWidgetSlot1().Equals(string.Empty)) {
				// Slot 1 is filled first; when it is taken the feature always overwrites slot 2,
				// replacing whatever was there.
				FilePersistantManager.SetWidgetSlot1(feature.ToString());
			} else {
				FilePersistantManager.SetWidgetSlot2(feature.ToString());
			}

			onToggleChanged();
		} else if(!isSet && prevSet) {
			// Toggle went from checked to unchecked
			if(FilePersistantManager.GetWidgetSlot1().Equals(feature.ToString())) {
				// Remove first slot
				FilePersistantManager.SetWidgetSlot1(string.Empty);
			}
			// Both slots are checked, so a feature stored twice is cleared from both.
			if(FilePersistantManager.GetWidgetSlot2().Equals(feature.ToString())) {
				// Remove second slot
				FilePersistantManager.SetWidgetSlot2(string.Empty);
			}

			onToggleChanged();
		}
	}

	public void SetBackground(Sprite sprite, bool isBottom) {
		Image image = GetComponent<Image>();
		image.sprite = sprite;

		if(isBottom) {
			// The bottom cell is 20 units taller than the others (140 against 120).
			GetComponent<LayoutElement>().preferredHeight = 140;
		} else {
			GetComponent<LayoutElement>().preferredHeight = 120;
		}
	}
}
