/*
 * Locks or unlocks a feature's button from the game configuration, refreshing on enable or when
 * UpdateState is called. A released, available feature gets an interactive button and no ribbon. A
 * released but unavailable one is disabled and shows a ribbon naming its unlock level. An
 * unreleased one is disabled and shows a coming-soon ribbon.
 */
using UnityEngine;
using Spitfire;
using Fenlera;
using UnityEngine.UI;

public class FeatureButtonBlocker : MonoBehaviour
{
	[SerializeField] private Button m_button;
	[SerializeField] private Image m_ribbonImage;
	[SerializeField] private Text m_ribbonText;
	[SerializeField] private GameFeature m_feature;
	[SerializeField] private Image m_imageToHide;

	private void OnEnable()
	{
		UpdateState();
	}

	/// <summary>
	/// Every reference is null-checked, so any of the four visuals may be left unassigned in the
	/// inspector.
	/// </summary>
	public void UpdateState()
	{
		if(GameConfigurationMethods.IsFeatureReleased(m_feature))
		{
			if(GameConfigurationMethods.IsFeatureAvailable(m_feature))
			{
				if(m_button != null)
					m_button.interactable = true;
				if(m_imageToHide != null)
					m_imageToHide.enabled = true;
				if(m_ribbonImage != null)
					m_ribbonImage.enabled = false;
				if(m_ribbonText != null)
					m_ribbonText.enabled = false;
			}
			else
			{
				if(m_button != null)
					m_button.interactable = false;
				if(m_imageToHide != null)
					m_imageToHide.enabled = false;
				if(m_ribbonImage != null)
					m_ribbonImage.enabled = true;
				if(m_ribbonText != null)
				{
					m_ribbonText.enabled = true;
					// The feature's unlock level is passed as format argument 0 to the localized
					// ribbon template.
					m_ribbonText.text = string.Format(LocalizationManager.Localize("RIBBON_TEXT_LONG"), GameConfigurationMethods.GetLevelForFeature(m_feature));
				}
			}
		}
		else
		{
			if(m_button != null)
				m_button.interactable = false;
			if(m_imageToHide != null)
				m_imageToHide.enabled = false;
			if(m_ribbonImage != null)
				m_ribbonImage.enabled = true;
			if(m_ribbonText != null)
			{
				m_ribbonText.enabled = true;
				m_ribbonText.text = LocalizationManager.Localize("RIBBON_COMING_SOON");
			}
		}
	}
}
