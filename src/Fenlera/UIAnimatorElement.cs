using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random=System.Random;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins;

namespace Fenlera
{
	/// <summary>
	/// This component holds a reference to a GameObject that will be animated by a UIAnimator. 
	/// It creates the DOTween Sequence that can be used as an 'Element' inside a UIAnimator.
	/// 
	/// This element will fade (Image.alpha) the specified graphic, and move it by the specified amount
	/// by moving it through the RectTransform.anchoredPosition, until it reaches its original position
	/// from the Editor (the transform pre-animation becomes the 'resting' position).
	/// </summary>
	public class UIAnimatorElement : MonoBehaviour 
	{
		/// <summary>
		/// If specified, this Graphic object will be animated using fade (change its alpha from 0f -> 1f
		/// </summary>
		[SerializeField]
		[Tooltip("If specified, this Graphic object will be animated using fade (change its alpha from 0f -> 1f")]
		Graphic 	m_graphicToFade;
		
		/// <summary>
		/// If specified, this Canvas Group will be animated using fade (change its alpha from 0f -> 1f
		/// </summary>
		[SerializeField]
		[Tooltip("If specified, this Canvas Group will be animated using fade (change its alpha from 0f -> 1f")]
		CanvasGroup	m_canvasGroupToFade;

		/// <summary>
		/// The *percentage* that the scale will be multiplied before scaling. Default 100% (no change)
		/// </summary>
		[SerializeField]
		[Tooltip("The *percentage* that the scale will be multiplied before scaling. Default 100% (no change)")]
		[Range(0, 200)]
		int m_scaleFromPercent = 100;

		/// <summary>
		/// The *distance* that should be applied to the anchoredPosition before moving
		/// </summary>
		[SerializeField]
		[Tooltip("The *distance* that should be applied to the anchoredPosition before moving")]
		Vector2 		m_moveFromDistance;

		/// <summary>
		/// The duration of this element animation
		/// </summary>
		[Tooltip("The duration of this element animation")]
		[SerializeField]
		float 			m_duration;

		/// <summary>
		/// The ease type for this element animation
		/// </summary>
		[Tooltip("The ease type for this element animation")]
		[SerializeField]
		Ease 	m_ease;

		RectTransform 	m_rectTransform;
		Vector2 		m_originalAnchorPosition;
		Vector2 		m_startAnchorPosition;
		Vector3 		m_originalScale;
		Vector3 		m_startScale;
		Color 			m_fadedGraphicColor;

		Sequence 	m_sequence;

		bool 		m_dataCached = false;

		/// <summary>
		/// Puts the element in its start pose as soon as it wakes, so it stays hidden until the
		/// sequence plays.
		/// </summary>
		void Awake()
		{
			ResetAnimations();
		}

		/// <summary>
		/// The <see cref="Sequence"/> animator element. This Sequence
		/// should be used in the UIAnimator.CalculateSequenceDuration 
		/// method to get sequences added to the master UIAnimator animation
		/// </summary>
		/// <value>The animation sequence.</value>
		public Sequence AnimationSequence
		{
			// The sequence is built once and reused, because auto-kill is turned off. A later read
			// returns the same sequence and does not reset the pose again.
			get
			{
				if ( m_sequence == null )
				{
					m_sequence = CreateSequence();
				}

				return m_sequence;
			}
		}

		/// <summary>
		/// Runs only once, so the resting pose is the one from the first call. Later layout changes
		/// are not picked up.
		/// </summary>
		void CacheOriginals()
		{
			if(m_dataCached)
				return;
			
			m_rectTransform = GetComponent<RectTransform>();
			m_originalAnchorPosition = m_rectTransform.anchoredPosition;
			// Example: with a resting position of (0, 50) and m_moveFromDistance of (0, 100), the
			// element starts at (0, -50) and moves up to (0, 50).
			m_startAnchorPosition = m_originalAnchorPosition - m_moveFromDistance;
			m_originalScale = transform.localScale;
			// Example: a percent of 50 with a resting scale of 1 starts the scale at 0.5. A
			// percent of 0 starts it at zero size.
			m_startScale = m_originalScale * ( m_scaleFromPercent / 100f);//for multiplying scale we want it start from being 0 less scale

			if ( m_graphicToFade != null )
			{
				// Keeps the editor RGB and clears only alpha, so the fade changes opacity but not
				// tint.
				m_fadedGraphicColor = m_graphicToFade.color;
				m_fadedGraphicColor.a = 0f;	// zero alpha
			}

			m_dataCached = true;
		}

		/// <summary>
		/// Kills running tweens before forcing the start pose, so an older tween cannot keep
		/// writing over it.
		/// </summary>
		void ResetAnimations()
		{
			CacheOriginals();
			transform.DOKill();

			m_rectTransform.anchoredPosition = m_startAnchorPosition;
			transform.localScale = m_startScale;

			if ( m_graphicToFade != null )
			{
				m_graphicToFade.DOKill();
				m_graphicToFade.color = m_fadedGraphicColor;
			}

			if ( m_canvasGroupToFade != null )
			{
				m_canvasGroupToFade.DOKill();
				m_canvasGroupToFade.alpha = 0f;
			}
		}

		/// <summary>
		/// Resets first so that every joined tween animates from the start pose towards the cached
		/// resting values.
		/// </summary>
		Sequence CreateSequence()
		{
			ResetAnimations();

			m_sequence = DOTween.Sequence();

			// Check if the anchor positions are the same or not
			if ( Vector2.Distance(m_originalAnchorPosition, m_startAnchorPosition) > 0.1f)
			{
				// add the 'move' tween
				m_sequence.Join(m_rectTransform.DOAnchorPos(m_originalAnchorPosition, m_duration).SetEase(m_ease));
			}

			// A percent of 100 would tween to the same scale, so no scale tween is added.
			if ( m_scaleFromPercent != 100 )
			{
				// add the 'scale' tween, scale from defined scale percent to 100%
				m_sequence.Join(transform.DOScale(m_originalScale, m_duration).SetEase(m_ease));
			}

			if ( m_graphicToFade != null )
			{
				// add the 'fade' tween
                m_sequence.Join(m_graphicToFade.DOFade(1f, m_duration).SetEase(m_ease));
			}

            // All tweens are joined, so they run in parallel and the sequence lasts as long as
            // m_duration.
            if (m_canvasGroupToFade != null)
            {
                // add the 'fade' tween
                m_sequence.Join(m_canvasGroupToFade.DOFade(1f, m_duration).SetEase(m_ease));
            }

            // note: killing it manually, as calling Object.Destroy, we could be in editor. 
            // Alternative here would be to add tween.SetAutoKill();
            m_sequence.SetAutoKill(false); 

			return m_sequence;
		}
	}
}
