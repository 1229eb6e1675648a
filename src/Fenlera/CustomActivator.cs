/*
 * Base for components that animate a GameObject in or out; subclasses set isActive when Show
 * completes, and OnDisable clears it again.
 */
using System;
using UnityEngine;

namespace Fenlera
{
    public abstract class CustomActivator : MonoBehaviour
    {
        [HideInInspector]
        public bool isActive;

        public abstract void Show(float? delay, Action callback);
        public abstract void Hide(float? delay, Action callback);

        public virtual void OnDisable()
        {
            isActive = false;
        }
    }
}
