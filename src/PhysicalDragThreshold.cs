/*
 * Sets the event system's drag threshold from a physical distance, so a drag needs the same finger
 * travel at any screen density.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PhysicalDragThreshold : MonoBehaviour
{
	#region Private variables
	
	const float INCH_TO_CM = 2.54f;
	private EventSystem eventSystem;	

	#endregion
	#region Public variables
	
	public float dragThresholdCM = 0.5f;
	
	#endregion

	#region Unity methods
	
	void Start(){
		if(eventSystem == null){
			eventSystem = GetComponent<EventSystem> ();
		}
		SetDragThreshold ();
	}
	#endregion
	#region Methods
	void SetDragThreshold()
	{
		if (eventSystem != null) 
		{
			// 0.5 cm at 326 dpi gives 64 pixels after truncation; a dpi of 0 gives a threshold of
			// 0.
			eventSystem.pixelDragThreshold = (int)( dragThresholdCM * Screen.dpi / INCH_TO_CM );
		}
	}
	#endregion
} // class PhysicalDragThreshold
