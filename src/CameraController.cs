/*
 * On startup, leaves fullscreen mode and, on screens above 480 dpi, halves the resolution two
 * frames later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour 
{
	private void Awake()
	{
		StartCoroutine(WaitForScreenChange());
	}
	
	private IEnumerator WaitForScreenChange()
	{
		Screen.fullScreen = false;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if(Screen.dpi > 480)
		{
			// Integer halving, e.g. 1440×2560 becomes 720×1280; odd sizes lose half a pixel.
			Screen.SetResolution(Screen.width/2, Screen.height/2, Screen.fullScreen);
		}
	}
}
