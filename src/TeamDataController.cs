/*
 * Shows the names and shirt images of the two teams in a game. Awake blanks both names, and
 * RefreshTeamInfo updates each side only when its details are given, so a null side keeps what it
 * showed before.
 */
using UnityEngine;
using UnityEngine.UI;

using Spitfire;

public class TeamDataController : MonoBehaviour
{
    [SerializeField] private Text teamName1;
    [SerializeField] private Text teamName2;
    [SerializeField] private Image teamShirt1;
    [SerializeField] private Image teamShirt2;

    #region MONO BEHAVIOUR
    private void Awake()
    {
        teamName1.DoEmojiText("");
        teamName2.DoEmojiText("");
    }
    #endregion

    public void RefreshTeamInfo(TeamDetails teamOne, TeamDetails teamTwo)
    {
        if (teamOne != null)
        {
            teamName1.DoEmojiText(teamOne.name);
            teamShirt1.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(teamOne.icon);
        }

        if (teamTwo != null)
        {
            teamName2.DoEmojiText(teamTwo.name);
            teamShirt2.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(teamTwo.icon);
        }
    }
}
