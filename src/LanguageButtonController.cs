/*
 * Reads the stored language index on enable or on request, shows its display name, and raises the
 * serialized event with the index for listeners wired in the inspector.
 */
using System;
using Fenlera;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LanguageButtonController : MonoBehaviour
{
	[Serializable]
	public class LanguageUpdatedEvent : UnityEvent<int> { }

	[SerializeField]
	private Text m_languageText;
	[SerializeField]
	private LanguageUpdatedEvent m_languageUpdatedEvent;

	private void OnEnable()
	{
		UpdateLanguage();
	}

	public void UpdateLanguage()
	{
		int userLanguageIndex = FilePersistantManager.GetCurrentLanguage ();

		if (m_languageText != null)
		{
			m_languageText.text = BoardConstants.GetLanguageStringForIndex(userLanguageIndex);
		}

		// The event is raised even when no label is assigned.
		m_languageUpdatedEvent.Invoke (userLanguageIndex);
	}
}
