/*
 * Shows a details screen for the unlocked levels of one achievement kind and lets the player share
 * the one on screen. Open hands the list and a close callback to the single controller captured in
 * Awake, then pushes its view onto the navigation stack. When the view is about to show, the fixed
 * first page is filled from achievements[0]. If there are more entries, extra pages are built from
 * the prefab and wired to the page indicators through the snapper. Hiding destroys those pages and
 * indicators and calls the close callback. The share methods read the current page from the
 * indicators.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Fenlera;
using Spitfire;
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(ViewController))]
public class AchievementDetailsController : MonoBehaviour
{
    public delegate void OnCloseClicked(); 
    public List<Achievement> achievements;

    public GameObject pagePrefab;
    public Text mainDescription;
    public Image icon;
    public Text title;
    public Text description;

    public Transform scrollContent;
    public ScrollRect scrollRect;
    public PageIndicatorController pageIndicators;
    public ScrollViewSnapper snapper;

    AchievementInfo achivementInfo;

    List<GameObject> pages = new List<GameObject>();

    public OnCloseClicked onCloseClicked;

     static RuzzleViewController s_viewController;

    static Action<bool> ace;

    /// <summary>
    /// Depends on Awake having set s_viewController, since calling it earlier dereferences null.
    /// While the popup is open a second Open does nothing: the dashboard's show and the closed
    /// popup's callback both open the next one.
    /// </summary>
    public static void Open(List<Achievement> achievements, OnCloseClicked onCloseClicked = null)
    {
        if (Singleton<NavigationManager>.Instance.HasViewControllerInStack(s_viewController)) return;
        s_viewController.GetComponent<AchievementDetailsController>().achievements = achievements;
        s_viewController.GetComponent<AchievementDetailsController>().onCloseClicked = onCloseClicked;
        Singleton<NavigationManager>.Instance.Push(s_viewController);
    }

    // Use this for initialization
    void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
    }

    void OnWillShow()
    {
        // Every entry is treated as the kind of achievements[0], so an empty list throws here.
        achivementInfo = AchievementMethods.GetAchievementInfoForAchievement(achievements[0].achievement);

        if (achievements.Count <= 1)
        {
            scrollRect.horizontal = false;
            snapper.enabled = false;
            mainDescription.text = LocalizationManager.Localize("ACHIEVEMENT_DONE_DETAILS_SINGLE");
            title.text = LocalizationManager.Localize(achivementInfo.title).ToUpper();
        }
        else
        {
            scrollRect.horizontal = true;
            snapper.enabled = true;
            CreateScrollPages();
            // The snapper reports the page it settles on, and SnapFinished passes that index to
            // the indicators.
            snapper.onMoveToSnapFinished -= SnapFinished;
            snapper.onMoveToSnapFinished += SnapFinished;
            title.text = LocalizationManager.Localize(achivementInfo.title).ToUpper() + " " + ToRoman(achievements[0].level);
        }

        icon.sprite = achivementInfo.iconBig;
        description.text = GetDescriptionText(0);
    }

    void OnHide()
    {
        DestroyPages();
        if (onCloseClicked != null)
        {
            onCloseClicked();
        }
    }

    /// <summary>
    /// Page 0 is the fixed content filled in OnWillShow, so the loop starts at 1 and page i shows
    /// achievements[i]. The indicators start on the first page.
    /// </summary>
    void CreateScrollPages()
    {
        int numberOfDoneAchievements = AchievementMethods.AmountOfUnlockedAchievements(achievements);

        pageIndicators.Init(numberOfDoneAchievements);
        pageIndicators.SetActivePage(0);

        mainDescription.text = string.Format(LocalizationManager.Localize("ACHIEVEMENT_DONE_DETAILS_MULTIPLE_FORMAT"), numberOfDoneAchievements);

        for (int i = 1; i < numberOfDoneAchievements; i++)
        {
            GameObject newPage = (GameObject)Instantiate(pagePrefab, Vector3.zero, Quaternion.identity);
            RectTransform rectTransform = newPage.transform as RectTransform;
            rectTransform.SetParent(scrollContent, false);
            newPage.name = "Page_" + i;
            pages.Add(newPage);
            // Each page takes this controller's rect width, so one snap moves exactly one page.
            newPage.GetComponent<LayoutElement>().preferredWidth = (transform as RectTransform).rect.width;
            // Depends on the prefab's layout: the icon Image is the first grandchild, the title
            // Text is child 1 and the description Text is child 2. Reordering the prefab breaks
            // these lookups.
            newPage.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = achivementInfo.iconBig;
            newPage.transform.GetChild(1).GetComponent<Text>().text = LocalizationManager.Localize(achivementInfo.title).ToUpper() + " " + ToRoman(achievements[i].level);
            newPage.transform.GetChild(2).GetComponent<Text>().text = GetDescriptionText(i);
        }
    }

    void DestroyPages()
    {
        foreach (GameObject page in pages)
        {
            Destroy(page);
        }

        // All indicator children are removed so that Init on the next show starts from an empty
        // row.
        foreach (Transform indicator in pageIndicators.transform)
        {
            Destroy(indicator.gameObject);
        }

        pages.Clear();
    }

    public void CloseAchievementsDetails()
    {
        Singleton<NavigationManager>.Instance.Pop();
    }

    /// <summary>
    /// Accepts 0 to 5, where 0 gives an empty string. Larger parts are peeled off recursively, for
    /// example 3 gives "I"+"I"+"I" = "III" and 4 gives "IV" directly. Values outside 0 to 5 throw.
    /// </summary>
    public static string ToRoman(int number)
    {
        if ((number < 0) || (number > 5))
        {
            throw new ArgumentOutOfRangeException("insert value between 1 and 5");
        }
        if (number < 1) return string.Empty;
        if (number >= 5) return "V" + ToRoman(number - 5);
        if (number >= 4) return "IV" + ToRoman(number - 4);
        if (number >= 1) return "I" + ToRoman(number - 1);
        throw new ArgumentOutOfRangeException("something bad happened");
    }

    public void SnapFinished(int activePage)
    {
        pageIndicators.SetActivePage(activePage);
    }

    /// <summary>
    /// The argument is used as an index into achievements, and the target value comes from that
    /// entry's level. The format is chosen by the kind of the first entry.
    /// </summary>
    string GetDescriptionText(int achievementLevel)
    {
        var achievementObj = achievements[achievementLevel];
        var level = achievementObj.level;
        switch (achievements[0].achievement) {
            case GameAchievement.SPEEDSTER:
                // Level 2 gives 15 + 30 = 45, which is passed to both placeholders of the format.
                var kph = 15 + level*15;
                return string.Format(LocalizationManager.Localize(achivementInfo.description), kph, kph);
            case GameAchievement.NOLIMIT:
                Debug.Log("MOUNT + "+ level*20);
                // Level 3 gives 60, ONFIRE uses 5 per level and DABOMB uses 1000 per level.
                return string.Format(LocalizationManager.Localize(achivementInfo.description), level*20);
            case GameAchievement.ONFIRE:
                return string.Format(LocalizationManager.Localize(achivementInfo.description), level*5);
            case GameAchievement.DABOMB:
                return string.Format(LocalizationManager.Localize(achivementInfo.description), level*1000);
            default:
                Debug.Log("Default");
                // Any other kind shows the entry's steps instead of a level-based value.
                return string.Format(LocalizationManager.Localize(achivementInfo.description), achievementObj.steps);
        }
    }

    public void ShareOnFacebook()
    {
        string title;
        // With one entry, index 0 is shared. Otherwise the active indicator page picks both the
        // achievement that is shared and the numeral in the title.
        int activeIndex = 0;
        if (achievements.Count <= 1)
        {
            title = LocalizationManager.Localize(achivementInfo.title).ToUpper();
        }
        else
        {
            title = LocalizationManager.Localize(achivementInfo.title).ToUpper() + " " + ToRoman(achievements[pageIndicators.GetActivePage()].level);
            activeIndex = pageIndicators.GetActivePage();
        }
        FacebookSharing.ShareAchievementUnlocked(achievements[activeIndex], GetDescriptionText(activeIndex), title);
    }

    public void ShareOnTwitter()
    {
        string title;
        if (achievements.Count <= 1)
        {
            title = LocalizationManager.Localize(achivementInfo.title).ToUpper();
        }
        else
        {
            title = LocalizationManager.Localize(achivementInfo.title).ToUpper() + " " + ToRoman(achievements[pageIndicators.GetActivePage()].level);
        }
        // Only the title goes into the localized tweet template, and the share result is ignored.
        string twitterString = string.Format(LocalizationManager.Localize("ACHIEVEMENT_SHARE_TWITTER"), title);
        Singleton<SocialManager>.Instance.TwitterShare(twitterString, (bool success) =>
        {
        }, null, null);
    }
}
