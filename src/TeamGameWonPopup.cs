/*
 * Shows the end-of-match popup for a team game in one of three states (win, defeat or draw), then
 * plays a timed split of the payout before the user can claim chips. A static OpenWin, OpenDefeat
 * or OpenDraw call fills the shared instance through SetWin, SetDefeat or SetDraw, which store
 * betAmount and odds, and then pushes its view. The view's will-show hook resets the labels. The
 * shown hook starts a chain of Invoke calls, 1.5 seconds apart, that ends in SplittingFinished.
 * ClaimPressed then waits one second before ClaimFinished credits the chips and pops the view.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Fenlera;
using Spitfire;



[RequireComponent(typeof (ViewController))]
public class TeamGameWonPopup : MonoBehaviour {

	[SerializeField]
	private GameObject m_winPopup;
	[SerializeField]
	private GameObject m_defeatPopup;
	[SerializeField]
	private GameObject m_drawPopup;
	[SerializeField]
	private Text splittingWinningsText;
	[SerializeField]
	private Text claimedAmountText;
	[SerializeField]
	private ParticleSystem claimedParticles;
	[SerializeField]
	private Transform chipsAmountGained;
    public Text teamname;
    public Image teamIcon;
    public Text teamEarningAmount;
    public Text userEarningAmount;
    public Text totalEarningAmount;
	public Button claimButton;
	public Text claimButtonText;
	public ParticleSystem chipParticlesUser;
	public ParticleSystem chipParticlesTeam;
	public Transform particlesTarget;

	[SerializeField]
	private Text m_defeatText;
	[SerializeField]
	private Text m_drawText;
	public int betAmount = 100;
	public double odds = 1.4;


	/// <summary>
	/// Assigned in Awake, so the static Open methods need this component to have woken first. The
	/// instance that woke last is the one every Open call uses.
	/// </summary>
	private static ViewController s_viewController;
	
	
	public static void OpenWin(TeamGame game)
	{
		s_viewController.GetComponent< TeamGameWonPopup >( ).SetWin(game);
		
		NavigationManager.Instance.Push( s_viewController );
		
	}
	public static void OpenDefeat(TeamGame game)
	{
		s_viewController.GetComponent< TeamGameWonPopup >( ).SetDefeat(game);
		
		NavigationManager.Instance.Push( s_viewController );

	}

	public static void OpenDraw(TeamGame game)
	{
		s_viewController.GetComponent< TeamGameWonPopup >( ).SetDraw(game);
		
		NavigationManager.Instance.Push( s_viewController );
		
	}
	
	
	void Awake()
	{
		s_viewController = GetComponent< ViewController >( );
		
		s_viewController.OnWillShow += OnWillShow;
		s_viewController.OnShown += OnShow;
	}

	void OnWillShow()
	{
		claimButton.gameObject.SetActive(false);
		splittingWinningsText.gameObject.CustomActivate(true);
		
		claimedAmountText.gameObject.SetActive(false);

		totalEarningAmount.text = "0";
		teamEarningAmount.text = "0";
		userEarningAmount.text = "0";
	}

	void OnShow()
	{
		// With betAmount 50 and odds 1.5 the total label gets 75 and 0. The cast truncates, so a
		// stake of 33 at odds 1.5 gives 49, not 49.5.
		totalEarningAmount.GetComponent<AnimateLabel>().Animate((int)(betAmount * odds), 0, 1.5f, 0f);
		// Invoke finds the method by its name string, so renaming AnimateSplittingTeam without
		// changing this string stops the chain without any error.
		Invoke("AnimateSplittingTeam",1.5f);
	}
	

	public void SetWin(TeamGame teamGame)
	{
		m_winPopup.SetActive(true);
		m_defeatPopup.SetActive(false);
        m_drawPopup.SetActive(false);
        teamIcon.sprite = AvatarFlagResources.Instance.GetTeamAvatarFromId(teamGame.player1User.teamDetails.icon);
        teamname.text = teamGame.player1User.teamDetails.name;
        betAmount = teamGame.betAmount;
        odds = teamGame.odds;
	}

	public void SetDefeat(TeamGame teamGame)
	{
		m_winPopup.SetActive(false);
        m_defeatPopup.SetActive(true);
        m_drawPopup.SetActive(false);
        betAmount = teamGame.betAmount;
        odds = teamGame.odds;
        m_defeatText.text = string.Format(LocalizationManager.Localize("TEAM_GAME_DEFEAT_DESCRIPTION_POPUP_VICTORY"),betAmount);
	}

    public void SetDraw(TeamGame teamGame)
    {
        m_winPopup.SetActive(false);
        m_defeatPopup.SetActive(false);
        m_drawPopup.SetActive(true);
        betAmount = teamGame.betAmount;
        odds = teamGame.odds;
        m_drawText.text = string.Format(LocalizationManager.Localize("TEAM_GAME_DRAW_DESCRIPTION_POPUP_VICTORY"), betAmount);
    }

	public void AnimateSplittingTeam()
	{
		chipParticlesTeam.Play();

		// The team share is the total minus the stake. For 50 at odds 1.5 the team gets 25, and
		// the total label is given 50 and 75.
		teamEarningAmount.GetComponent<AnimateLabel>().Animate((int)(betAmount * odds) - betAmount, 0, 1.5f, 0f);
		totalEarningAmount.GetComponent<AnimateLabel>().Animate(betAmount, (int)(betAmount * odds), 1.5f, 0f);

		Invoke("AnimateSplittingUser",1.5f);
	}

	public void AnimateSplittingUser()
	{
		chipParticlesUser.Play();

		// The user receives the stake itself (50 in the example), while the total label is given 0
		// and 50.
		userEarningAmount.GetComponent<AnimateLabel>().Animate(betAmount, 0, 1.5f, 0f);
		totalEarningAmount.GetComponent<AnimateLabel>().Animate(0, betAmount, 1.5f, 0f);

		Invoke("SplittingFinished",1.5f);
	}

	public void SplittingFinished()
	{
		splittingWinningsText.gameObject.CustomActivate(false);
		
		// ClaimPressed disabled the button and OnWillShow only hides it, so without this line the
		// button would stay unclickable on a later showing.
		claimButton.interactable = true;

		claimButtonText.text = LocalizationManager.Localize("TEAM_GAME_WON_POPUP_CLAIM");
		
		claimButton.gameObject.CustomActivate(true);
	}

	public void ClaimPressed()
	{
		// Disabling the button first stops a second press from scheduling another ClaimFinished,
		// which would credit the chips twice.
		claimButton.interactable = false;
		claimButton.image.CrossFadeAlpha(0.5f, 0.4f, true);

		claimButtonText.text = LocalizationManager.Localize("TEAM_GAME_WON_POPUP_CLAIMING");

		totalEarningAmount.GetComponent<AnimateLabel>().Animate(0, betAmount, 2F, 0f);

		claimedParticles.Play();
		chipsAmountGained.transform.position = particlesTarget.position;
		claimedAmountText.text = "+" + betAmount;
		claimedAmountText.gameObject.CustomActivate(true);
		
		Invoke("ClaimFinished",1f);
	}

	public void ClaimFinished()
	{

        // Only betAmount is credited, which matches the user share shown during the split and the
        // "+" label set in ClaimPressed.
        CommerceMethods.UpdateChipsLocally(betAmount);

		NavigationManager.Instance.Pop();
	}
}
