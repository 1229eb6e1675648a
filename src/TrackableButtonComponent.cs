/*
 * Logs a GUI interaction event with the configured screen and element names each time the attached
 * button is clicked.
 */
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TrackableButtonComponent : MonoBehaviour
{
    [SerializeField] private string m_screenName;
    [SerializeField] private string m_elementName;
    

    /// <summary>
    /// The listener is added in Start, so clicks before Start are not tracked.
    /// </summary>
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(TrackOnClick);
    }

    private void TrackOnClick()
    {
        // Don't track empty element names
        if(!m_elementName.IsNullOrEmpty())
            DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, m_screenName, m_elementName, string.Empty);
    }
}
