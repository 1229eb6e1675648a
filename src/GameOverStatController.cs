/*
 * Animates one stat bar on the game over screen. `ResetValues` empties the slider, makes both
 * texts transparent and hides the badge. `AnimateBar` then pops the fill with an elastic scale,
 * tweens the slider to its value, and fades the texts in. `AnimateBadge` grows the level-up badge
 * from small.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameOverStatController : MonoBehaviour
{
	public Slider slider;
	public Text currentValueText;
	public Text maxValueText;
	public GameObject levelUpBadge;

	public void AnimateBar(float sliderValue, string valueText, string recordText)
	{
		slider.value = 0.2f;

        // Values below 0.2 become 0.3 and values above 1 become 1, so the bar always moves beyond
        // its 0.2 start. Example: 0.1 shows as 0.3.
        if (sliderValue < 0.2f)
        {
            sliderValue = 0.3f;
        }

		if (sliderValue > 1)
		{
			sliderValue = 1;
		}

		slider.fillRect.DOScale(0.1f, 0);

		slider.fillRect.DOScale(1.1f, 1)
			.SetEase(Ease.OutElastic).OnComplete(delegate() {

  		slider.fillRect.DOScale(1, 0.15f)
		.OnComplete(delegate() {

		// The duration grows with the value: 0.3 takes 0.65 s and 1 takes 1 s.
		slider.DOValue(sliderValue, 0.5f + (0.5f * sliderValue ))
			.OnComplete(() =>
			{
				currentValueText.text = valueText;
				maxValueText.text = recordText;
				currentValueText.DOFade(1.0f, 0.35f);
				maxValueText.DOFade(1.0f, 0.35f);
			});
		});		
		});
	}

	public void AnimateBadge()
	{
		// The badge is shrunk before activation so it never appears at full size before the
		// elastic growth.
		levelUpBadge.transform.DOScale(0.1f, 0);
		levelUpBadge.SetActive(true);

		levelUpBadge.transform.DOScale(0.1f, 0);

		levelUpBadge.transform.DOScale(1, 1)
					.SetEase(Ease.OutElastic);
	}

	public void ResetValues()
	{
		slider.value = 0.0f;
		// Alpha is set to 0 so the later `DOFade` to 1 reveals the text.
		currentValueText.color = new Color(currentValueText.color.r, currentValueText.color.g, currentValueText.color.b, 0.0f);
		maxValueText.color = new Color(maxValueText.color.r, maxValueText.color.g, maxValueText.color.b, 0.0f);
		levelUpBadge.SetActive(false);
	}
}
