/*
 * Holds the texts for MultipleChoiceAlertView and a callback that receives the chosen option's
 * label text.
 */
using System;
using Fenlera;

public class MultipleChoiceAlertData : ChoiceAlertData
{
    public Action<string> OnConfirmChoice; 
    public string titleText;
    public string descriptionText;
    public string choice1Text;
    public string choice2Text;
    public string choice3Text;
    public string cancelButtonText;
}
