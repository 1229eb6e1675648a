/*
 * A button whose label is localized to "Next" on enable, or switched to the close text on request.
 * A click raises OnNext.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Fenlera;

	public class NextButtonController : MonoBehaviour
	{
		public event Action OnNext;
		[SerializeField]
		private Text m_text;

		private void OnEnable()
		{
			SetNext();
		}

		public void OnNextClicked()
		{
			// With no subscribers a click does nothing.
			if (OnNext != null)
			{
				OnNext();
			}
		}

		public void SetNext()
		{
			m_text.text = LocalizationManager.Localize("Next");
		}

		public void SetClose()
		{
			m_text.text = LocalizationManager.Localize("TUTORIAL_BUTTON_CLOSE");
		}
	}
