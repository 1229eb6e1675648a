/*
 * Shows a found word's comment and score with DOTween animations, and queues results that arrive
 * while an animation runs. The comment label grows and fades out. A static "+score" label fades in
 * at a given x. A moving "+score" label starts at the first tile of the word, grows and fades.
 * Only the completion of the comment fade releases the next queued result, so results play one at
 * a time in arrival order.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CommentController : MonoBehaviour {
    /// <summary>
    /// Holds the arguments of one deferred HandleUpdateresultLabels call.
    /// </summary>
    private struct ResultDescription {
        public int score;
        public string comment;
        public float scorePosX;
        public ResultDescription(int score, string comment, float scorePosX) {
            this.score = score;
            this.comment = comment;
            this.scorePosX = scorePosX;
        }
    }

    private const float animationTime = 0.5f;
    private const float startScale = 1f;
    private const float endScale = 1.8f;
    public Text commentText;
    public Text staticScoreText;
    public Text dynamicScoreText;
    public WordController wordController;
    /// <summary>
    /// True from the start of a result's animations until the comment fade completes; it decides
    /// whether a new result plays at once or waits in the queue.
    /// </summary>
    private bool isAnimating = false;
    private Queue<ResultDescription> resultsQueue = new Queue<ResultDescription>();

    private void Awake() {
        staticScoreText.text = string.Empty;
        dynamicScoreText.text = string.Empty;
        commentText.text = string.Empty;
    }

    /// <summary>
    /// When idle, the three label animations start together; otherwise the arguments are queued and
    /// replayed later through OnAnimationComplete.
    /// </summary>
    public void HandleUpdateresultLabels(int score, string comment, float scorePosX) {
        if (!isAnimating) {
            isAnimating = true;
            AnimateCommentLabel(comment);
            AnimateStaticLabel(score, scorePosX);
            AnimateMovingScoreLabel(score);
        } else {
            resultsQueue.Enqueue(new ResultDescription(score, comment, scorePosX));
        }
    }

    /// <summary>
    /// Runs only as the comment fade's OnComplete. Replaying a queued result calls
    /// HandleUpdateresultLabels again, which sets isAnimating back to true, so one item is taken
    /// per completion.
    /// </summary>
    private void OnAnimationComplete() {
        isAnimating = false;
        if (resultsQueue.Count > 0) {
            ResultDescription results = resultsQueue.Dequeue();
            HandleUpdateresultLabels(results.score, results.comment, results.scorePosX);
        }
    }

    private void AnimateCommentLabel(string comment) {
        // The comment starts at half of startScale (0.5) and grows to 1 over 0.5 s while fading
        // out.
        this.commentText.transform.localScale = new Vector3(startScale / 2.0f, startScale / 2.0f, this.commentText.transform.localScale.z);
        // A zero-duration fade snaps alpha to fully visible before the fade-out starts.
        this.commentText.DOFade(1f, 0f);
        this.commentText.text = comment;
		this.commentText.transform.DOScale(startScale, 0.5f).SetEase(Ease.InOutCubic);
        // Only this tween carries the completion callback; the other two labels' tweens don't
        // advance the queue.
        this.commentText.DOFade(0f, 0.5f).SetEase(Ease.InOutCubic).OnComplete(OnAnimationComplete);
    }

    private void AnimateStaticLabel(int score, float posX) {
        // Alpha is hidden instantly and then faded in over animationTime. The label is not faded
        // out here and stays until HideStaticScoreLabel or HideLabels clears it.
        this.staticScoreText.CrossFadeAlpha(0f, 0f, true);
        this.staticScoreText.transform.position = new Vector3(posX, this.staticScoreText.transform.position.y, 0f);
        this.staticScoreText.text = "+" + score;
        this.staticScoreText.CrossFadeAlpha(1f, animationTime, true);
    }

    public void HideLabels() {
        this.staticScoreText.text = string.Empty;
        this.dynamicScoreText.text = string.Empty;
        this.commentText.text = string.Empty;
    }

    public void HideStaticScoreLabel() {
        this.staticScoreText.text = string.Empty;
    }

    private void AnimateMovingScoreLabel(int score) {
        this.dynamicScoreText.rectTransform.localScale = new Vector3(startScale, startScale, startScale);
        this.dynamicScoreText.DOFade(1f, 0f);
        // Reads WordController.firstTileInWordPos, so that position has to be set before the
        // result is shown.
        this.dynamicScoreText.transform.position = new Vector2(wordController.firstTileInWordPos.x, wordController.firstTileInWordPos.y);
        this.dynamicScoreText.text = "+" + score;
		// Grows from 1 to 1.8 while fading to zero over the same 0.5 s.
		this.dynamicScoreText.transform.DOScale(endScale, animationTime).SetEase(Ease.InCubic);
        this.dynamicScoreText.DOFade(0f, animationTime).SetEase(Ease.InCubic);
    }
}
