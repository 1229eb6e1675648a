/*
 * Shows selectedSprite on a Toggle's target Image while the toggle is on and the Image's own
 * sprite when it is off, by setting overrideSprite.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class SpriteSwapToggle : MonoBehaviour 
{
	private Toggle targetToggle;
	public Sprite selectedSprite;

	// Use this for initialization
	void Awake () 
	{
		targetToggle = GetComponent<Toggle>();
	}

	void Start()
	{
		// Turning off the transition makes the toggle's checkmark graphic appear and disappear at
		// once instead of fading.
		targetToggle.toggleTransition = Toggle.ToggleTransition.None;
		// Added in Start, so the sprite only changes on later value changes, not for the starting
		// state.
		targetToggle.onValueChanged.AddListener(OnTargetToggleValueChanged);
	}

	void OnTargetToggleValueChanged(bool newValue)
	{
		var image = targetToggle.targetGraphic as Image;
		if (image != null)
		{
			if (newValue)
			{
				image.overrideSprite = selectedSprite;
			}
			else
			{
				image.overrideSprite = null;
			}
		}
    }


}
