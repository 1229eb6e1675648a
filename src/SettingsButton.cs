/*
 * Keeps one integer PlayerPrefs entry under settingKey in step with a Button or a Toggle on the
 * same object. A button either flips between setValue and unsetValue or steps through
 * valueRotateList. A toggle writes setValue or unsetValue as it changes. The optional label always
 * shows the stored number.
 */
using DG.Tweening;
using PathologicalGames;
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour
{
    public String settingKey = String.Empty;
    public int setValue = 1;
    public int unsetValue = 0;

    Button button;
    Toggle toggle;

    public int[] valueRotateList;
    public Text valueText;

    void Awake()
    {
        button = GetComponent<Button>();
        if (button)
        {
            button.onClick.AddListener(OnButtonClicked);
        }

        toggle = GetComponent<Toggle>();
        if (toggle)
        {
            toggle.onValueChanged.AddListener(OnToggleChanged);
        }

        UpdateText();
    }

    public void Start()
    {
        if (toggle)
        {
            // A missing key counts as set. The toggle is switched to match here, and switching
            // it fires OnToggleChanged, which writes setValue or unsetValue back.
            if (PlayerPrefs.GetInt(settingKey, setValue) == setValue)
            {
                toggle.isOn = true;
            }
            else
            {
                toggle.isOn = false;
            }
        }
    }

    public void OnButtonClicked()
    {
        if (valueRotateList != null && valueRotateList.Length > 0)
        {
            for (int i = 0; i < valueRotateList.Length; i++)
            {
                int test = valueRotateList[i];
                // A missing key reads as the first list entry. Example: list {1, 2, 4} with 2
                // stored writes 4, and 4 wraps around to 1.
                if (PlayerPrefs.GetInt(settingKey, valueRotateList[0]) == test)
                {
                    PlayerPrefs.SetInt(settingKey, valueRotateList[(i + 1) % valueRotateList.Length]);
                    UpdateText();
                    return;
                }
            }

            // Reached when the stored value is in no list slot, which restarts the cycle at the
            // first entry.
            PlayerPrefs.SetInt(settingKey, valueRotateList[0]);
            UpdateText();
        }
        else
        {
            if (PlayerPrefs.GetInt(settingKey, setValue) == setValue)
            {
                PlayerPrefs.SetInt(settingKey, unsetValue);
            }
            else
            {
                PlayerPrefs.SetInt(settingKey, setValue);
            }
            UpdateText();
        }
    }

    void UpdateText()
    {
        if(valueText != null)
        {
            // Reads without a default, so a key never written shows 0.
            valueText.text = PlayerPrefs.GetInt(settingKey).ToString();
        }
    }

    public void OnToggleChanged(bool isOn)
    {
        if(isOn)
        {
            PlayerPrefs.SetInt(settingKey, setValue);
        }else
        {
            PlayerPrefs.SetInt(settingKey, unsetValue);
        }
        UpdateText();
    }
}
