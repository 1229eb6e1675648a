/*
 * At Start, treats the text of every child Text, inactive ones included, as a key and localizes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewLocalizer : MonoBehaviour 
{
	void Start ()
	{
		Object[] objects = GetComponentsInChildren(typeof(Text), true);
        
		for(int i = 0; i < objects.Length; i++)
		{
			((Text)objects[i]).text = LocalizationManager.Localize(((Text)objects[i]).text);
		}
	}
}
