using System;
using DG.Tweening;
using Fenlera;
using UnityEngine;

/// <summary>
/// Pops the alert in from zero scale over 0.2 s.
/// </summary>
public class AlertActivator : CustomActivator
{
    public override void Show(float? delay, Action callback)
    {
        // The delay is ignored; the callback runs when the tween completes.
        transform.localScale = Vector2.zero;
        transform.DOScale(1, 0.2f).OnComplete(() => callback?.Invoke());
    }


    public override void Hide(float? delay, Action callback)
    {
        transform.DOScale(0, 0.2f).OnComplete(() => callback?.Invoke());
    }

}
