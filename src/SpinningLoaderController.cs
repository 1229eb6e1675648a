/*
 * Fades in a loading image and keeps another transform spinning. Every time the object is enabled,
 * the image alpha drops to 0 and DOTween raises it to 1 over fadeDuration. Update turns
 * spinningTransform by spinningSpeed full turns per second about z.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpinningLoaderController : MonoBehaviour
{
	//Private Members...
	[SerializeField]
	private Transform spinningTransform;
	private Image image;

	[SerializeField]
	private float spinningSpeed = 1.0f;
	[SerializeField]
	private float fadeDuration = 0.5f;
	
	void Awake () 
	{
		image = GetComponent<Image>();
	}

	void OnEnable()
	{
		var color = image.color;
		color.a = 0.0f;
		image.color = color;

		image.DOFade(1.0f, fadeDuration);
	}
	
	void Update () 
	{
		// The negative angle sets the spin direction. Example: speed 1 gives one full turn each
		// second.
		spinningTransform.Rotate(new Vector3(0f, 0f, -Time.deltaTime * spinningSpeed * 360f));
	}
}
