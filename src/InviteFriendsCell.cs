/*
 * A friend row in the invite list. Inviting logs a GUI event, then sends a Facebook invite to this
 * row's single friend id.
 */
using UnityEngine;
using UnityEngine.UI;


public class InviteFriendsCell : MonoBehaviour
{
    public string id;
    public Sprite bottomBackground;

    public void InviteFriend()
    {
        string[] IDs = { id };

        Spitfire.DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "MainView", "InviteFriendsToRuzzle", "1");

        FacebookSharing.SendToSpecificFriend(IDs);
    }

    public void SetAsBottom()
    {
        GetComponent<Image>().sprite = bottomBackground;
    }

}
