/*
 * Lets the player pick one of up to three offered team games and a bet, then start that game.
 * Showing the view resets the card stack and turns on the spinner, then either reuses a cached
 * TeamResult or asks the server for one. The reply fans out up to three cards and selects the top
 * card's game. gameIndex marks the selected game, whose odds drive the payout label and which Play
 * accepts; it moves down the stack as upper cards are swiped away. Play accepts that game with the
 * bet, opens its summary and drops the cache so the next showing fetches new games.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Spitfire;
using Fenlera;
using DavinciConnector;

[RequireComponent(typeof(ViewController))]
public class ChooseOpponentController : MonoBehaviour
{
    [SerializeField] private Text youWinAmountText;
    [SerializeField] private Button playButton;
    [SerializeField] private TeamMemberCardController[] opponentCards;

    [SerializeField] private GameObject opponentCardPrefab;
    [SerializeField] private GameObject spinningLoaderPrefab;

    [SerializeField] private Transform cardContent;

    [SerializeField] private BettingGroup m_bettingGroup;

    /// <summary>
    /// Cached server reply. It survives a hide, so reopening the view reuses it, and it is cleared
    /// only after Play.
    /// </summary>
    private TeamResult teamResult = null;
    private SpinningLoaderController spinner = null;

    private int m_betAmount = 0;

    /// <summary>
    /// Index into both opponentCards and teamResult.games for the selected game; the highest shown
    /// index is the top card of the stack.
    /// </summary>
    private int gameIndex = 0;

    /// <summary>
    /// Static so Open can push the view without an instance. It is set in Awake, so Open works only
    /// after this component has woken.
    /// </summary>
    private static RuzzleViewController s_viewController;

    public static void Open()
    { 
        NavigationManager.Instance.Push(s_viewController);
    }
    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnShown += OnShow;
        s_viewController.OnWillHide += OnWillHide;

        // The serialized array is replaced by three cards built from the prefab.
        opponentCards = new TeamMemberCardController[3];

        for (int i = 0; i < 3; i++)
        {
            GameObject cardGO = GameObject.Instantiate<GameObject>(opponentCardPrefab);
            // Card 0 gets no swipe handler, so the bottom card cannot be discarded and at least
            // one choice stays on screen.
            if (i > 0)
            {
                SwipableCardController swipeCtrl = cardGO.AddComponent<SwipableCardController>();
                swipeCtrl.onDiscarded = OnCardSwipedAway;
            }
            // Sibling order follows i, so card 2 is drawn last and sits on top of the stack.
            cardGO.transform.SetParent(cardContent);
            cardGO.transform.localScale = Vector3.one;
            opponentCards[i] = cardGO.GetComponent<TeamMemberCardController>();
        }

        m_bettingGroup.bettingAmountSelected = OnBettingAmountSelected;
        s_viewController.OnWillShow += m_bettingGroup.OnWillShow;
        s_viewController.OnWillHide += m_bettingGroup.OnWillHide;

        // The loader shares cardContent with the cards and starts hidden; OnWillShow turns it on
        // until a reply with games arrives.
        GameObject spinningLoaderGO = GameObject.Instantiate<GameObject>(spinningLoaderPrefab);
        spinningLoaderGO.transform.SetParent(cardContent);
        spinningLoaderGO.transform.localPosition = Vector3.zero;
        spinningLoaderGO.transform.localScale = Vector3.one;
        spinningLoaderGO.SetActive(false);
        spinner = spinningLoaderGO.GetComponent<SpinningLoaderController>();

        ResetOpponentCards();
    }

    private void OnWillShow()
    {
        // Bet and Play are reset on every showing; Play is enabled again only once both a bet and
        // a game exist.
        m_betAmount = 0;
        playButton.interactable = false;

        spinner.gameObject.SetActive(true);

        // Paired with the unregister in OnWillHide.
        TeamplayMethods.RegisterTeamGameListener(TeamGameRefreshed);

        youWinAmountText.text = LocalizationManager.Localize("TEAMPLAY_CHOOSE_OPPONENT_PLACE_BET");

        ResetOpponentCards();
    }

    private void OnShow()
    {
        // A cached result is replayed through the same handler without a server call; it is
        // non-null only when the view was hidden before Play was pressed.
        if (teamResult != null)
        {
            RequestTeamGameDone(teamResult, null);
        }
        else
        {
            TeamplayMethods.RequestTeamGame(RequestTeamGameDone);
        }
    }

    private void OnWillHide()
    {
        TeamplayMethods.UnregisterTeamGameListener(TeamGameRefreshed);
    }

    private void ResetOpponentCards()
    {
        for (int i = 0; i < opponentCards.Length; i++)
        {
            TeamMemberCardController card = opponentCards[i];

            RectTransform rt = card.transform as RectTransform;
            // Undoes the offset and tilt left by dragged or swiped cards, so the stack is laid out
            // again from scratch.
            rt.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            rt.anchoredPosition = Vector2.zero;

            card.gameObject.SetActive(false);
        }

        // Selects the top card by default, e.g. 2 with three cards.
        gameIndex = opponentCards.Length-1;
    }

    public void OnBettingAmountSelected(int bettingAmount)
    {
        m_betAmount = bettingAmount;

        if (teamResult != null)
        {
            // Payout is the bet times the odds, truncated: a bet of 50 at odds 1.55 gives 77.5,
            // shown as 77. Without a result the bet is only stored, and RequestTeamGameDone
            // applies it later.
            youWinAmountText.text = LocalizationManager.Localize("TEAMPLAY_CHOOSE_OPPONENT_YOU_WIN") + " " + (int)(m_betAmount*teamResult.games[gameIndex].odds);
            playButton.interactable = true;
        }
    }
    
    private void TeamGameRefreshed(Game game)
    {
    }

    private void ShowCard(TeamMemberCardController card, int index)
    {
        // Each card grows back from double size over 0.3 s. After 0.2 s it turns from (index-1)*3
        // to -(Length-index-1)*3 degrees: with three cards, card 0 goes from -3 to -6, card 1 from
        // 0 to -3 and card 2 from 3 to 0, so the top card ends upright and the lower ones fan out.
        card.transform.localScale = new Vector3(2f, 2f, 1f);
        card.transform.rotation = Quaternion.Euler(0, 0, (index - 1f) * 3f);
        card.gameObject.SetActive(true);
        card.transform.DOScale(1f, 0.3f);
        card.transform.DORotate(new Vector3(0,0,-((opponentCards.Length-index-1)*3)), 0.2f).SetDelay(0.2f);
    }

    private void RequestTeamGameDone(TeamResult result, Error error)
    {
        // A reply without games, including an error, only logs, and the spinner stays visible.
        if (result != null && result.games != null && result.games.Count > 0)
        {
            spinner.gameObject.SetActive(false);

            teamResult = result;
            // Selects the highest shown card: two games give index 1, while five games give 2
            // because only three cards exist.
            gameIndex = Mathf.Min(opponentCards.Length, result.games.Count) - 1;

            // A bet chosen before the reply arrived is applied here, but only if it is at least
            // 10.
            if (m_betAmount >= 10)
            {
                playButton.interactable = true;
                youWinAmountText.text = LocalizationManager.Localize("TEAMPLAY_CHOOSE_OPPONENT_YOU_WIN") + " " + (int)(m_betAmount * teamResult.games[gameIndex].odds);
            }

            int i = 0; 
            foreach (TeamGame game in result.games)
            {
                // Games beyond the third get no card and cannot be chosen.
                if (i >= opponentCards.Length) break;
                ShowCard(opponentCards[i], i);
                opponentCards[i].SetupWithTeamGame(game, 0.4f);
                ++i;
            }
        }
        else
        {
            UnityEngine.Debug.Log("RequestTeamGameDone fail");
        }
    }

    public void OnPlayButtonClicked()
    {
        // Each round's round field is renumbered to its position in the list before the game is
        // accepted.
        for (int i = 0; i < teamResult.games[gameIndex].rounds.Count; i++)
        {
            teamResult.games[gameIndex].rounds[i].round = i;
        }

        // Acceptance is sent with no callback, and the summary opens at once without waiting for
        // the server.
        TeamplayMethods.AcceptTeamGame(teamResult.games[gameIndex], m_betAmount, null);
        TeamGameSummaryController.Open(teamResult.games[gameIndex]);
        // Dropping the cache makes the next showing request fresh games.
        teamResult = null;
    }

    public void OnCardSwipedAway(GameObject card)
    {
        for ( int i = 0; i < opponentCards.Length; i++)
        {
            TeamMemberCardController cardController = opponentCards[i];
            if (cardController.gameObject == card)
            {
                // The card under the discarded one becomes selected: swiping card 2 selects 1, and
                // swiping card 1 selects 0.
                gameIndex = i-1;
                gameIndex = Mathf.Min(gameIndex, opponentCards.Length-1);
            }

            // The label is rewritten from the selected game's odds using the current bet.
            youWinAmountText.text = LocalizationManager.Localize("TEAMPLAY_CHOOSE_OPPONENT_YOU_WIN") + " " + (int)(m_betAmount * teamResult.games[gameIndex].odds);
        }
    }
}
