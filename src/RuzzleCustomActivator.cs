/*
 * Base for left and right show and hide animations. isActive records whether the view is shown and
 * is cleared on disable.
 */
using System;
using UnityEngine;

public abstract class RuzzleCustomActivator : MonoBehaviour
{
    [HideInInspector]
    public bool isActive;

    public abstract void ShowLeft(Action callback);
    public abstract void ShowRight(Action callback);
    public abstract void HideLeft(Action callback);
    public abstract void HideRight(Action callback);

    public virtual void OnDisable()
    {
        isActive = false;
    }
}
