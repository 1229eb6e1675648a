using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Copy this script to your project, this script knows how to animate the graphic elements of the cell. It has a few properties that
/// need to be set by you so you should read this code carefully.
/// </summary>
public class PullToRefreshCell : MonoBehaviour
{
    /// <summary>
    /// This is the scroll rect used to get the current amount the user is pulling down.
    /// </summary>
    public ScrollRect scrollRect;

    /// <summary>
    /// This is the sprite used when the cell isn't refreshing.
    /// </summary>
    public Sprite defaultSprite;

    /// <summary>
    /// This is the sprite used when the cell is refreshing.
    /// </summary>
    public Sprite refreshingSprite;

    /// <summary>
    /// This is the Image that changes sprite to default sprite or refresh sprite depending on which state the scroll view
    /// is currently able to perform.
    /// </summary>
    public Image refreshArrow;

    /// <summary>
    /// This is the text that sais "Pull". It changes to "Release!" when you pass some amount of pull and when changes to "Loading"
    /// when you release it and it is actually refreshing the data.
    /// </summary>
    public Text refreshText;

    #region PRIVATE

    /// <summary>
    /// Use this to animate the shadow, if there's one on the icon like it is here this reference also gets set.
    /// </summary>
    private Shadow arrowShadow;

    /// <summary>
    /// Private that is meant to get reachable from PullToRefreshController.
    /// </summary>
    public bool refreshing = false;

    /// <summary>
    /// This is true when the cell is playing the spinning animation or expanding.
    /// </summary>
    public bool refreshingAnimation = false;

    /// <summary>
    /// Use this to know when you will refresh and when you won't.
    /// </summary>
    private bool willRefresh = false;

    /// <summary>
    /// This is the reference to the layout element used to change the preferred height to pull down the content again to make space
    /// for the cell.
    /// </summary>
    private LayoutElement layoutElement;

    /// <summary>
    /// Keeps the original height of the cell.
    /// </summary>
    private float originalHeight;

    /// <summary>
    /// Keeps the height in which the icon of the cell starts refreshing.
    /// </summary>
    private float refreshHeight;

    /// <summary>
    /// When true, the next Update sets the preferred height of the layout element directly or performs a DOPreferredSize,
    /// depending on the refresh state.
    /// </summary>
    private bool setPreferredHeight;

    /// <summary>
    /// Keeps the previous value of preferred height.
    /// </summary>
    private float prevPreferredHeight;

    #endregion

    #region SERIALIZED

    /// <summary>
    /// Allows you to change the speed of the icon when it is refreshing.
    /// </summary>
    public float rotationSpeed = 2.0f;

    /// <summary>
    /// Time of the animation that allows the cell to become bigger or smaller.
    /// </summary>
    public float animationDuration = 0.6f;

    #endregion

    /// <summary>
    /// refreshArrow must be assigned before Awake runs, and the arrow needs a Shadow component
    /// because Update writes its effectDistance every frame.
    /// </summary>
    void Awake()
    {
        // Get the shadow component.
        arrowShadow = refreshArrow.GetComponent<Shadow>();
    }

    /// <summary>
    /// This object needs a LayoutElement. Its preferred height at Start is treated as the resting
    /// height that later animations return to.
    /// </summary>
    void Start()
    {
        // Get the layout element.
        layoutElement = GetComponent<LayoutElement>();

        // Keep the original height and the obtain the refresh height (75% the original height).
        prevPreferredHeight = originalHeight = layoutElement.preferredHeight;
        // The refresh threshold is three quarters of the cell's height. For example, a cell 100
        // tall arms the refresh once the content is pulled down past 75.
        refreshHeight = originalHeight * 0.75f;

        // Get the scroll rect.
        scrollRect = GetComponentInParent<ScrollRect>();
    }

    void OnEnable()
    {
        // If there's no layout element yet, cancel this method.
        if(layoutElement == null)
            return;
    }

