/*
 * Raises the inspector-set dashboard mode through a UnityEvent each time the ViewController on the
 * same GameObject is about to show.
 */
using UnityEngine;

using Fenlera;
using System;

public class DashboardEventHandler : MonoBehaviour {

	[SerializeField]
	DashboardController.DashboardMode m_mode;
	[SerializeField]
	DashboardModeEvent m_setModeEvent;

	void Awake() {
		var controller = GetComponent<ViewController>();
		controller.OnWillShow += OnWillShow;
	}

	void OnWillShow() {
		m_setModeEvent.Invoke(m_mode);
	}

	[Serializable]
	public class DashboardModeEvent : UnityEngine.Events.UnityEvent<DashboardController.DashboardMode> {
	}

}
