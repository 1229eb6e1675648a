/*
 * Pushes the button's first Text child and first Image child down by bobAmount while the pointer
 * is both pressed on the button and over it, and puts them back otherwise. The four pointer
 * handlers only set the isSelected and isOver flags, and then UpdateBobState compares those flags
 * with bobbed to decide whether to shift or restore. All pointer events are ignored while the
 * Button is not interactable.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BobbingButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	private Button button;
	private Text text;
	private Image buttonImage;
    public int bobAmount = 2;

	private bool isSelected = false;
	private bool isOver = false;
	private Vector2 originalPosition;
	private Vector2 originalImagePosition;
	private bool bobbed = false;

	// Use this for initialization
	void Start ()
	{
		// Only direct children are searched, and the first child with a Text and the first with an
		// Image are kept, which may be two different children.
		for (int i = 0; i < transform.childCount; ++i)
		{

			Transform child = transform.GetChild(i);

			if(text == null) {
				text = child.GetComponent<Text>();
			}

			if(buttonImage == null) {
				buttonImage = child.GetComponent<Image>();
			}
		}

		button = GetComponent<Button>();
	}

    // Update is called once per frame
    void Update()
    {
        
    }

	public void OnPointerDown(PointerEventData eventData)
	{
		if(!button.interactable) return;

		isSelected = true;

		UpdateBobState();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if(!button.interactable) return;

		isSelected = false;

		UpdateBobState();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		if(!button.interactable) return;

		isOver = true;

		UpdateBobState();
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		if(!button.interactable) return;

		isOver = false;

		UpdateBobState();
	}

	void UpdateBobState()
	{
		if(isSelected && isOver)
		{
			// Positions are captured only on the first bob, so repeated press or enter events
			// offset from the resting place instead of stacking; for example, anchored y 5 with
			// bobAmount 2 stays at 3.
			if(!bobbed)
			{
				if(text)
				{
					originalPosition = text.rectTransform.anchoredPosition;
				}

				if (buttonImage)
				{
					originalImagePosition = buttonImage.rectTransform.anchoredPosition;
				}

			}

			if (text)
			{
				text.rectTransform.anchoredPosition = originalPosition + (Vector2.down * bobAmount);
			}

			if (buttonImage)
			{
				buttonImage.rectTransform.anchoredPosition = originalImagePosition + (Vector2.down * bobAmount);
			}

			bobbed = true;
		}
		else
		{
			// Positions are restored only after a bob, so an exit without a press leaves the
			// layout untouched.
			if (bobbed)
			{
				if (text)
				{
					text.rectTransform.anchoredPosition = originalPosition;
				}

				if (buttonImage)
				{
					buttonImage.rectTransform.anchoredPosition = originalImagePosition;
				}
			}

			bobbed = false;
		}

	}


}
