/*
 * Holds the title, body and confirm-button texts for SingleButtonAlertView.
 */
using Fenlera;

public class SingleButtonAlertData : ChoiceAlertData
{
    public string m_titleText;
    public string m_bodyText;
    public string m_confirmButtonText;
}
