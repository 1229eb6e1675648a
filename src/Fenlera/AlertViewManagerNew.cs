/*
 * Queues alert prefabs and presents them one at a time. Each call clones the prefab under
 * alertViewParentTransform, inactive, and adds the clone to a linked list whose head is the alert
 * on screen. The manager relays the current alert's show and hide events to its own events. When
 * that alert reports it is hidden, the manager drops it from the list and starts the next one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Fenlera;

namespace Fenlera
{
    public class AlertViewManagerNew : Singleton<AlertViewManagerNew>
    {
        [SerializeField]
        [Tooltip("The transform that alerts should be docked to.")]
        private Transform                   alertViewParentTransform;

        /// <summary>
        /// The alert on screen stays in this list until it is hidden, so the list holds that alert
        /// plus every alert still waiting.
        /// </summary>
        private readonly LinkedList<AlertViewNew>  alertViewQueue   = new LinkedList<AlertViewNew>();

        private AlertViewNew               currentAlert;

        public event Action                       OnAlertWillShow;
        public event Action<AlertViewNew>         OnAlertShown;
        public event Action<AlertViewNew>         OnAlertWillHide;
        public event Action                       OnAlertHidden;

        public void ShowFirst(AlertViewNew alertToShow, AlertViewData data = null)
        {
            AlertViewNew alertView = CreateAndSetup(alertToShow, data);
            // Going to the front does not interrupt an alert already on screen; this one becomes
            // the next shown, because OnHidden removes the current alert by reference rather than
            // by position.
            alertViewQueue.AddFirst(alertView);
            TryShowNext();
        }

        public void Show(AlertViewNew alertToShow, AlertViewData data = null)
        {
            AlertViewNew alertView = CreateAndSetup(alertToShow, data);
            alertViewQueue.AddLast(alertView);
            TryShowNext();
        }

        private AlertViewNew CreateAndSetup(AlertViewNew alertToShow, AlertViewData data)
        {
            GameObject alertViewObject = alertToShow.gameObject.InstantiateUnderWithIdentityTransforms(alertViewParentTransform);
            alertViewObject.SetActive(false);
            AlertViewNew alertView = alertViewObject.GetComponent<AlertViewNew>();
            alertView.Init(data ?? new AlertViewData());
            return alertView;
        }

        private void TryShowNext()
        {
            if (currentAlert == null && alertViewQueue.Count > 0)
            {
                currentAlert = alertViewQueue.First.Value;
                // These subscriptions are never removed here; the alert is destroyed after hiding
                // and clears its own events.
                currentAlert.OnWillShow += OnWillShow;
                currentAlert.OnShown += OnShown;
                currentAlert.OnWillHide += OnWillHide;
                currentAlert.OnHidden += OnHidden;
                currentAlert.Show();
            }
        }

        private void OnWillShow()
        {
            if (OnAlertWillShow != null)
            {
                OnAlertWillShow();
            }
        }

        private void OnShown(AlertViewNew alertView)
        {
            if (OnAlertShown != null)
            {
                OnAlertShown(alertView);
            }
        }

        private void OnWillHide(AlertViewNew alertView)
        {
            if (OnAlertWillHide != null)
            {
                OnAlertWillHide(alertView);
            }
        }

        private void OnHidden()
        {
            alertViewQueue.Remove(currentAlert);
            // Cleared before OnAlertHidden is raised so listeners see IsShowingAlert as false. A
            // Show called from such a listener is presented at once, and the TryShowNext below
            // then has nothing to do.
            currentAlert = null;
            if (OnAlertHidden != null)
            {
                OnAlertHidden();
            }
            TryShowNext();
        }

        public bool IsShowingAlert
        {
            get { return currentAlert != null; }
        }

        public void DismissCurrentAlert()
        {
            if (IsShowingAlert)
            {
                currentAlert.Dismiss();
            }
        }
    }
}
