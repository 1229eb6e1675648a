/*
 * Repeats a pulse on a Graphic. Each cycle starts the Graphic at its original scale and fully
 * opaque, then over 1.5 s expands it to 1.5 times that scale while fading it to transparent,
 * followed by a pause of m_pulseInterval. Between runs the graphic rests in that enlarged,
 * invisible end state. Playback begins in Start or OnEnable depending on m_startOn, and OnEnable
 * fires again on every re-enable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fenlera
{
    public class PulseAnimation : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Should the animation start automatically?")]
        private bool m_autoStart = true;

        [SerializeField]
        [Tooltip("Should start the animation start automatically on Start or on OnEnable?")]
        private AnimateOn m_startOn;

        [SerializeField]
        [Tooltip("How many times the animation should run? (-1 for infinite)")]
        private int m_loops = 3;

        [Range(0.1f, 10.0f)]
        [SerializeField]
        [Tooltip("Interval in seconds between each pulse animation")]
        private float m_pulseInterval = 3.0f;

        [SerializeField]
        [Tooltip("The Graphic that will be used")]
        private Graphic m_graphic;

        private Sequence m_pulseSequence;
        private Vector3 m_originalScale;
        private bool m_cached;

        private void Awake()
        {
            CacheOriginals();
            StopAndReset();
        }

        private void Start()
        {
            if (m_autoStart && m_startOn == AnimateOn.Start)
            {
                Play();
            }
        }

        private void OnEnable()
        {
            if (m_autoStart && m_startOn == AnimateOn.OnEnable)
            {
                Play();
            }
        }

        private void CacheOriginals()
        {
            if (m_cached)
                return;
            // Caching only once keeps later StopAndReset calls from reading the enlarged 1.5 scale
            // and compounding it.
            m_cached = true;

            m_originalScale = m_graphic.transform.localScale;
        }

        public void Play()
        {
            StopAndReset();

            m_pulseSequence = DOTween.Sequence();
            // From makes both tweens run from the given values to the reset state, so alpha goes
            // from 1 to 0 and scale from the original to 1.5 times it. With the defaults one cycle
            // lasts 1.5 + 3 = 4.5 s.
            m_pulseSequence.Join(m_graphic.DOFade(1.0f, 1.5f).SetEase(Ease.OutQuad).From());
            m_pulseSequence.Join(m_graphic.transform.DOScale(m_originalScale, 1.5f).SetEase(Ease.OutExpo).From());
            m_pulseSequence.Play().AppendInterval(m_pulseInterval).SetLoops(m_loops);
        }

        public void StopAndReset()
        {
            if (m_pulseSequence != null)
            {
                m_pulseSequence.Kill(false);
            }

            CacheOriginals();
            m_graphic.transform.localScale = m_originalScale * 1.5f;
            m_graphic.SetAlpha(0.0f);
        }

        private enum AnimateOn
        {
            Start = 0,
            OnEnable = 1
        }
    }
}
