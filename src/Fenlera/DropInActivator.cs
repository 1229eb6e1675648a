/*
 * Slides a RectTransform down into place on Show and back up by its own height on Hide,
 * deactivating the object once the Hide tween completes.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

namespace Fenlera
{
    public class DropInActivator : CustomActivator
    {
        [SerializeField]
        private float duration = 0.5f;

        RectTransform rectTransform;

        void Awake()
        {
            rectTransform = transform as RectTransform;
        }

        public override void Hide(float? delay, Action callback)
        {
            rectTransform.DOLocalMoveY(rectTransform.sizeDelta.y, duration).SetDelay(delay.HasValue ? delay.Value : 0f)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public override void Show(float? delay, Action callback)
        {
            // A fixed 0.05 s is always added, so a delay of 0.2 starts the drop after 0.25 s and
            // no delay starts it after 0.05 s.
            var delayDuration = delay.HasValue == true ? 0.05f + delay.Value : 0.05f;
            // Placing the element one height up first means each Show drops from the same start no
            // matter where Hide left it.
            rectTransform.localPosition = new Vector2(0, rectTransform.sizeDelta.y);
            rectTransform.DOLocalMoveY(0, duration).SetDelay(delayDuration).
              OnComplete(() =>
            {
                isActive = true;
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
