/*
 * A table cell with a search input. When typing finishes, it raises onTextFieldFinishedClicked
 * with the current text and then clears the field. A handler must be subscribed before that
 * happens, because the event is invoked directly. The owning table switches the background between
 * the normal and bottom sprites.
 */
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;

public class SearchFieldCellController : TableViewCell
{
    public InputField inputField;
    public Sprite normalCellBG;
    public Sprite bottomCellBG;
    public Text placeHolderText;

    public delegate void OnSearchFieldFinishedClicked(string text);

    public event OnSearchFieldFinishedClicked onTextFieldFinishedClicked;

    private void Start()
    {
        placeHolderText.text = LocalizationManager.Localize("LIST_FRIENDS_SEARCHBOX_PLACEHOLDER");
    }

    public void OnFinishedTyping()
    {
        onTextFieldFinishedClicked(inputField.text);
        inputField.text = string.Empty;
    }

    public void SetAsBottom()
    {
        GetComponent<Image>().sprite = bottomCellBG;
    }

    public void SetAsNormal()
    {
        GetComponent<Image>().sprite = normalCellBG;
    }
}
