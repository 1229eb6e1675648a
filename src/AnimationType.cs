/*
 * None is 0; later values count up implicitly, so inserting a member renumbers the rest.
 */
using UnityEngine;

/** An enum representing different animation types of a popup. */
public enum AnimationType : int {
	None = 0,
	Immediate,
	Pop,
	Push,
	ScaleIn,
	ScaleOut,
	FadeIn,
	FadeOut
}
