/*
 * On Awake, leaves its GameObject active only in development environments.
 */
using UnityEngine;

public class DebugActivator : MonoBehaviour
{
	void Awake ()
	{
		gameObject.SetActive(Ruzzle.Environment.IsDevelopment());
	}
}
