/*
 * Shows or hides a group of child objects that carry their own CustomActivator, then calls back
 * once when every one of them has finished. Children holding a ChildrenCustomActivator are never
 * collected themselves, and with m_recursive set the search still descends through every level
 * beneath them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Fenlera;

public class ChildrenCustomActivator: CustomActivator {

	[SerializeField] bool m_recursive = false;

	public override void Show (float? delay, Action callback) {
		ToggleActive (true, callback);
	}

	public override void Hide (float? delay, Action callback) {
		ToggleActive (false, callback);
	}

	public void ToggleActive(bool active, Action callback){
		int count = 0;
		List<GameObject> children = GetCustomActivatorChildren (transform);

		if (children.Count == 0) {
			if (callback != null) {
				callback ();
			}
		} else {
			foreach (GameObject child in children) {
				// Each child's completion bumps the shared count, so with three children the
				// callback fires only on the third completion.
				child.CustomActivate (active, null, () => {
					count++;
					if (count == children.Count && callback != null) {
						callback();
					}
				});
			}
		}
	}

	List<GameObject> GetCustomActivatorChildren(Transform targetTransform){
		List<GameObject> customActivatorChildren = new List<GameObject> ();
		foreach (Transform t in targetTransform) {
			//IF YOU WANT TO INCLUDE THIS OBJECT TO CHILDREN CUSTOM ACTIVATION.
			if( t.GetComponent<CustomActivator>() != null && t.GetComponent<ChildrenCustomActivator>() == null){
				customActivatorChildren.Add (t.gameObject);
			}
			if( m_recursive)
				customActivatorChildren.AddRange (GetCustomActivatorChildren (t));
		}
		return customActivatorChildren;
	}
}
