/*
 * Shows the results of a finished league and lets the player claim the chip reward. Open fills the
 * view from the archived league first and only then pushes it. SetupWithTeamLeague rebuilds the
 * team ranking and the podium, lists the members of the player's team, sets the coin amount and
 * forwards the league to the promote/demote popup. The view starts on the ranking page, and
 * ContinueFromTeamRanking moves on to the claim page. Claiming counts up the amount, adds the
 * coins locally after 2 seconds, then closes and reports the claim after 3 seconds. OnHide resets
 * the transition, so the next showing starts on the ranking page again.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Fenlera;
using Spitfire;

[RequireComponent(typeof(ViewController))]
public class TeamRewardPopup : MonoBehaviour {

    [SerializeField]
    private Gradient leagueBackgroundGradient;

    [SerializeField]
    private Image leagueLogoImage;

    [SerializeField]
    private Image leagueLogoImage2;

    [SerializeField]
    private Image leagueTrophyImage;

    [SerializeField]
    private Animation transitionAnimation;

    [SerializeField]
    private Button closeDialogButton;

    [SerializeField]
    private Text returnText;

    [SerializeField]
    private Text motivationText;

    [SerializeField]
    private Text headerLabel;

    [SerializeField]
    private Text earningAmount;

    [SerializeField]
    private Button claimButton;

    [SerializeField]
    private Text claimButtonText;

    [SerializeField]
    private ParticleSystem coinParticles;

    [SerializeField]
    private PathParticleSystem pathSystem;

    [SerializeField]
    private GameObject cellPrefab;

    [SerializeField]
    private GameObject memberCellPrefab;

    [SerializeField]
    private GameObject separatorCell;

    [SerializeField]
    private GameObject scrollContent;

    [SerializeField]
    private GameObject memberScrollContent;

    [SerializeField]
    private TeamPodiumCell[] podiumCells;

    [SerializeField]
    private Image teamIcon;

    [SerializeField]
    private Text teamNameText;

    [SerializeField]
    private Text teamPlacementText;

    [SerializeField]
    private Text teamCountText;

    [SerializeField]
    private Text teamChipCount;

    /// Chip reward
    int m_coinsGained = 50;

    // Background
    [SerializeField]
    private Image glowBackground;

    // Static
    static ViewController s_viewController;	

    public static void Open(TeamLeague archivedLeague) {
        s_viewController.GetComponent<TeamRewardPopup>().SetupWithTeamLeague(archivedLeague);
        Singleton<NavigationManager>.Instance.Push(s_viewController);
	}
	
	void Awake() {
		s_viewController = GetComponent<ViewController>();
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
        s_viewController.OnHidden += OnHide;
        // Falls back to an Animation component on the same object when none is assigned.
        if (transitionAnimation == null) {
            transitionAnimation = GetComponent<Animation>();
        }
	}

    void OnWillShow() {
        // Move to the top
        transform.SetAsLastSibling();
        // The particles are stopped here so that they play only when the reward is claimed.
        coinParticles.playOnAwake = false;
        coinParticles.Stop();

        earningAmount.text = m_coinsGained.ToString();

        // Each showing starts on the ranking page, with the member list hidden.
        scrollContent.SetActive(true);
        memberScrollContent.SetActive(false);
	}
	
	void OnShow() {
        claimButton.interactable = true;
        claimButtonText.text = LocalizationManager.Localize("TOURNAMENT_CLAIM_PRICE_BUTTON");
    }

    void OnHide() {
        // Rewinding, playing, sampling at time 0 and stopping snaps the animated objects back to
        // the clip's start pose without running it.
        transitionAnimation.Rewind("TransitionToTeamClaim");
        transitionAnimation.Play("TransitionToTeamClaim");
        transitionAnimation.Sample();
        transitionAnimation.Stop();
    }

    #region Cells

    void CreateCells(List<Team> teams) {
        int position = 1;
        foreach (Team team in teams) {
            // Setup top cell
            if (position <= 3 && position >= 1) {
                podiumCells[position - 1].SetupWithTeam(team);
            }

            // Setup normal cell
            GameObject cellObject = (GameObject) Instantiate(cellPrefab, Vector3.zero, Quaternion.identity);
            cellObject.transform.SetParent(scrollContent.transform, false);
            cellObject.GetComponent<TeamLeagueCellController>().SetCellData(position, team);
            position++;
            // The separator goes in right after the third team's row, so it also appears when
            // there are exactly three teams.
            if (position == 4) {
                GameObject separator = (GameObject) Instantiate(separatorCell, Vector3.zero, Quaternion.identity);
                separator.transform.SetParent(scrollContent.transform, false);
            }
        }
        // Unused podium slots are hidden: with 2 teams position ends at 3, so only index 2 is
        // hidden; with no teams all three are hidden; with 5 teams the loop does not run.
        for (int i = position-1; i < 3; i++) {
            podiumCells[i].SetupEmpty();
        }
    }

    void CreateMemberCells(Team team) {
        int position = 1;
        // Members are numbered from 1 in list order, which also sets the alternating row colors in
        // TeamMemberCellController.
        foreach (TeamMember teamMember in team.members) {
            // Setup normal cell
            GameObject cellObject = (GameObject) Instantiate(memberCellPrefab, Vector3.zero, Quaternion.identity);
            cellObject.transform.SetParent(memberScrollContent.transform, false);
            cellObject.GetComponent<TeamMemberCellController>().SetCellData(position, teamMember);
            position++;
        }
    }

    public void DestroyCells() {
        // Unity defers Destroy to the end of the frame, so the children can be enumerated while
        // they are destroyed, and old rows still exist next to new ones during that frame.
        foreach (Transform child in scrollContent.transform) {
            Destroy(child.gameObject);
        }
        foreach (Transform child in memberScrollContent.transform) {
            Destroy(child.gameObject);
        }
    }

    #endregion

    #region Setup

    public void SetupWithTeamLeague(TeamLeague archivedTeamLeague) {
        // A null league leaves everything unchanged, including the rows and coin amount from an
        // earlier setup.
        if (archivedTeamLeague == null) {
            return;
        }
        // Set background
        AvatarFlagResources.Instance.SetColorToDivision(glowBackground, archivedTeamLeague.division, 0.5f);
        AvatarFlagResources.Instance.SetGradientToDivision(leagueBackgroundGradient, archivedTeamLeague.division);
        leagueLogoImage.sprite = AvatarFlagResources.Instance.GetLeagueLogo(archivedTeamLeague.division);
        leagueTrophyImage.sprite = AvatarFlagResources.Instance.GetLeagueTrophy(archivedTeamLeague.division);

        // The old rows are cleared first so that repeated setups do not pile up rows.
        DestroyCells();
        CreateCells(archivedTeamLeague.teams);
        Team archivedTeam = TeamplayHelper.GetMyTeamFromList(archivedTeamLeague.teams);
        if (archivedTeam != null) {
            CreateMemberCells(archivedTeam);

            teamIcon.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(archivedTeam.icon);
            teamNameText.text = archivedTeam.name;
            teamPlacementText.text = archivedTeam.stats.position.ToString();
            // Paired with the placement text, this gives a rank such as 3 and "/12".
            teamCountText.text = "/" + archivedTeamLeague.teams.Count.ToString();
            teamChipCount.text = archivedTeam.stats.score.ToString();

            TeamMember myTeamMember = TeamplayHelper.GetPlayerTeamMemberFromTeam(archivedTeam);
            // Without a reward no coins are gained.
            if (myTeamMember.reward != null) {
                // The coin amount comes from the player's own member entry, not from the team's
                // total.
                m_coinsGained = (int) myTeamMember.reward.amount;
            } else {
                m_coinsGained = 0;
            }

            // Pass to promote/demote popup to decide if it should be shown or not
            TeamPromoteDemotePopup.SetTeamLeague(archivedTeamLeague);
        }
    }

    #endregion
	
	public void ClaimPressed() {
        // Disabled at once so that a second press cannot claim again during the delay.
        claimButton.interactable = false;
        earningAmount.GetComponent<AnimateLabel>().Animate(0, m_coinsGained, 2, 0);
        coinParticles.Play();
        // Invoke finds methods by their string name, so renaming AddCoinsLocally or ClaimFinished
        // silently breaks these delayed calls.
        Invoke("AddCoinsLocally", 2f);
        Invoke("ClaimFinished", 3f);
	}

    public void AddCoinsLocally() {
        CommerceMethods.UpdateCoinsLocally(m_coinsGained);
    }

    public void ClaimFinished() {
        // The view closes by opening the team view, and only after that is the league reward claim
        // sent.
        CloseDialog();
        TeamplayMethods.ClaimLeaguePrice();
    }

    public void ContinueFromTeamRanking() {
        // The member list is turned on together with the transition, so it is visible while the
        // animation plays.
        transitionAnimation.Play("TransitionToTeamClaim");
        memberScrollContent.SetActive(true);
        StartCoroutine(OnTransitionDone());
    }


    IEnumerator OnTransitionDone() {
        // The coroutine polls once per frame until the clip stops, then moves this view to the
        // first sibling so it draws behind the other views.
        while (transitionAnimation.IsPlaying("TransitionToTeamClaim")) {
            yield return null;
        }
        transform.SetAsFirstSibling();
        yield break;
    }

    public void CloseDialog() {
        // Closing hides the close button and pushes the team view instead of popping this one.
        closeDialogButton.gameObject.SetActive(false);
        TeamViewController.Open();
    }
}
