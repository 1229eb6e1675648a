/*
 * Fills a choice alert's labels from MessageChoiceAlertData after the base ChoiceAlertViewNew
 * initialization. Data of any other type leaves the labels unchanged.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

public class MessageChoiceAlertView : ChoiceAlertViewNew {
    [SerializeField] Text titleText;
    [SerializeField] Text bodyText;
    [SerializeField] Text confirmButtonText;
    [SerializeField] Text cancelButtonText;

    public override void Init(AlertViewData data)
    {
        base.Init(data);
        MessageChoiceAlertData correctData = data as MessageChoiceAlertData;
        if (correctData != null)
        {
            titleText.text = correctData.titleText;
            bodyText.text = correctData.bodyText;
            
            // The button labels are optional in the prefab. The title and body labels are written
            // without a check, so they must be assigned.
            if (confirmButtonText != null)
            {
                confirmButtonText.text = correctData.confirmButtonText;
            }
            
            if (cancelButtonText != null)
            {
                cancelButtonText.text = correctData.cancelButtonText;
            }
        }
    }
}
