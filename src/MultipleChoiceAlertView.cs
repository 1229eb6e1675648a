/*
 * Shows an alert with up to three choice buttons and a cancel button, filled from
 * MultipleChoiceAlertData in Init. Pressing a choice passes that choice's label text to
 * OnConfirmChoice and then calls the base Confirm.
 */
using System;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;

public class MultipleChoiceAlertView : ChoiceAlertViewNew
{
    [SerializeField] Text m_titleText;
    [SerializeField] Text m_descriptionText;
    [SerializeField] Text m_choice1Text;
    [SerializeField] Text m_choice2Text;
    [SerializeField] Text m_choice3Text;
    [SerializeField] Text m_cancelButtonText;

    public event Action<string> OnConfirmChoice;
    public override void Init(AlertViewData data)
    {
        base.Init(data);
        MultipleChoiceAlertData correctData = data as MultipleChoiceAlertData;
        if (correctData != null)
        {
            // This adds a handler rather than replacing one, so every Init on the same view adds
            // another subscription.
            OnConfirmChoice += correctData.OnConfirmChoice;
            m_titleText.text = correctData.titleText;
            m_descriptionText.text = correctData.descriptionText;

            SetChoice(m_choice1Text,correctData.choice1Text);

            SetChoice(m_choice2Text,correctData.choice2Text);

            SetChoice(m_choice3Text,correctData.choice3Text);

            SetChoice(m_cancelButtonText, correctData.cancelButtonText);
        }
    }

	/// <summary>
	/// Shows the label's parent object only when both the label and its string exist. For example,
	/// a null choice3Text gives a two-choice alert. A null label leaves everything unchanged.
	/// </summary>
	private void SetChoice(Text choiceText, string choiceString)
	{
		if (choiceText != null && choiceString != null)
		{
			choiceText.text = choiceString;
			choiceText.transform.parent.gameObject.SetActive(true);
		}
		else if (choiceText != null)
		{
			choiceText.transform.parent.gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// Sends the text currently on the label, which is the string set in Init.
    /// </summary>
    public void ConfirmChoice1()
    {
        if (OnConfirmChoice != null)
        {
            OnConfirmChoice(m_choice1Text.text);
        }
        Confirm();
    }

    public void ConfirmChoice2()
    {
        if (OnConfirmChoice != null)
        {
            OnConfirmChoice(m_choice2Text.text);
        }
        Confirm();
    }

    public void ConfirmChoice3()
    {
        if (OnConfirmChoice != null)
        {
            OnConfirmChoice(m_choice3Text.text);
        }
        Confirm();
    }

   
}
