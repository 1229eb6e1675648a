/*
 * Defines a MonoBehaviour component whose only method, Awake, has an empty body.
 */
using UnityEngine;


public class DestroyInIphone4 : MonoBehaviour
{
	void Awake ()
	{
	}
}
