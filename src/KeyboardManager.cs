/*
 * Polls the on-screen keyboard every frame and slides a content panel up while the keyboard is
 * visible, then tweens it back to world Y zero once it closes; a flag makes each move happen once
 * per change.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ruzzle;

public class KeyboardManager : MonoBehaviour {

	#region Private Variables
	[HideInInspector]
	private bool layoutMovedForKeyboard = false;
	private float keyboardHeight;
	#endregion

	#region Public variables
	public RectTransform contentToAnimate;
	public int offset;
	#endregion
	
	#region Monobehavior methods

	void Update () {
		if (TouchScreenKeyboard.visible && !layoutMovedForKeyboard) {
			MoveLayoutToMakeRoomForKeyboard ();
		} 
		if (!TouchScreenKeyboard.visible && layoutMovedForKeyboard) {
			MoveLayoutBackToOriginal();
		}
	}
	#endregion
	#region Private methods
	private void MoveLayoutToMakeRoomForKeyboard () {
		// On Android, or when the content has zero height, the flag stays false, so nothing moves
		// and the next frame checks again.
		if(!Environment.IsAndroid()){
			keyboardHeight = contentToAnimate.rect.height/2;
			if(keyboardHeight != 0)
			{
				layoutMovedForKeyboard = true;
				contentToAnimate.DOMoveY (keyboardHeight-offset, 0.5f);
			}
		}
	}
	#endregion
	#region Public methods
	public void MoveLayoutBackToOriginal () {
		contentToAnimate.DOMoveY(0, 0.5f);
		layoutMovedForKeyboard = false;
	}
	#endregion
} // class KeyboardManager
