/*
 * Fades a CanvasGroup up to full opacity on Show and down to zero on Hide, deactivating the object
 * after the fade out. The alpha persists while the object is inactive, so a Show after a Hide
 * fades up from zero.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Fenlera
{
    [RequireComponent(typeof(CanvasGroup))]
    public class FadeInActivator : CustomActivator
    {
        CanvasGroup canvasGroup;

        [SerializeField]
        private float fadeDuration = 0.3f;

        void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        public override void Hide(float? delay, Action callback)
        {
            canvasGroup.DOFade(0.0f, fadeDuration).SetDelay(delay.HasValue ? delay.Value : 0f).OnComplete(() =>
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
            Tween fadeTween = canvasGroup.DOFade(1.0f, fadeDuration);
            // Zero or negative delays are skipped, so the fade starts at once.
            if (delay.HasValue && delay.Value > 0)
            {
                fadeTween.SetDelay(delay.Value);
            }

            // isActive becomes true only when the fade ends, not when it starts.
            fadeTween.OnComplete(() =>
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
