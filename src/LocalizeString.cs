/*
 * At Start, replaces this object's Text with the translation of key, uppercased when toUpper is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeString : MonoBehaviour 
{
	public string key;
	public bool toUpper = false;
	
	void Start () 
	{
		if(toUpper){
			GetComponent<Text>().text = LocalizationManager.Localize(key).ToUpper ();
		}else {
			GetComponent<Text>().text = LocalizationManager.Localize(key);
		}
	}
}
