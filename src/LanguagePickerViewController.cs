/*
 * Lets the player pick the game language from a list built from the Language enum. Each show
 * clears and rebuilds one cell per language, turns on the current language's toggle and scrolls to
 * it; hiding destroys the cells. Tapping a cell saves the language, sets it on Board, refreshes
 * the language button and pops the view. The isShown flag lets taps take effect only between show
 * and hide.
 */
using UnityEngine;
using Fenlera;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

[RequireComponent(typeof(ViewController))]
public class LanguagePickerViewController : MonoBehaviour {

    public Text selectLanguage;

    bool isShown = false;
    public GameObject languagePrefab;
    public GameObject scrollViewContent;
    public GameObject scrollView;

    [SerializeField]
    private LanguageButtonController m_languageButtonController;

    List<GameObject> cells = new List<GameObject>();
    List<Toggle> languageToggles = new List<Toggle>();

    static RuzzleViewController s_viewController;

    public static void Open() {
        NavigationManager.Instance.Push(s_viewController);
    }

// Use this for initialization
    void Awake () {
        s_viewController = GetComponent<RuzzleViewController>();

        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
    }

    void OnWillShow()
    {
        // SetStartToggle uses the language value as a position in this list, so the list must be
        // rebuilt from empty on each show. That lookup works only while the enum values run 0, 1,
        // 2 in order.
        languageToggles.Clear();
        PopulateCells();
        selectLanguage.text = LocalizationManager.Localize("Select language");

        int currentLanguage = FilePersistantManager.GetCurrentLanguage();

        SetStartToggle(currentLanguage);

        isShown = true;

        CenterScrollViewOnLanguage(currentLanguage);
    }

    void OnHide()
    {
        isShown = false;
        DestroyCells();
    }

    void PopulateCells()
    {
        foreach (BoardConstants.Language language in Enum.GetValues(typeof(BoardConstants.Language)))
        {
            CreateLanguageCell((int)language);
        }
    }

    void DestroyCells()
    {
        foreach (GameObject cell in cells)
        {
            Destroy(cell);
        }

        cells.Clear();
    }

    void CreateLanguageCell(int language)
    {
        GameObject cell = (GameObject)Instantiate(languagePrefab, Vector3.zero, Quaternion.identity);
        // The prefab must have its Toggle as child 0 and its label Text as child 1.
        Text text = cell.transform.GetChild(1).GetComponent<Text>();
        text.text = BoardConstants.GetLanguageStringForIndex(language);
        Button button = cell.GetComponent<Button>();
        var toggle = cell.transform.GetChild(0).GetComponent<Toggle>();

        // The language value is captured per cell, so each button reports its own language.
        button.onClick.AddListener(() =>
        {
            ToggleLanguage(language, toggle);
        });

        // All toggles share the content's ToggleGroup, so turning one on turns the previous one
        // off.
        toggle.group = scrollViewContent.GetComponent<ToggleGroup>();
        languageToggles.Add(toggle);

        cell.transform.SetParent(scrollViewContent.transform, false);

        cells.Add(cell);
    }

    public void ToggleLanguage(int languageIndex, Toggle toggle)
    {

        if (isShown)
        {
            toggle.isOn = true;
            
            SetLanguage(languageIndex);
            CloseView();
        }
    }

    public void SetLanguage(int languageIndex)
    {
        FilePersistantManager.SetLanguage(languageIndex);
        Board.language = (BoardConstants.Language)languageIndex;
    }

    public void SetStartToggle(int languageIndex)
    {
        // The stored language value is used directly as a list position and must be lower than the
        // toggle count.
        languageToggles[languageIndex].isOn = true;
    }

    public void CloseView()
    {
        m_languageButtonController.UpdateLanguage();
        NavigationManager.Instance.Pop();
    }

    public void CenterScrollViewOnLanguage(int language)
    {
        ScrollRect scrollRect = scrollView.GetComponent<ScrollRect>();
        // Maps the language's position to a vertical scroll value where 1 is the top. With 10
        // languages, language 3 gives 1 - 0.3 = 0.7, and language 0 gives 1.
        float otherPosition = ((float)language) / ((float)languageToggles.Count);

        otherPosition = Mathf.Clamp01(1 - otherPosition);

        scrollRect.verticalNormalizedPosition = otherPosition;
    }

}
