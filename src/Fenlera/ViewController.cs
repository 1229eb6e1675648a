using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace Fenlera {
    /// <summary>
    /// The base class for ViewController implementations.
    /// </summary>
    public class ViewController : MonoBehaviour {
        /// <summary>
        /// (optional) A modal view will sit on top of other menus instead of in the stack.
        /// </summary>
        [Tooltip("Is this view a modal?")]
        public bool isModal;

        /// <summary>
        /// Too keep reference when this scene was poped
        /// </summary>
        [Tooltip("Should this view stay in the history stack when pushed/popped off screen?")]
        public bool shouldKeepInHistory = true;

        /// <summary>
        /// Should this View be closed when the user presses the Android native back button.
        /// </summary>
        [Tooltip("Should this view be closed if the user press the Android native Back button? default: true")]
        public bool closeWithAndroidBackButton = true;

        /// <summary>
        /// The custom targetFramerate for this ViewController implemetation.
        /// </summary>
        [Tooltip("Custom targetFramerate for this View")]
        public ViewFramerate targetFramerate = ViewFramerate.Medium;

        #region Enums

        /// <summary>
        /// The enum values are frame rates per second, and Push assigns them straight to
        /// Application.targetFrameRate.
        /// </summary>
        public enum ViewFramerate {
            Low = 15,
            Medium = 30,
            High = 60,
        }

        #endregion

        #region Events

        /// <summary>
        /// Called when the view is will be pushed to the screen.
        /// </summary>
        public event Action OnWillShow;

        /// <summary>
        /// Called after the view is pushed to the screen. If animated, then this is triggered after the animation is complete.
        /// </summary>
        public event Action OnShown;

        /// <summary>
        /// Called when the view is will be popped from the screen.
        /// </summary>
        public event Action OnWillHide;

        /// <summary>
        /// Called after the view is popped from the screen. If animated, then this is triggered after the animation is complete.
        /// </summary>
        public event Action OnHidden;

        /// <summary>
        /// Interested in knowing when this View is closed from pressing the Android back button?
        /// </summary>
        public event Action OnBackPressed;

        #endregion

        // The default push implementation
        public virtual void Push(bool animated = true) {
            // Set the custom targetFramerate
            Application.targetFrameRate = (int)targetFramerate;

            // Listeners of OnWillShow run before the object is activated, so they see it still
            // inactive and can prepare content before it appears.
            TriggerOnWillShow();

            // When animated, OnShown is passed to CustomActivate as its completion callback
            // instead of being raised here.
            if (animated)
                gameObject.CustomActivate(true, null, TriggerOnShown);
            else
            {
                // Activation happens before OnShown so that listeners find the view already
                // active.
                gameObject.SetActive(true);
                TriggerOnShown();
            }
        }

        // The default pop implementation
        public virtual void Pop(bool animated = true) {
            // OnWillHide always fires while the view is still active, whether or not the pop is
            // animated.
            TriggerOnWillHide();

            if (animated)
                gameObject.CustomActivate(false, null, TriggerOnHidden);
            else
            {
                // Deactivation happens before OnHidden so that listeners find the view already
                // inactive.
                gameObject.SetActive(false);
                TriggerOnHidden();
            }
        }

        /// <summary>
        /// Override this method and add your custom implementation what will happen when the user press Android devices native back button.
        /// </summary>
        public virtual void OnBackButtonPressed() {
            // The pop goes through NavigationManager rather than calling Pop on this view, so the
            // navigation stack stays in step with what is on screen.
            if (closeWithAndroidBackButton)
                NavigationManager.Instance.Pop();

            // OnBackPressed is raised even when closeWithAndroidBackButton is false, so a view can
            // handle the back button itself without being closed.
            if (OnBackPressed != null)
                OnBackPressed();
        }

        #region TriggerMethods

        /// <summary>
        /// A null check is needed because invoking an event that has no subscribers throws.
        /// </summary>
        protected void TriggerOnWillShow() {
            if (OnWillShow != null)
                OnWillShow();
        }

        protected void TriggerOnWillHide() {
            if (OnWillHide != null)
                OnWillHide();
        }

        protected void TriggerOnShown() {
            if (OnShown != null)
                OnShown();
        }

        protected void TriggerOnHidden() {
            if (OnHidden != null)
                OnHidden();
        }

        #endregion
    }
}
