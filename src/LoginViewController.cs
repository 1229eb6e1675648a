/*
 * Switches the login screen between four panels held as CanvasGroups, with one of them current at
 * a time. When the hosting ViewController is about to show, the main panel is reset as the only
 * visible one. On back, the view routes by whichever panel is active. Each switch starts a
 * slide-out coroutine on the current panel and a slide-in coroutine on the next in the same frame,
 * and a shared flag turns further switches and back presses into no-ops while a slide runs. Every
 * frame it also moves focus down on Tab and turns the logo background.
 */
using UnityEngine;
using System.Collections;

using DG.Tweening;

using Fenlera;
using UnityEngine.UI;


[RequireComponent(typeof(ViewController))]
public class LoginViewController : MonoBehaviour {
    /// <summary>
    /// Looked up by tag on every show rather than assigned in the inspector.
    /// </summary>
    private FacebookIntegration m_facebook;

    public CanvasGroup m_mainButtonsView;
    public CanvasGroup m_loginWithRuzzleAccountView;
    public CanvasGroup m_registerRuzzleAccountView;
    public CanvasGroup m_forgotPasswordView;
    /// <summary>
    /// The panel the last switch moved to. It is replaced between the slide-out and slide-in calls,
    /// so it already names the target while both animations run.
    /// </summary>
    CanvasGroup m_currentView;

    /// <summary>
    /// Degrees per second about Z, scaled by Time.deltaTime in Update, so at 10 the logo turns 10
    /// degrees a second whatever the frame rate.
    /// </summary>
    public float m_logoRotationSpeed = 10.0f;
    public RectTransform m_logoSpinnerBackground;

    private UnityEngine.EventSystems.EventSystem m_system;
    /// <summary>
    /// True while a slide coroutine runs. The switch methods and BackButtonPressed return early
    /// while it is set, so taps during a slide are dropped, not queued.
    /// </summary>
    private bool m_isAnimatingLoginView;

    /// <summary>
    /// Static so Open can reach the controller without an instance; it holds the ViewController
    /// from the latest Awake, so Open relies on Awake having run.
    /// </summary>
    private static ViewController s_viewController;

    public static void Open()
    {
        Singleton<NavigationManager>.Instance.SetViewControllerAsRoot(s_viewController);
    }

    private void Awake()
    {
        // Both events come from the ViewController on this same object, which RequireComponent
        // guarantees exists.
        s_viewController = GetComponent<ViewController>();
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnBackPressed += BackButtonPressed;
    }

    private void OnWillShow()
    {
        // Cached for Update's Tab handling, which reads the selected object from it.
        m_system = UnityEngine.EventSystems.EventSystem.current;
        
        m_facebook = GameObject.FindGameObjectWithTag("Facebook").GetComponent<FacebookIntegration>();
        
        // Every show starts from the main panel, whatever panel was current when the view last
        // closed.
        m_currentView = m_mainButtonsView;

        m_mainButtonsView.gameObject.SetActive(true);
        m_mainButtonsView.alpha = 1.0f;
        
        m_loginWithRuzzleAccountView.gameObject.SetActive(false);
        m_registerRuzzleAccountView.gameObject.SetActive(false);
        m_forgotPasswordView.gameObject.SetActive(false);
    }

    void Update()
    {
        // Tab walks UI navigation downward from the selected object, and does nothing unless
        // something is selected and carries a Selectable.
        if(Input.GetKeyDown(KeyCode.Tab) && m_system != null && m_system.currentSelectedGameObject != null)
        {
            var current = m_system.currentSelectedGameObject.GetComponent<Selectable>();
            var selectable = current != null ? current.FindSelectableOnDown() : null;
            
            if (selectable != null)
            {
                // Fix to get around a bug that typing tab in the editor will not start the input.
                var inputField = selectable.GetComponent<InputField>();
                if (inputField != null)
                {
                    inputField.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(m_system));
                }
                m_system.SetSelectedGameObject(selectable.gameObject, new UnityEngine.EventSystems.BaseEventData(m_system));
            }
        }

