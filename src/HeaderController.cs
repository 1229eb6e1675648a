/*
 * Sets up the screen header: which of the configured buttons are visible, and whether a title text
 * or the logo is shown. SetTitle fetches the title's Text component on first use and caches it.
 */
using Fenlera;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HeaderController : MonoBehaviour
{
    [System.Serializable]
    private class HeaderButtonConfiguration
    {
        [SerializeField]
        private HeaderButtonOption m_buttonOption;
        public HeaderButtonOption Option { get { return m_buttonOption; } }

        [SerializeField]
        private GameObject m_buttonObject;
        public GameObject Button { get { return m_buttonObject; } }
    }

    [SerializeField]
    private List<HeaderButtonConfiguration> m_buttons;	

    [SerializeField]
    private GameObject m_logo;
    [SerializeField]
    private GameObject m_title;

    private Text m_titleText;

    public void EnableButtons(HeaderButtonOption[] options)
    {
        // The options array is the complete visible set: configured buttons whose option is listed
        // are activated, and all the rest are deactivated. With options {A} and rows for A and B,
        // A turns on and B turns off.
        var buttonsToEnable = m_buttons.Where((button) => options.Contains(button.Option)).ToList();
        buttonsToEnable.ForEach((button) => button.Button.CustomActivate(true));

        var buttonsToDisable = m_buttons.Where((button) => !buttonsToEnable.Contains(button)).ToList();
        buttonsToDisable.ForEach((button) => button.Button.CustomActivate(false));
    }
		

    public void SetLocalizedTitle(string title)
    {
        // An empty title shows the logo instead. A non-empty one is localized and replaces the
        // logo.
        if (title.IsNullOrEmpty())
        {
            m_title.CustomActivate(false);
            m_logo.CustomActivate(true);
            return;
        }
        SetTitle(title, true);
        m_logo.CustomActivate(false);
        m_title.CustomActivate(true);
    }

    public void SetTitle(string titleText, bool shouldLocalize = false)
    {
        if (m_titleText == null)
        {
            m_titleText = m_title.GetComponent<Text>();
        }
        // Text is localized only when asked; SetLocalizedTitle always asks.
        m_titleText.text = shouldLocalize == false ? titleText : LocalizationManager.Localize(titleText);
    }
}
