/*
 * Fills a one-button alert's title, body and confirm labels from SingleButtonAlertData after base
 * initialization. Other data types leave the labels unchanged. All three labels must be assigned.
 */
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

public class SingleButtonAlertView : ChoiceAlertViewNew
{
    [SerializeField] Text m_titleText;
    [SerializeField] Text m_bodyText;
    [SerializeField] Text m_confirmButtonText;

    public override void Init(AlertViewData data)
    {
        base.Init(data);
        var correctData = data as SingleButtonAlertData;
        if (correctData != null)
        {
            m_titleText.text = correctData.m_titleText;
            m_bodyText.text = correctData.m_bodyText;
            m_confirmButtonText.text = correctData.m_confirmButtonText;
        }
    }
}
