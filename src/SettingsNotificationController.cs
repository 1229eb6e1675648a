/*
 * Settings view for push notifications on Android. When the view is about to show, the three
 * toggles are set from flags read through static calls on a Java receiver class, and the setter
 * methods write each flag back the same way. Each of these calls opens and disposes its own
 * AndroidJavaClass handle. Only the main switch is also recorded with NotificationManager.
 */
using UnityEngine;
using Spitfire;
using BasicIAP;
using System;
using Fenlera;
using UnityEngine.Advertisements;
using UnityEngine.UI;

[RequireComponent (typeof (ViewController))]
public class SettingsNotificationController : MonoBehaviour 
{
	public Toggle notificationsToggle, notificationsVibrateToggle, notificationsSoundToggle;

    /// <summary>
    /// Open depends on Awake having assigned this first.
    /// </summary>
    private static ViewController s_viewController;
		
	public static void Open()
	{
		NavigationManager.Instance.Push(s_viewController);
	}
	
	void Awake () 
	{
        s_viewController = GetComponent<ViewController>();
		s_viewController.OnWillShow += new Action(OnWillShow);
	}

	void OnWillShow()
	{
		notificationsToggle.isOn = IsNotificationsEnabled ();
		notificationsVibrateToggle.isOn = IsNotificationsVibrateEnabled ();
		notificationsSoundToggle.isOn = IsNotificationsSoundEnabled();
	}

	public bool IsNotificationsEnabled ()
	{
		bool notificationsIsEnabled = false;
		// The using block disposes the Java class handle once the single static query returns.
		using (AndroidJavaClass gcmClass = new AndroidJavaClass ("se.meldenix.rumble.notifications.google2device.GCMReceiver"))
		{
			notificationsIsEnabled = gcmClass.CallStatic <bool> ("isPushEnabled");
		}
		return notificationsIsEnabled;
	}
	
	public bool IsNotificationsVibrateEnabled ()
	{
		bool notificationsVibrateIsEnabled = false;
		using (AndroidJavaClass gcmClass = new AndroidJavaClass ("se.meldenix.rumble.notifications.google2device.GCMReceiver"))
		{
			notificationsVibrateIsEnabled = gcmClass.CallStatic <bool> ("isPushVibrateEnabled");
		}
		return notificationsVibrateIsEnabled;
	}

	public bool IsNotificationsSoundEnabled ()
	{
		bool notificationsSoundIsEnabled = false;
		using (AndroidJavaClass gcmClass = new AndroidJavaClass ("se.meldenix.rumble.notifications.google2device.GCMReceiver"))
		{
			notificationsSoundIsEnabled = gcmClass.CallStatic <bool> ("isPushSoundEnabled");
		}
		return notificationsSoundIsEnabled;
	}
	
	public void SetNotificationsEnabled (bool enabled)
	{
		// The main choice is stored through NotificationManager as well as passed to the Java
		// side, while the vibrate and sound setters reach only the Java side.
		NotificationManager.SetHasEnabledNotifications(enabled);

		using (AndroidJavaClass gcmClass = new AndroidJavaClass ("se.meldenix.rumble.notifications.google2device.GCMReceiver"))
		{
			gcmClass.CallStatic ("setPushEnabled", enabled);
		}
	}
	public void SetNotificationsVibrateEnabled (bool enabled)
	{
		using (AndroidJavaClass gcmClass = new AndroidJavaClass ("se.meldenix.rumble.notifications.google2device.GCMReceiver"))
		{
			gcmClass.CallStatic ("setPushVibrateEnabled", enabled);
		}
	}

	public void SetNotificationsSoundEnabled (bool enabled)
	{
		using (AndroidJavaClass gcmClass = new AndroidJavaClass ("se.meldenix.rumble.notifications.google2device.GCMReceiver"))
		{
			gcmClass.CallStatic ("setPushSoundEnabled", enabled);
		}
	}

}
