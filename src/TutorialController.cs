/*
 * Drives a paged tutorial view in one of two layouts: a five-page tutorial or a six-page
 * coins-and-ink intro. Open stores the mode flags on the instance registered in Awake and pushes
 * its view. OnWillShow picks the page container, resets scrolling and indicators, subscribes to
 * snap and next events, and adjusts header buttons; OnHide undoes the subscriptions and destroys
 * the indicators. Pages change by swiping, reported through SnapFinished, or by the next button,
 * which slides the content one view width. On the last page, next leaves the tutorial instead.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Fenlera;
using Quiz;

[RequireComponent(typeof(ViewController))]
public class TutorialController : MonoBehaviour
{
    [SerializeField]
    private PageIndicatorController m_indicatorController;
    [SerializeField]
    private ScrollViewSnapper m_snapper;
    [SerializeField]
    private Transform m_pageContent;
    [SerializeField]
    private GameObject m_tutorialContainer;
    [SerializeField]
    private GameObject m_tutorialCoinsInkContainer;
    [SerializeField]
    private NextButtonController m_nextButtonController;
    [SerializeField]
    private HeaderController m_headerController;
    public bool m_firstTimeShown;
    public bool m_coinsInkView;
    private int m_amountOfPages;
    private bool m_closeOnNext;

    /// <summary>
    /// Set in Awake, so Open works only after a tutorial object has woken; the last one to wake
    /// wins.
    /// </summary>
    static RuzzleViewController s_viewController;

    public static void Open(bool firstTimeShown, bool coinsInkView)
    {
        // The flags must be set before Push so that OnWillShow reads the requested mode.
        s_viewController.GetComponent<TutorialController>().m_firstTimeShown = firstTimeShown;
        s_viewController.GetComponent<TutorialController>().m_coinsInkView = coinsInkView;

        NavigationManager.Instance.Push(s_viewController);
    }

    private void Awake ()
    {
        s_viewController = GetComponent<RuzzleViewController>();
        // These two handlers are added once for the object's lifetime, unlike the snap and next
        // handlers, which are paired between show and hide.
        s_viewController.OnWillShow += OnWillShow;
        s_viewController.OnHidden += OnHide;
    }

    private void OnWillShow()
    {
        m_tutorialContainer.SetActive(!m_coinsInkView);
        m_tutorialCoinsInkContainer.SetActive(m_coinsInkView);

        if(m_coinsInkView){
            m_amountOfPages = 6;
            m_pageContent = m_tutorialCoinsInkContainer.transform;
            m_headerController.SetLocalizedTitle("NEWRUZZLEINTRO_NAVBAR_TITLE");
        }
        else{
            m_amountOfPages = 5;
            m_pageContent = m_tutorialContainer.transform;
            m_headerController.SetLocalizedTitle("Tutorial");
        }
        m_pageContent.SetAsFirstSibling();
        // The scroll rect is pointed at the chosen container; the as cast yields null if the
        // container is not a RectTransform.
        m_snapper.GetComponent<ScrollRect>().content = m_pageContent as RectTransform;
        m_snapper.ResetScroll();

        m_indicatorController.Init(m_amountOfPages);
        m_indicatorController.SetActivePage(0);

        // OnHide removes this handler and the next-button handler. Each show must be followed by a
        // hide, or the handlers would be added twice and fire twice.
        m_snapper.onMoveToSnapFinished += SnapFinished;

        m_closeOnNext = false;
        // Page 0 is active here, so the right button starts as next.
        SetRightButtonDependingOnPage(m_indicatorController.GetActivePage());
        m_nextButtonController.OnNext += NextPage;

        //Är man hade visats inte skall man få upp back knappen
        
        List<HeaderButtonOption> headerList = new List<HeaderButtonOption>();

        // The list is rebuilt from the current buttons on each show, so Back is added or removed
        // at most once and never duplicated.
        headerList.AddRange(s_viewController.HeaderButtons);
        if(m_firstTimeShown && headerList.Contains(HeaderButtonOption.Back))
        {
            headerList.Remove(HeaderButtonOption.Back);
        }
        else if (!m_firstTimeShown && !headerList.Contains(HeaderButtonOption.Back))
        {
            headerList.Add(HeaderButtonOption.Back);
        }

        s_viewController.HeaderButtons = headerList.ToArray();

        // On first showing, the Android back button cannot close the tutorial either.
        s_viewController.closeWithAndroidBackButton = !m_firstTimeShown;
    }

    private void OnHide()
    {
        m_snapper.onMoveToSnapFinished -= SnapFinished;
        m_nextButtonController.OnNext -= NextPage;

        DestroyIndicators();
    }

    public void SnapFinished(int activePage)
    {
        m_indicatorController.SetActivePage(activePage);
        // The button and title follow the snapper's own index, while the indicator follows the
        // reported page.
        SetRightButtonDependingOnPage(m_snapper.CurrentSnapIndex());
        if(!m_coinsInkView){
            SetTitleDependingOnPage(m_snapper.CurrentSnapIndex());
        }
    }

    public void DestroyIndicators ()
    {
        // Every child under the indicator's transform is destroyed, whatever created it.
        foreach (Transform child in m_indicatorController.transform)
        {
            Destroy(child.gameObject);
        }
    }

    void SetRightButtonDependingOnPage(int page)
    {
        // The last index is m_amountOfPages - 1, i.e. page 4 of the tutorial or page 5 of the
        // coins-ink intro.
        if (page == m_amountOfPages - 1)
        {
            m_nextButtonController.SetClose();
            m_closeOnNext = true;
        }
        else
        {
            m_nextButtonController.SetNext();
            m_closeOnNext = false;
        }
    }

    void SetTitleDependingOnPage(int page)
    {
        // Pages 1 and 2 share a title, and any other index falls back to Tutorial.
        switch (page)
        {
            case 0:
                m_headerController.SetLocalizedTitle("Tutorial");
                break;
            case 1:
            case 2:
                m_headerController.SetLocalizedTitle("How to play");
                break;
            case 3:
                m_headerController.SetLocalizedTitle("Match rules");
                break;
            case 4:
                m_headerController.SetLocalizedTitle("And remember...");
                break;
            default:
                m_headerController.SetLocalizedTitle("Tutorial");
                break;
        }
    }

    private void NextPage()
    {
        // On the last page, next leaves instead of sliding: to the main view on first showing,
        // otherwise back to the previous view.
        if(m_indicatorController.GetActivePage() >= m_amountOfPages -1)
        {
            if (m_firstTimeShown)
            {
                MainViewController.Open();
            }
            else
            {
                NavigationManager.Instance.Pop();
            }
            return;
        }
        else
        {
            // Slides the content left by the scaled view width over 0.3 s, relative to where it
            // is; e.g. width 720 at scale 1 moves x by -720. The indicator advances at once,
            // without waiting for the tween.
            m_pageContent.DOLocalMoveX(-((RectTransform)transform).rect.width * ((RectTransform)transform).localScale.x, .3f).SetRelative();
            m_indicatorController.SetActivePage(m_indicatorController.GetActivePage() + 1);
            if(!m_coinsInkView){
                SetTitleDependingOnPage(m_indicatorController.GetActivePage());
            }
            SetRightButtonDependingOnPage(m_indicatorController.GetActivePage());
        }
    }
}
