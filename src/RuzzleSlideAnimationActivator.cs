/*
 * Slides a UI panel in or out by playing a left or right slide clip, starting part way through on
 * narrow panels. Each Show or Hide method places the panel at a start position, then calls Slide,
 * which restarts the clip and waits for it to finish. When it finishes, isActive is updated and
 * the caller's callback runs.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent (typeof (Animation))]
public class RuzzleSlideAnimationActivator : RuzzleCustomActivator
{
    /// <summary>
    /// Reference width that sets the start positions and the clip offset.
    /// </summary>
    private const float m_maxWidth = 900f;

    [SerializeField]
    private Animation m_animation;
    [SerializeField]
    private AnimationClip m_animSlideLeft;
    [SerializeField]
    private AnimationClip m_animSlideRight;

    private void Awake ()
    {
    }

    /// <summary>
    /// Sample applies the start frame at once, so the panel does not first appear at its placed
    /// position.
    /// </summary>
    private void Slide (AnimationClip clip, float time, Action callback)
    {
        if (m_animation == null)
            m_animation = gameObject.GetComponent<Animation>();
        
        m_animation.Stop ();
        m_animation.clip = clip;
        m_animation.Rewind ();
        m_animation [clip.name].time = time;
        m_animation.Play ();
        m_animation.Sample ();

        // If another Slide call stops this clip first, this wait also ends and its callback still
        // runs.
        StartCoroutine (CallbackWhenDone (clip.name, callback));
    }

    private IEnumerator CallbackWhenDone (string animName, Action callback = null)
    {
        while (m_animation.IsPlaying (animName))
            yield return null;

        if (callback != null)
            callback ();
    }

    /// <summary>
    /// For example, a width of 600 gives (900 - 600) / 900 = 0.33, so the clip starts a third of
    /// the way in. A width of 900 gives 0, and wider panels give a negative start time.
    /// </summary>
    private float GetScreenOffset (float screenWidth)
    {
        return (m_maxWidth - screenWidth) / m_maxWidth;
    }

	public override void ShowLeft (Action callback)
	{
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.localPosition = new Vector3 (m_maxWidth, 0f, 0f);

        // The callback passed in is invoked without a null check, so it must not be null.
        Slide (m_animSlideLeft, GetScreenOffset (rectTransform.rect.size.x) * m_animSlideLeft.length, () => {
            isActive = true;
            callback ();
        });
	}

	public override void ShowRight (Action callback)
	{
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.localPosition = new Vector3 (-m_maxWidth, 0f, 0f);

        Slide (m_animSlideRight, GetScreenOffset (rectTransform.rect.size.x) * m_animSlideRight.length, () => {
            isActive = true;
            callback ();
        });
	}
	
	public override void HideLeft (Action callback)
	{
        var rectTransform = GetComponent<RectTransform>();
        // For example, a width of 600 places the panel at x = 300 before the left slide plays.
        rectTransform.localPosition = new Vector3 (m_maxWidth - rectTransform.rect.size.x, 0f, 0f);

        Slide (m_animSlideLeft, GetScreenOffset(rectTransform.rect.size.x) * m_animSlideLeft.length, () => {
            isActive = false;
            callback ();
        });
	}

	public override void HideRight (Action callback)
	{
        var rectTransform = GetComponent<RectTransform>();
        rectTransform.localPosition = new Vector3 (rectTransform.rect.size.x - m_maxWidth, 0f, 0f);

        Slide (m_animSlideRight, GetScreenOffset(rectTransform.rect.size.x) * m_animSlideRight.length, () => {
            isActive = false;
            callback ();
        });
	}
}
