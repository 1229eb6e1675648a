/*
 * An alert with confirm and cancel actions. ChoiceAlertData extends the plain data with a handler
 * for each. Confirm and Cancel raise their handlers first and then, if their flag is set, dismiss
 * the alert, which still passes through the base check on isDismissable.
 */
using Fenlera;
using System;
using UnityEngine;

namespace Fenlera
{
    public class ChoiceAlertData : AlertViewData
    {
        public Action OnConfirm;
        public Action OnCancel;
    }
    public class ChoiceAlertViewNew : AlertViewNew
    {
        [SerializeField]
        [Tooltip("Should the confirm action also dismiss this alert?")]
        private bool    dismissOnConfirm = true;

        [SerializeField]
        [Tooltip("Should the cancel action also dismiss this alert?")]
        private bool    dismissOnCancel  = true;

        public event Action OnConfirm;
        public event Action OnCancel;

        public override void Init(AlertViewData data)
        {
            base.Init(data);
            // Plain AlertViewData is accepted too; it leaves confirm and cancel with only the
            // subscribers added later.
            ChoiceAlertData choiceData = data as ChoiceAlertData;
            if (choiceData != null)
            {
                OnConfirm += choiceData.OnConfirm;
                OnCancel += choiceData.OnCancel;
            }
        }

        public virtual void Confirm()
        {
            if (OnConfirm != null)
            {
                OnConfirm();
            }

            // With the flag off the alert stays open and can be confirmed again.
            if (dismissOnConfirm)
            {
                Dismiss();
            }
        }

        public virtual void Cancel()
        {
            if (OnCancel != null)
            {
                OnCancel();
            }

            if (dismissOnCancel)
            {
                Dismiss();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnConfirm   = null;
            OnCancel    = null;
        }
    }
}