        // Runs every frame, independent of which panel is shown or whether a slide is in progress.
        m_logoSpinnerBackground.Rotate(0.0f, 0.0f, m_logoRotationSpeed * Time.deltaTime);
    }

    #region Show / Hide Views

    public void UsernameLogin()
    {
        if (m_isAnimatingLoginView)
            return;

        // The outgoing panel slides left while the incoming one enters from the right;
        // m_currentView is swapped between the two calls so each coroutine gets its own panel.
        StartCoroutine("AnimateOutViewLeft", m_currentView);
        m_currentView = m_loginWithRuzzleAccountView;
        // Cleared on every entry so the panel never shows the previous attempt's input.
        m_currentView.gameObject.GetComponent<UsernameLoginView>().ClearInputFields();
        StartCoroutine("AnimateInViewRight", m_currentView);
    }

    public void RegisterUser()
    {
        if (m_isAnimatingLoginView)
            return;

        StartCoroutine("AnimateOutViewLeft", m_currentView);
        m_currentView = m_registerRuzzleAccountView;
        m_currentView.gameObject.GetComponent<RegisterUserViewController>().ClearInputFields();
        StartCoroutine("AnimateInViewRight", m_currentView);
    }

    public void ForgotPassword()
    {
        if (m_isAnimatingLoginView)
            return;

        StartCoroutine("AnimateOutViewLeft", m_currentView);
        m_currentView = m_forgotPasswordView;
        m_currentView.gameObject.GetComponent<ResetPasswordLoginView>().ClearInputFields();
        StartCoroutine("AnimateInViewRight", m_currentView);
    }

    public void BackToMain()
    {
        if (m_isAnimatingLoginView)
            return;

        // Reverse direction of the forward switches: the old panel leaves to the right and the
        // main panel enters from the left.
        StartCoroutine("AnimateOutViewRight", m_currentView);
        m_currentView = m_mainButtonsView;
        StartCoroutine("AnimateInViewLeft", m_currentView);
    }

    public void BackToLogin()
    {
        if (m_isAnimatingLoginView)
            return;

        // Same reverse slide as BackToMain, but it lands on the login panel.
        StartCoroutine("AnimateOutViewRight", m_currentView);
        m_currentView = m_loginWithRuzzleAccountView;
        StartCoroutine("AnimateInViewLeft", m_currentView);
    }
    
    /// <summary>
    /// Slides the panel in from the right while fading it in. For a 400-wide panel the offset
    /// starts at 430 and eases to 0 over 0.5 s, passing 215 at 0.25 s, while alpha eases 0 to 1.
    /// The last frame can overshoot 0.5 s, so the position is snapped back to where the panel
    /// started.
    /// </summary>
    IEnumerator AnimateInViewRight(CanvasGroup group)
    {
        m_isAnimatingLoginView = true;
        float animationLength = 0.5f;
        RectTransform rectTransform = (RectTransform)group.transform;
        Vector3 originalPosition = rectTransform.localPosition;

        group.gameObject.SetActive(true);
        group.alpha = 0.0f;
        AnimationCurve animationCurvle = AnimationCurve.EaseInOut(0.0f, rectTransform.rect.width + 30.0f, animationLength, 0.0f);
        AnimationCurve alphaCurvle = AnimationCurve.EaseInOut(0.0f, 0.0f, animationLength, 1.0f);
        
        float time = 0;
        while (time < animationLength)
        {
            time += Time.deltaTime;
            float pos = animationCurvle.Evaluate(time);
            rectTransform.localPosition = new Vector3(originalPosition.x + pos, originalPosition.y, originalPosition.z);
            group.alpha = alphaCurvle.Evaluate(time);
            yield return null;              
        }

        rectTransform.localPosition = originalPosition;

        m_isAnimatingLoginView = false;
    }

    /// <summary>
    /// Mirror of AnimateInViewRight: the offset is subtracted, so the panel starts width+30 to the
    /// left and eases right into place.
    /// </summary>
    IEnumerator AnimateInViewLeft(CanvasGroup group)
    {
        m_isAnimatingLoginView = true;
        float animationLength = 0.5f;
        RectTransform rectTransform = (RectTransform)group.transform;
        Vector3 originalPosition = rectTransform.localPosition;

        group.gameObject.SetActive(true);
        group.alpha = 0.0f;
        AnimationCurve animationCurvle = AnimationCurve.EaseInOut(0.0f, rectTransform.rect.width + 30.0f, animationLength, 0.0f);
        AnimationCurve alphaCurvle = AnimationCurve.EaseInOut(0.0f, 0.0f, animationLength, 1.0f);
        
        float time = 0;
        while (time < animationLength)
        {
            time += Time.deltaTime;
            float pos = animationCurvle.Evaluate(time);
            rectTransform.localPosition = new Vector3(originalPosition.x - pos, originalPosition.y, originalPosition.z);
            group.alpha = alphaCurvle.Evaluate(time);
            yield return null;              
        }

        rectTransform.localPosition = originalPosition;
        m_isAnimatingLoginView = false;
    }

    /// <summary>
    /// Eases the offset from 0 to width+30 leftward while alpha goes 1 to 0. The panel is then
    /// deactivated and moved back to its resting position, so a later slide-in starts from the
    /// right place.
    /// </summary>
    IEnumerator AnimateOutViewLeft(CanvasGroup group)
    {
        m_isAnimatingLoginView = true;
        float animationLength = 0.5f;
        RectTransform rectTransform = (RectTransform)group.transform;
        Vector3 originalPosition = rectTransform.localPosition;

        group.alpha = 0.0f;
        AnimationCurve animationCurvle = AnimationCurve.EaseInOut(0.0f, 0.0f, animationLength, rectTransform.rect.width + 30.0f);
        AnimationCurve alphaCurvle = AnimationCurve.EaseInOut(0.0f, 1.0f, animationLength, 0.0f);
        
        float time = 0;
        while (time < animationLength)
        {
            time += Time.deltaTime;
            float pos = animationCurvle.Evaluate(time);
            rectTransform.localPosition = new Vector3(originalPosition.x - pos, originalPosition.y, originalPosition.z);
            group.alpha = alphaCurvle.Evaluate(time);
            yield return null;              
        }

        group.gameObject.SetActive(false);
        rectTransform.localPosition = originalPosition;
        m_isAnimatingLoginView = false;
    }

    /// <summary>
    /// Mirror of AnimateOutViewLeft: the panel leaves to the right before being deactivated and
    /// restored.
    /// </summary>
    IEnumerator AnimateOutViewRight(CanvasGroup group)
    {
        m_isAnimatingLoginView = true;
        float animationLength = 0.5f;
        RectTransform rectTransform = (RectTransform)group.transform;
        Vector3 originalPosition = rectTransform.localPosition;

        group.alpha = 0.0f;
        AnimationCurve animationCurvle = AnimationCurve.EaseInOut(0.0f, 0.0f, animationLength, rectTransform.rect.width + 30.0f);
        AnimationCurve alphaCurvle = AnimationCurve.EaseInOut(0.0f, 1.0f, animationLength, 0.0f);
        
        float time = 0;
        while (time < animationLength)
        {
            time += Time.deltaTime;
            float pos = animationCurvle.Evaluate(time);
            rectTransform.localPosition = new Vector3(originalPosition.x + pos, originalPosition.y, originalPosition.z);
            group.alpha = alphaCurvle.Evaluate(time);
            yield return null;              
        }

        group.gameObject.SetActive(false);
        rectTransform.localPosition = originalPosition;
        m_isAnimatingLoginView = false;
    }

    public void GotoMainMenu()
    {
        MainViewController.Open();
    }

    #endregion

    /// <summary>
    /// Checked in order, and the first active panel decides. The main panel asks before quitting,
    /// login and register go back to main, and forgot-password goes back to login.
    /// </summary>
    public void BackButtonPressed()
    {
        if (m_isAnimatingLoginView)
            return;

        if (m_mainButtonsView.gameObject.IsActivated())
        {
            // The confirm callback is QuitApplicationDelegate; cancel has no handler here, so the
            // popup just closes.
            MessageChoiceAlertData data = new MessageChoiceAlertData();
            data.OnConfirm = QuitApplicationDelegate;
            data.titleText = LocalizationManager.Localize("QUIT_APPLICATION_TITLE");
            data.bodyText = LocalizationManager.Localize("QUIT_APPLICATION_DESCRIPTION");
            data.confirmButtonText = LocalizationManager.Localize("QUIT_APPLICATION_EXIT_BUTTON");
            data.cancelButtonText = LocalizationManager.Localize("Cancel");
            s_viewController.GetComponent<RuzzleViewController>().ShowPopup(data);
        }
        else if(m_loginWithRuzzleAccountView.gameObject.IsActivated())
        {
            BackToMain();
        }
        else if(m_registerRuzzleAccountView.gameObject.IsActivated())
        {
            BackToMain();
        }
        else if(m_forgotPasswordView.gameObject.IsActivated())
        {
            BackToLogin();
        }
    }

    /// <summary>
    /// Application.Quit is ignored when running in the Unity editor.
    /// </summary>
    public void QuitApplicationDelegate()
    {
        Application.Quit();
    }
}
