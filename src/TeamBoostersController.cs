/*
 * Runs the team-help booster. In round 2 the booster button shows. Activating it fetches
 * candidates from TeamplayHelper, deals them as face-down cards flying out of the booster, and
 * fades in a background shadow. SelectedCandidate flips the dealt cards, flies the chosen member
 * view toward the booster, fades the rest, and reports the member through onTeamMemberSelected.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class TeamBoostersController : MonoBehaviour
{
    public delegate void OnTeamMemberSelected(TeamMember teamMember);
    public OnTeamMemberSelected onTeamMemberSelected;

    [SerializeField] private GameObject[] teamMemberCards;
    [SerializeField] private GameObject teamHelpBooster;
    [SerializeField] private Image backgroundShadow;

    /// <summary>
    /// Set by SetupTeamMemberCandidates, so that must run before SelectedCandidate indexes this
    /// list.
    /// </summary>
    private List<TeamMember> teamMembers;

    void Awake()
    {
        teamHelpBooster.SetActive(false);
        teamHelpBooster.GetComponent<BoosterButton>().onBoosterActivated = OnBoosterActivated;
    }

    public void RefreshBoosters(Game game)
    {
        // The booster is offered only when game.round equals 2. The controller itself is always
        // activated.
        teamHelpBooster.SetActive(game.round == 2);
        gameObject.SetActive(true);
    }

    public void ResetBooster()
    {
        for (var i = 0; i < teamMemberCards.Length; i++)
        {
            // The includeInactive argument finds the hidden member view. It is hidden again,
            // centred and set to half scale, so FlipCard can reveal it on the next use.
            var teamMemberCardController = teamMemberCards[i].GetComponentInChildren<TeamMemberCardController>(true);
            teamMemberCards[i].GetComponent<Button>().enabled = true;
            teamMemberCardController.gameObject.SetActive(false);
            teamMemberCardController.transform.localPosition = Vector3.zero;
            teamMemberCardController.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            var canvasGroup = teamMemberCards[i].GetComponent<CanvasGroup>();
            var cardBack = teamMemberCards[i].GetComponentInChildren<Image>(true);
            cardBack.enabled = false;
            canvasGroup.alpha = 1.0f;
        }
        backgroundShadow.enabled = false;
    }

    public void OnBoosterActivated()
    {
        var teamMemberCandidates = TeamplayHelper.GetMembersForBooster();
        SetupTeamMemberCandidates(teamMemberCandidates);
    }

    public void SetupTeamMemberCandidates(List<TeamMember> teamMembers)
    {
        this.teamMembers = teamMembers;
        // Cards beyond the member count keep their old contents and are not dealt, and members
        // beyond the card count are ignored. For example, 2 members and 3 cards deal cards 0 and 1
        // at delays 0 and 0.2 s.
        for (var i = 0; i<teamMemberCards.Length; i++)
        {
            if (i < teamMembers.Count)
            {
                teamMemberCards[i].GetComponentInChildren<TeamMemberCardController>(true)
                                  .SetupWithTeamMember(teamMembers[i]);
            }
        }
        for (var i = 0; i < teamMembers.Count && i < teamMemberCards.Length ; i++)
        {
            AnimateInCard(teamMemberCards[i], i * 0.2f);
        }

        // Shadow background animation
        backgroundShadow.color = new Color(1, 1, 1, 0);
        backgroundShadow.enabled = true;
        backgroundShadow.DOFade(1, 0.5f);
    }

    private void AnimateInCard(GameObject card, float delay)
    {
        var cardBack = card.GetComponentInChildren<Image>(true);
        cardBack.enabled = true;
        // Saves the laid-out position, jumps the card to the booster's world position, then tweens
        // it back over 0.4 s while it grows from zero and unwinds a random tilt of up to 4
        // degrees.
        var originalPos = card.transform.localPosition;
        card.transform.position = teamHelpBooster.transform.position;
        card.transform.localScale = Vector3.zero;
        card.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(-4.0f, 4.0f));

        card.transform.DOLocalMove(originalPos, 0.4f).SetDelay(delay).SetEase(Ease.OutSine);
        card.transform.DOScale(Vector3.one, 0.4f).SetDelay(delay).SetEase(Ease.OutSine);
        card.transform.DOLocalRotate(Vector3.zero, 0.4f).SetDelay(delay).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// Turns the card edge-on over 0.25 s, then swaps the back for the member view while it turns
    /// back. Alongside, it scales to endScale over 0.5 s and then fades to endAlpha.
    /// </summary>
    private void FlipCard(GameObject card, float endScale, float endAlpha, float delay)
    {
        var cardBack = card.GetComponentInChildren<Image>(true);
        var cardController = card.GetComponentInChildren<TeamMemberCardController>(true);
        var canvasGroup = card.GetComponent<CanvasGroup>();
        
        // Rotate 90 (1/2 rotation)
        card.transform.DORotate(new Vector3(0, 90, 4), 0.25f).SetDelay(delay).SetEase(Ease.OutSine).OnComplete(() =>
        {
            // Rotate 0 (reveal back)
            card.transform.DORotate(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.InSine);
            cardBack.enabled = false;
            cardController.gameObject.SetActive(true);
            card.GetComponent<Button>().interactable = true;
        });
        card.transform.DOScale(endScale, 0.5f).SetEase(Ease.InOutSine).SetDelay(delay);
        canvasGroup.DOFade(endAlpha, 0.5f).SetDelay(delay + 0.5f);
    }

    private void AnimateOutCard(GameObject card, float delay)
    {
        var canvasGroup = card.GetComponent<CanvasGroup>();
        canvasGroup.DOFade(0.0f, 0.5f).SetDelay(delay);
    }

    private void AnimateCardSelected(GameObject card, float delay)
    {
        var cardBack = card.GetComponentInChildren<Image>(true);
        var cardController = card.GetComponentInChildren<TeamMemberCardController>(true);
        var destination = teamHelpBooster.transform.position;
        // The target is 80 units above the booster in world space, and the two-argument Vector3
        // sets z to 0.
        destination = new Vector3(destination.x, teamHelpBooster.transform.position.y + 80);
        cardController.transform.DOMove(destination, 1.2f).SetDelay(delay).SetEase(Ease.InOutSine);
        cardController.transform.DOScale(Vector3.one*0.6f, 0.3f).SetDelay(delay).SetEase(Ease.OutSine).OnComplete(() =>
        {
            cardController.transform.DOScale(Vector3.one*0.3f, 0.3f).SetEase(Ease.InSine);
        });
        cardController.transform.DOPunchRotation(new Vector3(0, 0, 5), 1.2f, 0, 0).SetDelay(delay);
    }

    public void SelectedCandidate(int candidate)
    {
        // With three cards and candidate 1, the chosen card flips at once and flies off at 3.5 s.
        // Cards 0 and 2 flip at 1.2 s and 1.4 s, dim to 0.7 at 1.7 s and 1.9 s, and fade out from
        // 3 s.
        for (var i = 0; i < teamMembers.Count && i < teamMemberCards.Length; i++)
        {
            // Disabling each Button blocks further choices until ResetBooster re-enables them.
            teamMemberCards[i].GetComponent<Button>().enabled = false;
            if (i == candidate)
            {
                FlipCard(teamMemberCards[i], 1.1f, 1.0f, 0.0f);
                AnimateCardSelected(teamMemberCards[i], 3.5f);
            }
            else
            {
                var delay = 1.2f + i * 0.1f;
                FlipCard(teamMemberCards[i], 0.9f, 0.7f, delay);
                AnimateOutCard(teamMemberCards[i], 3f);
            }
        }
        backgroundShadow.DOFade(0, 0.5f).SetDelay(3).OnComplete(() =>
        {
            backgroundShadow.enabled = false;
        });

        // Fires at once, before any of the animations play. The candidate must be a valid index
        // into teamMembers.
        if (onTeamMemberSelected != null)
        {
            onTeamMemberSelected(teamMembers[candidate]);
        }
    }
}
