/*
 * Grows the transform from zero to unit scale on Show and shrinks it back to zero on Hide,
 * deactivating the object when the shrink ends.
 */
using System;
using UnityEngine;
using DG.Tweening;

namespace Fenlera
{
    public class ScaleInActivator : CustomActivator
    {
        void Awake()
        {
            // Starting collapsed gives the first Show something to grow from; Show always targets
            // scale 1, not the scale the object was authored with.
            transform.localScale = Vector3.zero;
        }

        [SerializeField]
        [Tooltip("How long should the scale anim take?")]
        private float scaleDuration = 0.3f;

        public override void Hide(float? delay, Action callback)
        {
            transform.DOScale(0.0f, scaleDuration).SetDelay(delay.HasValue ? delay.Value : 0f).OnComplete(() =>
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
            transform.DOScale(1.0f, scaleDuration).OnComplete(() =>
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
