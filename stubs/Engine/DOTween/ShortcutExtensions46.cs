// Stands in for DOTween's shortcut extensions of the UI (ShortcutExtensions46): each makes a tween
// of one property of its target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.color.a, 0f, 0f), v =>
            {
                Color color = target.color;
                color.a = v.x;
                target.color = color;
            }, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.alpha, 0f, 0f), v => target.alpha = v.x, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return new Tweener(target, () => new Vector3(target.value, 0f, 0f), v => target.value = snapping ? Mathf.Round(v.x) : v.x, new Vector3(endValue, 0f, 0f), duration);
        }

        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration)
        {
            return new Tweener(target, () => new Vector2(target.preferredWidth, target.preferredHeight), v =>
            {
                target.preferredWidth = v.x;
                target.preferredHeight = v.y;
            }, endValue, duration);
        }
    }
}
