/*
 * Shows a team's details in a pushed popup and lets the user join that team. Open stores the team
 * and the join flag on the shared instance before pushing. The will-show hook then fills the
 * content panel; if the team has a league, it requests the league and fills the league data when
 * the reply arrives. joiningTeam blocks closing and repeat joins while a join request is pending.
 */
using UnityEngine;
using Fenlera;
using Spitfire;


[RequireComponent (typeof (ViewController))]
public class TeamInfoViewController : MonoBehaviour {





    [SerializeField]
    private TeamInfoController teamContent;
    [SerializeField]
    private GameObject joinTeamButton;

    public bool showJoinButton;

    public Team team;

    private bool joiningTeam;

	private static RuzzleViewController s_viewController;


    public static void Open(Team team, bool showJoinButton)
    {
        s_viewController.GetComponent<TeamInfoViewController>().team = team;
        s_viewController.GetComponent<TeamInfoViewController>().showJoinButton = showJoinButton;
        NavigationManager.Instance.Push(s_viewController);
    }

	
	void Awake()
	{
		s_viewController = GetComponent<RuzzleViewController>();

        s_viewController.OnWillShow += OnWillShow;
    }
	
    void OnWillShow()
    {
        teamContent.SetTeamData(team);
        teamContent.SetPlayerDataTeamPopup(team);
        // The button shows only when the team has room and the caller asked for it; the check
        // below overrides this line.
        joinTeamButton.SetActive(!TeamplayHelper.IsTeamFull(team));

        if (!showJoinButton)
        {
            joinTeamButton.SetActive(false);
        }

        joiningTeam = false;

        // A leagueId of -1 skips the request, so the place total and day labels keep whatever they
        // showed before.
        if (team.leagueId != -1)
        {
            TeamplayMethods.ReadLeague(team.leagueId, new DavinciConnector.RequestReceiver<TeamLeague>(ReadLeagueDone));
        }
    }

	
	public void ClosePopup()
	{
        if (!joiningTeam)
        {
            NavigationManager.Instance.Pop();
        }
    }

    public void JoinTeam()
    {
        if (!joiningTeam)
        {
            TeamplayMethods.JoinTeam(team.teamId, new DavinciConnector.RequestReceiver<TeamResult>(JoinTeamDone));
            joiningTeam = true;
        }
    }

    private void JoinTeamDone(TeamResult result, DavinciConnector.Error error)
    {
        joiningTeam = false;
        if (error == null)
        {
            // On success the team view opens, and the stack is trimmed to the root and that new
            // view, which removes this popup.
            TeamViewController.Open();
            NavigationManager.Instance.ClearStackExceptRootAndCurrent();
        }
        else
        {
            s_viewController.ShowConnectionErrorPopup();
        }
    }


    void ReadLeagueDone(TeamLeague result, DavinciConnector.Error error)
    {
        // Errors and null replies leave the league labels unchanged and show nothing to the user.
        if (error == null && result != null)
        {
           
            teamContent.SetLeagueData(result);
        }

    }
}
