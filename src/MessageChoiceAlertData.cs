/*
 * Holds the title, body and button texts for MessageChoiceAlertView.
 */
using Fenlera;

public class MessageChoiceAlertData : ChoiceAlertData {
    public string titleText;
    public string bodyText;
    public string confirmButtonText;
    public string cancelButtonText;
}
