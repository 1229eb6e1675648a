/*
 * Hooks into a view's show and hide cycle, before and after each transition.
 */
using UnityEngine;

/** Translates the animation cycle flow into a series of callbacks. */
public interface IDisplayCycle
{
	void OnWillShow();
	void OnShow();
	void OnWillHide();
	void OnHide();
}
