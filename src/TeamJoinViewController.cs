/*
 * Each showing clears the list and asks for the open teams of the current language, sending the
 * player's ranking. The search field sends a name search, or the open-teams request again when it
 * is empty, and both answers go to TeamsReceived. ShowTeams rebuilds the cells, and m_teams holds
 * the shown teams, from which quick join takes the ids with room. A successful join opens the team
 * view.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Spitfire;
using Fenlera;
using DavinciConnector;

/// <summary>
/// Finding a team: the open teams of the player's language, or those found by name, each opening
/// its details to join; a quick join into the first listed team with room; creating a new team.
/// </summary>
[RequireComponent(typeof(ViewController))]
public class TeamJoinViewController : MonoBehaviour
{
    [SerializeField]
    private InputField m_searchField;

    [SerializeField]
    private GameObject m_cellPrefab;

    [SerializeField]
    private GameObject m_scrollContent;

    [SerializeField]
    private GameObject m_noTeamsLabel;

    [SerializeField]
    private Button m_quickJoinButton;

    /// <summary>
    /// The teams shown right now; GetTeamIdsWithRoom reads only this list.
    /// </summary>
    private List<Team> m_teams = new List<Team>();

    private bool m_joiningTeam;

    private static RuzzleViewController s_viewController;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
        // A search runs when editing ends, not on each keystroke.
        m_searchField.onEndEdit.AddListener(SearchTeam);
    }

    private void OnWillShow()
    {
        m_joiningTeam = false;
        m_searchField.text = string.Empty;
        // Removes the rows of the last showing before the new request is answered.
        ShowTeams(new List<Team>());
        TeamplayMethods.RequestAvailableTeams(FilePersistantManager.GetCurrentLanguage(), UserMethods.Player.ranking, TeamsReceived);
    }

    private void OnHide()
    {
        ShowTeams(new List<Team>());
    }

    /// <summary>
    /// An empty search lists the open teams again.
    /// </summary>
    public void SearchTeam(string teamName)
    {
        if (string.IsNullOrEmpty(teamName))
        {
            TeamplayMethods.RequestAvailableTeams(FilePersistantManager.GetCurrentLanguage(), UserMethods.Player.ranking, TeamsReceived);
        }
        else
        {
            TeamplayMethods.FindTeam(teamName, TeamsReceived);
        }
    }

    private void TeamsReceived(TeamResult result, Error error)
    {
        // On error the list already shown stays.
        if (error != null)
        {
            Debug.LogWarning("There was an error: " + error);
        }
        else if (result != null)
        {
            // A missing team list shows as none, with the empty label and quick join turned off.
            ShowTeams(result.teams ?? new List<Team>());
        }
    }

    private void ShowTeams(List<Team> teams)
    {
        m_teams = teams;
        foreach (Transform child in m_scrollContent.transform)
        {
            Destroy(child.gameObject);
        }
        // Rows are numbered from 1, in the server's order.
        int position = 1;
        foreach (Team team in teams)
        {
            GameObject cellObject = (GameObject) Instantiate(m_cellPrefab, Vector3.zero, Quaternion.identity);
            cellObject.transform.SetParent(m_scrollContent.transform, false);
            cellObject.GetComponent<TeamLeagueCellController>().SetCellData(position, team);
            position++;
        }
        m_noTeamsLabel.SetActive(teams.Count == 0);
        m_quickJoinButton.interactable = GetTeamIdsWithRoom().Count > 0;
    }

    private List<long> GetTeamIdsWithRoom()
    {
        List<long> teamIds = new List<long>();
        foreach (Team team in m_teams)
        {
            if (!TeamplayHelper.IsTeamFull(team))
            {
                teamIds.Add(team.teamId);
            }
        }
        return teamIds;
    }

    public void OnClickQuickJoin()
    {
        List<long> teamIds = GetTeamIdsWithRoom();
        // Repeat taps send no second request while one is pending.
        if (!m_joiningTeam && teamIds.Count > 0)
        {
            m_joiningTeam = true;
            // The ids go in list order; which one is joined is up to AutoJoinTeam.
            TeamplayMethods.AutoJoinTeam(teamIds, JoinTeamDone);
        }
    }

    private void JoinTeamDone(TeamResult result, Error error)
    {
        // Cleared before the outcome is handled, so after an error another tap can try again.
        m_joiningTeam = false;
        if (error == null)
        {
            // As after joining from a team's details: the team view, with nothing stacked between
            // it and the root.
            TeamViewController.Open();
            // Runs after Open, so the new team view is the current entry that survives the clear.
            NavigationManager.Instance.ClearStackExceptRootAndCurrent();
        }
        else
        {
            s_viewController.ShowConnectionErrorPopup();
        }
    }

    public void OnClickCreateTeam()
    {
        TeamCreateViewController.Open();
    }

    public void OnClickClose()
    {
        NavigationManager.Instance.Pop();
    }
}
