/*
 * Switches which dashboard widgets are visible for a given mode. An inspector-set table maps each
 * mode to a list of widget objects. SetMode finds the entry for a mode and walks every child of
 * the widget parent, matching children to that list by object name. Matched children that are
 * inactive are turned on, subject to the saved widget slots, and unmatched children are turned
 * off. A mode whose list is empty hides all widgets and the nav bar. The popup methods only
 * forward to the buy screens.
 */
using DavinciConnector;
using Fenlera;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DashboardController : MonoBehaviour
{
    /// <summary>
    /// One inspector row: a mode and the widget objects shown in it. Only their names, and their
    /// BaseWidgetController if they have one, are read.
    /// </summary>
    [System.Serializable]
    private class DashboardModeOption
    {
        public DashboardMode mode;
        public GameObject[] items;
    }

    [System.Serializable]
    public enum DashboardMode
    {
        Default,
        TeamPlay,
        Game,
        Hidden
    }

    [SerializeField]
    private DashboardModeOption[] m_dashboardConfigurations;

    [SerializeField]
    private Transform m_widgetParent;
    [SerializeField]
    private GameObject m_widgetNavBar;

    public void DisableAllWidgets()
    {
        foreach (Transform child in m_widgetParent)
        {
            child.gameObject.SetActive(false);
        }

        m_widgetNavBar.SetActive(false);
    }

    public void SetMode(DashboardMode mode)
    {
        // Takes the first row for the mode. If no row exists for it, the call does nothing and the
        // current widgets stay as they are.
        var config = m_dashboardConfigurations.FirstOrDefault((c) => c.mode == mode);

        if (config != null)
        {
            if (config.items.Length > 0)
            {
                m_widgetNavBar.CustomActivate(true);

                foreach (Transform child in m_widgetParent)
                {
                    bool shouldDisable = true;
                    foreach (var newChild in config.items)
                    {
                        // Children are matched by name only, so each config object must share its
                        // name with a child under the widget parent. A matched child that is
                        // already active is kept as it is.
                        if (child.name.Equals(newChild.name))
                        {
                            shouldDisable = false;
                            if (!child.gameObject.activeSelf)
                            {
                                // The component is read from the config object, not from the live
                                // child. A widget carrying it is shown only when its feature's
                                // string form equals one of the two saved widget slots. With no
                                // match, the child stays inactive but is not disabled below,
                                // because shouldDisable is already false.
                                var baseWidgetController = newChild.GetComponent<BaseWidgetController>();
                                if (baseWidgetController != null)
                                {
                                    string iconFeature = baseWidgetController.GetFeature().ToString();
                                    string widget1 = FilePersistantManager.GetWidgetSlot1();
                                    string widget2 = FilePersistantManager.GetWidgetSlot2();

                                    // we do this here now because otherwise it would be difficult to get the animations to work
                                    if (iconFeature.Equals(widget1) || iconFeature.Equals(widget2))
                                        child.gameObject.CustomActivate(true);
                                }
                                else
                                {
                                    child.gameObject.CustomActivate(true);
                                }

                                break;
                            }
                        }
                    }

                    if (shouldDisable)
                    {
                        child.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                DisableAllWidgets();
                m_widgetNavBar.CustomActivate(false);
            }
        }
    }

    public void ShowBuyCoinsPopup()
    {
        BuyCoinsController.Open();
    }

    public void ShowBuyInkPopup()
    {
        BuyInkController.Open();
    }
		
    public void ShowBuyChipsPopup()
    {   
        BuyChipsController.Open();
    }
}
