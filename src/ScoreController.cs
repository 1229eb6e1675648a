/*
 * Holds the total score label in a static field so UpdateScoreLabel can set it without an
 * instance; enabling resets it to "0".
 */
using UnityEngine;
using Fenlera;
using Spitfire;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour 
{
	/// <summary>
	/// Static, so the instance that ran Awake last owns the label.
	/// </summary>
	private static Text totalScoreText;
	
	void Awake () 
	{
		totalScoreText = GetComponent<Text>();
	}
	
	public static void UpdateScoreLabel (int score)

	{
		totalScoreText.text = score.ToString ();
	}

	void OnEnable()
	{
		totalScoreText.text = "0";
	}
}
