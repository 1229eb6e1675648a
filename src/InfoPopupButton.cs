/*
 * Makes an object open the info popup when clicked, showing the localized message and pointing at
 * this object's position.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoPopupButton : MonoBehaviour
{
    public string message;

    Button button;

    void Start()
    {
        button = GetComponent<Button>();
        // A Button is added when the object has none.
        if (button == null)
        {
            button = gameObject.AddComponent<Button>();
        }
        button.onClick.AddListener(ButtonPressed);
    }

    void Update()
    {
    }

    public void ButtonPressed()
    {
        InfoPopupController.Open(LocalizationManager.Localize(message), transform.position);
    }
}
