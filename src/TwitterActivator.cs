/*
 * Deactivates this object as soon as it is enabled if SocialManager reports Twitter unavailable.
 */
using UnityEngine;
using Fenlera;

//Disables parent game object when twitter is unavailable.
public class TwitterActivator : MonoBehaviour
{
	void OnEnable()
	{
		gameObject.SetActive( Fenlera.SocialManager.Instance.IsTwitterAvailable() );
	}
}
