/*
 * Estimates a RectTransform's width and height by walking up through its parents while that axis
 * is stretched.
 */
using UnityEngine;

namespace Fenlera
{
    public static class RectTransformExtensions
    {
        /// <summary>
        /// Returns the real size for rect transform considering all its parent rect transforms size
        /// </summary>
        public static Vector2 GetRealSizeForRectTransform(this RectTransform transform)
        {
            float width = 0.0f;
            float height = 0.0f;

            RectTransform current = transform;

            // While the x anchors are split, the size depends on the parent, so this rect's
            // offsets are added and the walk moves up; e.g. insets of 10 on each side under a
            // fixed 200-wide parent give -20 + 200 = 180.
            while (current.parent != null && current.anchorMin.x!=current.anchorMax.x)
            {
                width += current.offsetMax.x - current.offsetMin.x;
                current = (RectTransform)current.parent;
            }

            width += current.sizeDelta.x;

            current = transform;

            // The height walk repeats the same steps from the starting rect, using the y anchors.
            while (current.parent != null && current.anchorMin.y!=current.anchorMax.y)
            {
                height += current.offsetMax.y - current.offsetMin.y;
                current = (RectTransform)current.parent;
            }

            height += current.sizeDelta.y;

            return new Vector2(width, height);
        }
    }
}
