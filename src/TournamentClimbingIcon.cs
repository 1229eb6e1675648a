/*
 * Styles one avatar icon on the tournament climbing display and moves it sideways. Each SetAs
 * method fills in the name, daily score and avatar for one role and stores the participant. The
 * leader shows leaderSprite and hides both frames. The ghost shows a localized label and a
 * half-transparent avatar. A caller sets targetPosition before AnimateMove slides the icon there.
 */
using Spitfire;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TournamentClimbingIcon : MonoBehaviour
{
    public Text username;
    public Text score;
    public ToggleUserImage avatar;

    public Image circleBackgroundFrame;
    public Image circleFrame;
    public Mask circleMask;

    /// <summary>
    /// Set from code only. NonSerialized keeps it out of the Inspector and the scene data.
    /// </summary>
    [System.NonSerialized]
    public TournamentParticipant participant;

    public Sprite opponentCircleBackgroundSprite;
    public Sprite playerCircleBackgroundSprite;
    public Sprite ghostCircleBackgroundSprite;

    public Sprite opponentCircleSprite;
    public Sprite playerCircleSprite;
    public Sprite ghostCircleSprite;
    public Sprite leaderSprite;

    [System.NonSerialized]
    public float targetPosition;

    public void SetAsOpponent(TournamentParticipant participant)
    {
        EmojiTextExtension.DoEmojiText(username, participant.user.usernameStripped);
        score.text = participant.stats.dailyScore.ToString();
        avatar.SetImage(participant.user);

        circleBackgroundFrame.sprite = opponentCircleBackgroundSprite;
        circleFrame.sprite = opponentCircleSprite;

        this.participant = participant;
    }

    public void SetAsPlayer(TournamentParticipant participant)
    {
        EmojiTextExtension.DoEmojiText(username, participant.user.usernameStripped);
        score.text = participant.stats.dailyScore.ToString();
        avatar.SetImage(participant.user);

        circleBackgroundFrame.sprite = playerCircleBackgroundSprite;
        circleFrame.sprite = playerCircleSprite;

        this.participant = participant;
    }

    public void SetAsLeader(TournamentParticipant participant)
    {
        EmojiTextExtension.DoEmojiText(username, participant.user.usernameStripped);
        score.text = participant.stats.dailyScore.ToString();
        // The leader gets a fixed sprite instead of the participant's picture.
        avatar.SetImage(leaderSprite);
        circleBackgroundFrame.enabled = false;
        circleFrame.enabled = false;

        this.participant = participant;
    }

    public void SetAsGhostPlayer(TournamentParticipant participant)
    {
        EmojiTextExtension.DoEmojiText(username, LocalizationManager.Localize("TOURNAMENT_ROUND_SUMMARY_PREVIOUS"));
        score.text = participant.stats.dailyScore.ToString();
        avatar.SetImage(participant.user);
        avatar.SetImageAlpha(0.5f);
        circleBackgroundFrame.sprite = ghostCircleBackgroundSprite;
        circleFrame.sprite = ghostCircleSprite;

        this.participant = participant;
    }

    public void AnimateMove()
    {
        // Started by name, so StopCoroutine with the same string can halt it.
        StartCoroutine("AnimateMoveCoroutine");
    }

    IEnumerator AnimateMoveCoroutine()
    {
        var rectTransform = (RectTransform)transform;

        var duration = 1.5f;
        var delay = 0.5f;
        // The keys sit at times 0.5 and 1.5 but are sampled at time minus 0.5. So the icon holds
        // still for the first second and reaches targetPosition when time is 2.0. Later samples
        // keep the last key's value.
        var animationCurveX = AnimationCurve.EaseInOut(delay, rectTransform.anchoredPosition.x, duration, targetPosition);

        var time = 0.0f;

        while (time < duration)
        {
            duration += 0.01f;    // little hack to fix slowdown

            time += Time.deltaTime;
            var posX = animationCurveX.Evaluate(time - delay);

            // y is forced to 0, so the icon always sits on its anchor's vertical line.
            rectTransform.anchoredPosition = new Vector2(posX, 0);
            yield return null;
        }
    }
}
