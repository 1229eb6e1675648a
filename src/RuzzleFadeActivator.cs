/*
 * Plays a fade with no direction for the directional activator. Both show methods fade the
 * CanvasGroup from 0 to 1, and both hide methods fade it to 0, over m_animationDuration. isActive
 * changes and the callback runs only when the fade completes.
 */
using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Assumes the RuzzleFadeActivator's RectTransform is setup as a fullscreen background. Requires CanvasGroup component.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class RuzzleFadeActivator : RuzzleCustomActivator
{
    [SerializeField]
    [Tooltip("How long does the animation take in seconds?")]
    private float m_animationDuration = 0.3f;

    public override void ShowLeft(Action callback)
    {
        FadeIn(callback);
    }

    public override void ShowRight(Action callback)
    {
        FadeIn(callback);
    }

    public override void HideLeft(Action callback)
    {
        FadeOut(callback);
    }

    public override void HideRight(Action callback)
    {
        FadeOut(callback);
    }

    private void FadeIn(Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        // Recentres the panel, so the fade happens in place wherever the panel was left.
        rectTransform.localPosition = new Vector3(0f, 0f, 0f);
        
        var canvasGroup = GetComponent<CanvasGroup>();
        // Alpha is reset to 0, so every show fades through the full range. FadeOut starts from the
        // current alpha instead.
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1f, m_animationDuration)
            .OnComplete(() =>
            {
                isActive = true;
                // The callback is invoked without a null check, so callers must always pass one.
                callback();
            });
    }

    private void FadeOut(Action callback)
    {
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.localPosition = new Vector3(0f, 0f, 0f);
        
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.DOFade(0f, m_animationDuration)
            .OnComplete(() =>
            {
                isActive = false;
                callback();
            });
    }
}
