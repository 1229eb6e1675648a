/*
 * Shows or hides a target object according to whether a feature is available, rechecking each time
 * the sibling ViewController is about to show.
 */
using UnityEngine;
using Fenlera;
using Spitfire;

[RequireComponent(typeof(Fenlera.ViewController))]
public class FeatureViewToggler : MonoBehaviour 
{
	public GameFeature feature;
	public GameObject targetGameObject;

	void Awake () 
	{
		GetComponent<ViewController>().OnWillShow += new System.Action(OnWillShow);
	}

	void OnWillShow()
	{
		UpdateState();
	}

	public void UpdateState()
	{
		FeatureInfo featureInfo = GameConfigurationMethods.GetFeatureInfoForFeature(feature);
		
		// Without feature info or a target, the target's active state is left as it was.
		if(featureInfo != null && targetGameObject != null)
		{
			if(GameConfigurationMethods.IsFeatureAvailable(feature))
			{
				targetGameObject.SetActive(true);
			}
			else
			{
				targetGameObject.SetActive(false);
			}
		}
	}
}
