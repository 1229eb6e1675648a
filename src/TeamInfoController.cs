/*
 * Fills a team panel: name, description, avatar, score, league place and a fixed row of member
 * avatars. SetTeamData and SetLeagueData write the team and league labels. The two public player
 * entry points fill the members array. In the team view the local player takes slot 0; in the team
 * popup all members start at slot 0. The teamInfoPopup flag marks the popup layout, where the
 * wins/losses and day labels are skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Spitfire;

public class TeamInfoController : MonoBehaviour {

    [SerializeField]
    private Text teamName;
    [SerializeField]
    private Text teamDescription;
    [SerializeField]
    private Text teamWinsLosses;
    [SerializeField]
    private Text currentPlace;
    [SerializeField]
    private Text totalPlace;
    [SerializeField]
    private Text day;
    [SerializeField]
    private Text teamChips;

    [SerializeField]
    private Image teamAvatar;


    [SerializeField]
    private Gradient divisionBackgroundGradient;


    /// <summary>
    /// When true, SetTeamData never writes teamWinsLosses and SetLeagueData never writes day.
    /// </summary>
    [SerializeField]
    private bool teamInfoPopup;

    [SerializeField]
    private TeamPlayerAvatarController[] members;

    [SerializeField]
    private Text claimChips;
    [SerializeField]
    private Text claimChipsLeft;


    public void ResetTeamData()
    {
        // Resets to an empty panel. Slot 0 gets a blank member with score 0, and slots 1 to 5
        // become vacant placeholders, because the list passed below is empty and the owner flag is
        // false.
        teamName.DoEmojiText(string.Empty);
        teamDescription.DoEmojiText(string.Empty);
        teamAvatar.sprite = AvatarFlagResources.Instance.GetDefaultTeamAvatar();
        // SetTeamData skips this label according to teamInfoPopup, but the reset skips it only
        // when it is unassigned.
        if (teamWinsLosses != null)
        {
            teamWinsLosses.text = string.Empty;
        }
        teamChips.text = "0";
        currentPlace.text = "0";
        totalPlace.text = "/0";
        members[0].SetUserData(new TeamMember()
        {
            user = new RuzzleUser()

        }, 0);

        SetPlayerData(1, new List<TeamMember>(), false);
    }

    public void SetTeamData(Team team)
    {
        
        teamName.DoEmojiText(team.name);
        if (string.IsNullOrEmpty(team.description))
        {
            teamDescription.DoEmojiText(string.Empty);
        }
        else
        {
            teamDescription.DoEmojiText(team.description);
        }

        teamAvatar.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(team.icon);

        if (!teamInfoPopup)
        {
            teamWinsLosses.text = string.Format(LocalizationManager.Localize("TEAM_TABLE_WINS_NUMBER"), team.stats != null ? team.stats.won : 0) + "   " + string.Format(LocalizationManager.Localize("TEAM_TABLE_LOSSES_NUMBER"), team.stats != null ? team.stats.lost : 0);

        }



        // Without stats, score and position show 0, the same fallback the wins/losses text uses
        // above.
        if(team.stats!=null)
        {
            teamChips.text = string.Empty+team.stats.score;
            currentPlace.text = string.Empty+team.stats.position;
            

        }
        else
        {
            teamChips.text = "0";
            currentPlace.text = "0";
        }

        
        if (divisionBackgroundGradient != null)
        {
            AvatarFlagResources.Instance.SetGradientToDivision(divisionBackgroundGradient, team.division);
        }

    }

    public void SetLeagueData(TeamLeague teamLeague)
    {
        totalPlace.text = "/" + teamLeague.teams.Count;
        if(!teamInfoPopup)
        {
            // The day is shown against a fixed 7; for example, when CommonHelper reports day 3
            // from the start date, the label ends in "3/7".
            day.text = LocalizationManager.Localize("TEAM_LEAGUE_DAY") + " " + CommonHelper.GetCurrentDay(teamLeague.startDate)+"/7";
        }
    }

    public void SetPlayerDataTeamView()
    {
        TeamMember player = TeamplayHelper.GetPlayerTeamMember();
        // The local player takes slot 0 here, so the other members start at index 1. Its stats
        // must be set, because the score is read directly.
        members[0].SetUserData(player, player.stats.score);
        SetPlayerData(1, TeamplayHelper.GetAllOtherMembers(), TeamplayHelper.IsTeamCaptain());
    }

    public void SetPlayerDataTeamPopup(Team team)
    {

        // Invite slots appear only when the local user is captain and the popup shows their own
        // team; any other team gets vacant slots.
        bool isMyTeam = TeamplayHelper.IsTeamCaptain() && TeamplayMethods.team.teamId == team.teamId;
        SetPlayerData(0, team.members, isMyTeam);
    }

    /// <summary>
    /// Writes each member into consecutive slots from startIndex, then fills every remaining slot
    /// up to index 5 with an invite or vacant placeholder. For example, startIndex 1 with three
    /// members fills slots 1 to 3, and slots 4 and 5 get placeholders. The array needs at least six
    /// entries, startIndex plus the member count must fit in it, and each member's stats must be
    /// set.
    /// </summary>
    void SetPlayerData(int startIndex, List<TeamMember> membersInTeam, bool isMyTeam)
    {
        int i = startIndex;
        foreach (TeamMember member in membersInTeam)
        {
            members[i].SetUserData(member, member.stats.score);

            i++;
        }

        if (i < 6)
        {
            for (int j = i; j < 6; j++)
            {
                if (isMyTeam)
                {
                    members[j].SetInvitePlayer();
                }
                else
                {
                    members[j].SetVacantPlayer();
                }
            }
        }
    }


    public void OnClaimChipsClicked()
    {
    }
}
