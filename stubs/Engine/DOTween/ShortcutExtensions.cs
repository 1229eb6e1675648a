// Stands in for DOTween's shortcut extensions of Transform and RectTransform: each makes a tween of
// one property of its target.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.position.y, 0f, 0f), v =>
            {
                Vector3 position = target.position;
                position.y = v.x;
                target.position = position;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localPosition.x, 0f, 0f), v =>
            {
                Vector3 position = target.localPosition;
                position.x = v.x;
                target.localPosition = position;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localPosition.y, 0f, 0f), v =>
            {
                Vector3 position = target.localPosition;
                position.y = v.x;
                target.localPosition = position;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Each Euler angle moves linearly from start to end, so 350 to 10 degrees turns back
        /// through 180; DOTween's DORotate takes the shorter way by its default mode, and this stub
        /// takes no rotate mode.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration);
        }

        // A punch shakes the rotation and ends where it started; the shake is not drawn here.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            // vibrato and elasticity are not read: with a relative end of zero, the target keeps
            // its start angles for the whole duration.
            return new Tweener(target, () => target.localEulerAngles, v => target.localEulerAngles = v, Vector3.zero, duration).SetRelative();
        }

        // Kills the tweens of this target (not those inside a sequence); complete sends them to
        // their end first.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }
    }
}
