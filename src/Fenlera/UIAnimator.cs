/*
 * Builds one DOTween sequence from each element's own sequence, placing them at staggered start
 * times after an initial delay, and plays it automatically on Start or OnEnable when auto start is
 * on. The combined sequence is built on the first Play and kept, so later calls replay it instead
 * of rebuilding it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Fenlera
{
	public class UIAnimator : MonoBehaviour
	{
		private enum AnimateOn { Start, OnEnable }

		[SerializeField]
		[Tooltip("Should start the animation start automatically on Start or on OnEnable?")]
		private AnimateOn m_startOn;

		[SerializeField]
		[Tooltip("Should the animation start automatically?")]
		private bool m_autoStart = true;

		[Range(0, 2)]
		[SerializeField]
		[Tooltip("Delay before starting the whole animation")]
		private float m_delayToStart = .4f;

		[SerializeField]
		[Tooltip("Delay between each UI Animator Element in the list below")]
		[Range(0, 1)]
		private float m_delayBetweenElements = .1f;

		[SerializeField]
		[Tooltip("If false the animation will be linear, one element after the other")]
		private bool m_overlapAnimations = true;

		[SerializeField]
		[Tooltip("UI Animator Elements that will be animated following this order")]
		private UIAnimatorElement[] m_elements;

		private Sequence m_sequence;

		void Awake()
		{
		}

		private void OnEnable()
		{
			if (m_autoStart && m_startOn == AnimateOn.OnEnable)
			{
				Play();
			}
		}

		// Use this for initialization
		void Start()
		{
			// Auto start the UI Animation if set to
			if (m_autoStart && m_startOn == AnimateOn.Start)
			{
				Play();
			}
		}

		public void Play()
		{
			if (m_sequence == null)
			{
				m_sequence = CreateSequence();
			}

			// Restart rewinds to the beginning, start delay included, and plays again; this works
			// on every call only because auto-kill is turned off below.
			m_sequence.Restart();
		}

		private Sequence CreateSequence()
		{
			m_sequence = DOTween.Sequence();

			float currentTimelinePosition = 0f;

			// An empty array leaves a sequence that only waits out the start delay.
			for (int i = 0; i < m_elements.Length; i++)
			{
				Sequence sequence = m_elements[i].AnimationSequence;

				m_sequence.Insert(currentTimelinePosition, sequence);

				// With a 0.1 delay and element durations 0.5 and 0.3, overlapping starts are 0,
				// 0.1, 0.2, while linear starts are 0, 0.6 (0 + 0.1 + 0.5), 1.0 (0.6 + 0.1 + 0.3).
				if (m_overlapAnimations)
				{
					currentTimelinePosition = currentTimelinePosition + m_delayBetweenElements;
				}
				else
				{
					currentTimelinePosition = currentTimelinePosition + m_delayBetweenElements + sequence.Duration(true);
				}
			}

			// Prepending shifts every element later, so with a 0.4 delay the first element begins
			// at 0.4.
			m_sequence.PrependInterval(m_delayToStart);
			m_sequence.SetAutoKill(false);

			return m_sequence;
		}
	}
}
