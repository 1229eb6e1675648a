/*
 * An alert that announces each stage of its life through events: WillShow, then the activation of
 * its object, then Shown. On dismissal it raises WillHide, deactivates, raises Hidden and finally
 * destroys itself. Init adds the caller's data callbacks to these events, so they fire alongside
 * other subscribers such as the manager.
 */
using Fenlera;
using System;
using UnityEngine;

namespace Fenlera
{
    public class AlertViewNew : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Is this alert dismissable? Default: true")]
        private bool                isDismissable       = true;

        public event Action                 OnWillShow;
        public event Action<AlertViewNew>   OnShown;
        public event Action<AlertViewNew>   OnWillHide;
        public event Action                 OnHidden;

        public virtual void Init(AlertViewData data)
        {
            OnWillShow += data.OnWillShow;
            OnShown += data.OnShown;
            OnWillHide += data.OnWillHide;
            OnHidden += data.OnHidden;
        }

        public virtual void Show()
        {
            if (OnWillShow != null)
            {
                OnWillShow();
            }

            gameObject.CustomActivate(true, null, OnAlertShown);
        }

        private void OnAlertShown()
        {
            if (OnShown != null)
            {
                OnShown(this);
            }
        }

        public virtual void Dismiss()
        {
            // A non-dismissable alert ignores this call entirely, raising no events and staying on
            // screen.
            if (isDismissable)
            {
                if (OnWillHide != null)
                {
                    OnWillHide(this);
                }

                gameObject.CustomActivate(false, null, OnAlertHidden);
            }
        }
        
        private void OnAlertHidden()
        {
            if (OnHidden != null)
            {
                // Hidden fires before Destroy so listeners can still reach the object; Unity
                // defers the actual destruction to the end of the frame.
                OnHidden();
            }
            Destroy(gameObject);
        }
        
        protected virtual void OnDestroy()
        {
            OnWillShow      = null;
            OnShown         = null;
            OnWillHide      = null;
            OnHidden        = null;
        }
    }
}
