/*
 * Deactivates its object whenever it is enabled outside practice mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class PracticeDoneController : MonoBehaviour 
{	
	void OnEnable () 
	{
		if (AbstractGameController.currentGameMode != AbstractGameController.GameMode.PracticeMode)
			gameObject.SetActive(false);
	}
}
