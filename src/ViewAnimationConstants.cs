/*
 * Shared durations for view transitions: push and pop, modal present and close, header title and
 * fade, and popup show and hide. Each is currently 0.25. Because they are static readonly rather
 * than const, other code reads the value when it runs instead of copying it in at compile time.
 */
using UnityEngine;

public static class ViewAnimationConstants
{
    public static readonly float PushAnimationDuration = 0.25f;
    public static readonly float PopAnimationDuration = 0.25f;

    public static readonly float PresentModalDuaration = 0.25f;
    public static readonly float CloseModalDuaration = 0.25f;

    public static readonly float HeaderTitleDuration = 0.25f;
    public static readonly float HeaderFadeDuration = 0.25f;

    public static readonly float ShowPopupDuration = 0.25f;
    public static readonly float HidePopupDuration = 0.25f;
}
