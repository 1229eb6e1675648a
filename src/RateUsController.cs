/*
 * Runs a rate-us popup through its panels. The star row leads either to a feedback form for low
 * ratings or to a store-review prompt for high ratings, and both paths end on a thank-you panel.
 * Each time the view is about to show, the stars, the stored rating, the feedback text and the
 * panel visibility are reset. Star clicks store the rating and recolour the stars. The submit
 * handlers log analytics events through DavinciEvents, and the review path also opens the app
 * store page. Close, later and done all pop the view.
 */
using Fenlera;
using Spitfire;
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ViewController))]
public class RateUsController : MonoBehaviour
{
    [SerializeField] private GameObject m_rateUs;
    [SerializeField] private GameObject m_maybeLater;
    [SerializeField] private GameObject m_giveFeedback;
    [SerializeField] private GameObject m_feedback;
    [SerializeField] private GameObject m_review;
    [SerializeField] private GameObject m_thankYou;
    [SerializeField] private GameObject m_starsRoot;
    [SerializeField] private GameObject m_starsActiveRoot;
    [SerializeField] private GameObject[] m_stars;
    [SerializeField] private InputField m_feedbackInput;

    /// <summary>
    /// Stays 0 until a star is clicked; this value is sent with both the review event and the
    /// feedback event.
    /// </summary>
    private int m_rating = 0;

    /// <summary>
    /// Components are divided by 255 to convert 0–255 channel values to Unity's 0–1 range; for
    /// example 92/255 is about 0.36.
    /// </summary>
    private static readonly Color s_defaultColor = new Color(0, 66.0f / 255, 92.0f / 255);
    private static readonly Color s_lowRatingColor = new Color(245.0f / 255, 166.0f / 255, 35.0f / 255);
    private static readonly Color s_highRatingColor = new Color(246.0f / 255, 216.0f / 255, 57.0f / 255);

    private static RuzzleViewController s_viewController = null;

    public static void Open()
    {
        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        s_viewController.OnWillShow += OnWillShow;
    }

    private void OnWillShow()
    {
        ResetAll();
    }

    private void ResetAll()
    {
        // Each star and its first child are hidden; OnStarsClicked later turns on the child only
        // for filled stars.
        foreach (GameObject star in m_stars)
        {
            star.SetActive(false);
            star.transform.GetChild(0).gameObject.SetActive(false);
        }

        m_rating = 0;

        m_feedbackInput.text = string.Empty;

        m_starsRoot.SetActive(true);
        m_starsActiveRoot.SetActive(true);
        m_rateUs.SetActive(true);
        m_maybeLater.SetActive(true);
        m_giveFeedback.SetActive(false);
        m_feedback.SetActive(false);
        m_review.SetActive(false);
        m_thankYou.SetActive(false);
    }

    private void ClosePopup()
    {
        NavigationManager.Instance.Pop();
    }

    /// <summary>
    /// starIndex works as the number of filled stars. For example, 4 fills stars 0–3 in the high
    /// colour and takes the review path; 2 fills stars 0–1 in the low colour and shows the rate-us
    /// and give-feedback panels.
    /// </summary>
    public void OnStarsClicked(int starIndex)
    {
        m_rating = starIndex;
        Color ratingColor = starIndex >= 3 ? s_highRatingColor : s_lowRatingColor;
        for (int i = 0; i < m_stars.Length; ++i)
        {
            if (i < starIndex)
            {
                m_stars[i].transform.GetChild(0).gameObject.SetActive(true);
                m_stars[i].GetComponent<Image>().color = ratingColor;
                m_stars[i].CustomActivate(true);
            }
            else
            {
                m_stars[i].transform.GetChild(0).gameObject.SetActive(false);
                m_stars[i].GetComponent<Image>().color = s_defaultColor;
                m_stars[i].SetActive(true);
            }
        }

        // The threshold of 3 matches the colour choice above, so low-coloured ratings always lead
        // to feedback and high-coloured ones lead to the review prompt.
        if (starIndex < 3)
        {
            m_maybeLater.CustomActivate(false);
            m_review.CustomActivate(false);
            m_rateUs.CustomActivate(true);
            m_giveFeedback.CustomActivate(true);
        }
        else
        {
            m_rateUs.CustomActivate(false);
            m_maybeLater.CustomActivate(false);
            m_giveFeedback.CustomActivate(false);
            m_review.CustomActivate(true);
        }
    }

    public void OnLaterClicked()
    {
        DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "RateUsPopup", "RateUsLater", string.Empty);
        ClosePopup();
    }

    public void OnSubmitReviewClicked()
    {
        // The rating is logged as a string before the store page opens; the popup then switches
        // from the stars to the thank-you panel.
        DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "RateUsPopup", "Rating", m_rating.ToString());

        IncentivisedRateUsPopupController.OpenAppStorePage();

        m_review.CustomActivate(false);
        m_starsRoot.CustomActivate(false);
        m_starsActiveRoot.CustomActivate(false);
        m_thankYou.CustomActivate(true);
    }

    /// <summary>
    /// Hides the stars and rating prompts and shows the feedback form; submitting that form leads
    /// to the thank-you panel.
    /// </summary>
    public void OnGiveFeedbackClicked()
    {
        m_starsRoot.CustomActivate(false);
        m_starsActiveRoot.CustomActivate(false);
        m_rateUs.CustomActivate(false);
        m_giveFeedback.CustomActivate(false);
        m_feedback.CustomActivate(true);
    }

    public void OnSubmitClicked()
    {
        // Empty feedback is not logged, but the thank-you panel is shown either way.
        if (!string.IsNullOrEmpty(m_feedbackInput.text))
        {
            LogFeedbackEvent(m_feedbackInput.text);
        }
        m_feedback.CustomActivate(false);
        m_thankYou.CustomActivate(true);
    }

    public void OnCloseClicked()
    {
        DavinciEvents.LogEvent(Spitfire.Event.GuiInteraction, "RateUsPopup", "RateUsClosed", string.Empty);
        ClosePopup();
    }

    public void OnDoneClicked()
    {
        ClosePopup();
    }
    
    /// <summary>
    /// Builds a mailto URL whose body holds the feedback followed by the user id, version, device
    /// and username, each on its own line.
    /// </summary>
    private void SendFeedbackEmail(string feedback)
    {
        string email = "support@wordgame.example";
        string subject = "Ruzzle Feedback";
        string body = feedback + Environment.NewLine + Environment.NewLine +
                "UserId: " + UserMethods.Player.userId + Environment.NewLine +
                "Version: " + TrackedBundleVersion.Current.version + Environment.NewLine +
                "Device: " + SystemInfo.deviceModel + " " + SystemInfo.operatingSystem + Environment.NewLine +
                "Username: " + UserMethods.Player.usernameStripped;
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private void LogFeedbackEvent(string feedback)
    {
        // The chained Add calls build one payload holding the username, rating and feedback, which
        // is logged under a single event name.
        DavinciConnector.TrackVars trackVars =
            DavinciConnector.TrackVars.Create().
            Add("username", UserMethods.Player.usernameStripped).
            Add("rating", m_rating.ToString()).
            Add("feedback", feedback);
        DavinciEvents.LogEvent2("RuzzleFeedback", trackVars);
    }
}
