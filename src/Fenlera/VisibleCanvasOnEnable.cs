/*
 * Whenever enabled, makes the object's CanvasGroup fully opaque yet non-interactive and not
 * blocking raycasts; Awake caches the group and runs before the first OnEnable.
 */
using UnityEngine;

namespace Fenlera
{
    public class VisibleCanvasOnEnable : MonoBehaviour
    {
        private CanvasGroup canvasGroup;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        private void OnEnable()
        {
            canvasGroup.alpha = 1.0f;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }
}
