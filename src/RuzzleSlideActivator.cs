/*
 * Slides the panel horizontally by one rect width over m_animationDuration. ShowLeft enters from
 * the right and ShowRight enters from the left. HideLeft leaves to the left and HideRight leaves
 * to the right. isActive changes and the callback runs only when the tween completes.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Assumes the RuzzleSlideActivator's RectTransform is setup as a fullscreen background.
/// </summary>
public class RuzzleSlideActivator : RuzzleCustomActivator
{
    [SerializeField]
    [Tooltip("How long does the animation take in seconds?")]
    private float m_animationDuration = 0.3f;

    private void Show(float xOrigin, Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.localPosition = new Vector3(xOrigin, 0f, 0f);
        rectTransform.DOLocalMove(Vector3.zero, m_animationDuration)
            .OnComplete(() =>
            {
                isActive = true;
                callback();
            });
    }

    public override void ShowLeft(Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        // For a rect 1080 wide, ShowLeft starts at x = 1080 and moves to 0, and HideLeft ends at x
        // = -1080. Both move leftward.
        Show(rectTransform.rect.size.x, callback);
    }

    public override void ShowRight(Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        Show(-rectTransform.rect.size.x, callback);
    }

    private void Hide(float xPos, Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        // Hide tweens from wherever the panel is now. As in Show, the callback must be non-null.
        rectTransform.DOLocalMove(new Vector3(xPos, 0f, 0f), m_animationDuration)
            .OnComplete(() =>
            {
                isActive = false;
                callback();
            });
    }

    public override void HideLeft(Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        Hide(-rectTransform.rect.size.x, callback);
    }

    public override void HideRight(Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        Hide(rectTransform.rect.size.x, callback);
    }
}
