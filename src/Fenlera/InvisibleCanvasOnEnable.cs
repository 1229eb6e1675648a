/*
 * Whenever enabled, makes the object's CanvasGroup transparent, non-interactive and not blocking
 * raycasts; Awake caches the group and runs before the first OnEnable.
 */
using UnityEngine;

namespace Fenlera
{
    public class InvisibleCanvasOnEnable : MonoBehaviour
    {
        private CanvasGroup canvasGroup;

        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        private void OnEnable()
        {
            canvasGroup.alpha = 0.0f;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }
}
