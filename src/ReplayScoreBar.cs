/*
 * Takes the Text on the same object in Awake and resets it to "0" on every enable.
 */
using UnityEngine;
using Fenlera;
using Spitfire;
using UnityEngine.UI;

	public class ReplayScoreBar : MonoBehaviour
	{
		public Text totalScoreText;

		private void Awake()
		{
			totalScoreText = GetComponent<Text> ();
		}

		private void OnEnable()
		{
			totalScoreText.text = "0";
		}
	}
