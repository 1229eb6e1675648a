/*
 * Shows a speech-bubble popup with a text and a pointer at a given position. Open stores the text
 * and position, then pushes the view. The view's will-show event places the pointer and lays the
 * bubble out to the left of it, to the right, or centred. Open works only after the popup object
 * has awakened, because Awake is what registers the view controller in a static field.
 */
using UnityEngine;
using UnityEngine.UI;
using Fenlera;

[RequireComponent(typeof(ViewController))]
public class InfoPopupController : MonoBehaviour {

	public Text description;
    public RectTransform bubbleRectTransform;

    public RectTransform pointerCenter;

    CanvasScaler canvasScaler;

    Vector3 pointingPosition;

    static ViewController s_viewController;

    public static void Open(string descriptionText, Vector3 pointingPosition) {
        // SetUpView must run before the push, because OnWillShow reads the stored pointing
        // position.
        s_viewController.GetComponent<InfoPopupController>().SetUpView(descriptionText, pointingPosition);
		NavigationManager.Instance.Push(s_viewController);
	}

    void Awake()
    {
        s_viewController = GetComponent<ViewController>();

        s_viewController.OnWillShow += OnWillShow;

        canvasScaler = GetComponent<CanvasScaler>();
    }

    static float paddingTop    = 40;
    static float paddingSide   = 34;

    void OnWillShow()
    {
        // The pointer goes to the given point. The bubble then picks a side by comparing that x
        // with the popup's own x, with a band of 100 units either side counted as centre. With the
        // popup at x 500, a point at 350 falls left, 650 falls right and 450 is centred.
        pointerCenter.position = pointingPosition;

        //Track which direction did we go relative to the middle of screen and assign the side that straight up
        //Assign bubble position and pivot accordingly relative to the pointing position
        if (pointingPosition.x < transform.position.x - 100f)
        {
            // A top-left pivot with an offset of (-34, -40) puts the bubble's top-left corner 34
            // left of and 40 below its parent's centre, so the bubble extends rightwards.
            bubbleRectTransform.pivot           = new Vector2(0f, 1f);
            bubbleRectTransform.anchorMin           = new Vector2(0.5f, 0.5f);
            bubbleRectTransform.anchorMax           = new Vector2(0.5f, 0.5f);
            bubbleRectTransform.anchoredPosition  = new Vector2(-paddingSide, -paddingTop);
        }
        else if (pointingPosition.x > transform.position.x + 100f)
        {
            // Mirror of the left case: the top-right corner is placed 34 right of centre, so the
            // bubble extends leftwards.
            bubbleRectTransform.pivot           = new Vector2(1f, 1f);
            bubbleRectTransform.anchorMin           = new Vector2(0.5f, 0.5f);
            bubbleRectTransform.anchorMax           = new Vector2(0.5f, 0.5f);
            bubbleRectTransform.anchoredPosition  = new Vector2(paddingSide, -paddingTop);
        }
        else
        {
            bubbleRectTransform.pivot = new Vector2(0.5f, 1f);
            bubbleRectTransform.anchorMin           = new Vector2(0.5f, 0.5f);
            bubbleRectTransform.anchorMax           = new Vector2(0.5f, 0.5f);
            bubbleRectTransform.anchoredPosition = new Vector2(0f, -paddingTop);
        }
    }

    public void SetUpView(string descriptionText, Vector3 pointingPosition) {
        this.pointingPosition = pointingPosition;
        EmojiTextExtension.DoEmojiText(this.description, descriptionText);
    }

    public void ConfirmClicked()
    {
        NavigationManager.Instance.Pop();
    }
}
