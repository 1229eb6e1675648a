/*
 * When SolneRel.IsIpad reports true, sets the CanvasScaler reference resolution to
 * SolneRel.TargetScreenWidth wide and 1024 high.
 */
using UnityEngine;
using UnityEngine.UI;

//If iPad, sets canvas scaler of tablet-specific to use Android screen width so our height fits height of iPad screen.
//Android for our target screen width, height is set to 1024.
public class TabletScaler : MonoBehaviour
{
    void Awake ()
    {
		if (SolneRel.IsIpad()) 
		{
			GetComponent<CanvasScaler> ().referenceResolution = new Vector2 (SolneRel.TargetScreenWidth (), 1024.0f);
		}
    }	
}