    void Update()
    {
        // ********************* The if bellow is just executed one frame. *********************
        if(setPreferredHeight)
        {
            if(refreshing)
            {
                // While refreshing, the cell is made twice its original height and the icon starts spinning.
                layoutElement.preferredHeight = originalHeight * 2.0f;
                refreshArrow.sprite = refreshingSprite;
                // Resizes the arrow to the new sprite's native size, so two sprites with different
                // dimensions are not stretched to fit each other.
                refreshArrow.rectTransform.sizeDelta = refreshArrow.sprite.rect.size;
                refreshingAnimation = true;
            }
            else
            {
                // If the cell was animating, it shrinks back to its original height, otherwise the height is set at once.
                if(refreshingAnimation)
                    layoutElement.DOPreferredSize(new Vector2(layoutElement.preferredWidth, originalHeight), animationDuration);
                else
                    layoutElement.preferredHeight = originalHeight;

                // The condition in which the cell is not refreshing it.
                refreshArrow.sprite = defaultSprite;
                refreshArrow.rectTransform.sizeDelta = refreshArrow.sprite.rect.size;
                refreshingAnimation = false;
            }

            setPreferredHeight = false;
        }
        // *************************************************************************************

        if(refreshingAnimation)
        {
            // The negative z turns the arrow clockwise. At rotationSpeed 2 it turns 720 degrees
            // per second, so the speed does not depend on frame rate.
            refreshArrow.rectTransform.Rotate(new Vector3(0.0f, 0.0f, -Time.deltaTime * 360.0f * rotationSpeed));
        }
        else
        {
            // The content's offsetMax.y goes negative as the user pulls down, so its negation is
            // the pull distance. willRefresh makes the flip tween start only once each time the
            // threshold is crossed.
            if(-scrollRect.content.offsetMax.y > refreshHeight && !willRefresh)
            {
                refreshArrow.rectTransform.DORotate(new Vector3(0.0f, 0.0f, 180.0f), 0.30f);
                willRefresh = true;
                refreshText.text = LocalizationManager.Localize("PULL_TO_REFRESH_LABEL_RELEASE");
            }

            // Uses <= so that a pull exactly at the threshold counts as not armed. This matches
            // the strict > in ShouldRefreshOnEndDrag.
            if(-scrollRect.content.offsetMax.y <= refreshHeight && willRefresh)
            {
                refreshArrow.rectTransform.DORotate(new Vector3(0.0f, 0.0f, 0.0f), 0.30f);
                willRefresh = false;
                refreshText.text = LocalizationManager.Localize("PULL_TO_REFRESH_LABEL_PULL");
            }
        }

        // Keeps the shadow on the same side of the arrow as it turns. At 0 degrees the offset is
        // (0, -3); at 180 degrees it is (0, 3).
        float zRotation = refreshArrow.rectTransform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        arrowShadow.effectDistance = new Vector2(-Mathf.Sin(zRotation) * 3.0f, -Mathf.Cos(zRotation) * 3.0f);

        // ********************* The if bellow is just executed one frame. ********************
        if(refreshing && !refreshingAnimation)
        {
            // Grows the cell to its resting height plus the threshold, for example 100 + 75 = 175,
            // to hold the loading state in view. Setting refreshingAnimation to true makes this
            // block run once per refresh.
            layoutElement.DOPreferredSize(new Vector2(layoutElement.preferredWidth, originalHeight + refreshHeight), animationDuration);
            refreshArrow.sprite = refreshingSprite;
            refreshArrow.rectTransform.sizeDelta = refreshArrow.sprite.rect.size;
            refreshingAnimation = true;
            refreshText.text = LocalizationManager.Localize("PULL_TO_REFRESH_LABEL_LOADING");
        }

        // Runs once after the controller clears refreshing, and animates the cell back to its
        // resting height.
        if(!refreshing && refreshingAnimation)
        {
            layoutElement.DOPreferredSize(new Vector2(layoutElement.preferredWidth, originalHeight), animationDuration);
            refreshArrow.sprite = defaultSprite;
            refreshArrow.rectTransform.sizeDelta = refreshArrow.sprite.rect.size;
            refreshingAnimation = false;
        }

        if(prevPreferredHeight != layoutElement.preferredHeight)
        {
            prevPreferredHeight = layoutElement.preferredHeight;
        }
        // *********************************************************************************************
    }


    /// <summary>
    /// This method is called from PullToRefreshController in OnEndDrag event.
    /// </summary>
    /// <returns></returns>
    public bool ShouldRefreshOnEndDrag()
    {
        // The decision is made only at release. Pulling further and then moving back under the
        // threshold before letting go does not refresh.
        if(-scrollRect.content.offsetMax.y > refreshHeight)
            return true;

        return false;
    }
}
