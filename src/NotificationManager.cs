/*
 * Manages push registration and local comeback notifications on Android. Start listens for login,
 * Facebook login and register requests; a non-null response triggers push registration through a
 * Java helper, and RegisterPushId forwards the resulting id to the server. Pending local
 * notifications are cancelled on launch and whenever focus returns. Losing focus or quitting
 * schedules one notification per settings entry. Each is shifted out of a configurable
 * do-not-disturb window and handed to Java as a delay in seconds. A PlayerPrefs flag that defaults
 * to enabled gates scheduling and cancelling, and NotificationEvent refreshes the visible view
 * when a notification is tapped.
 */
using System;
using UnityEngine;

using Spitfire;
using DavinciConnector;
using Fenlera;

public class NotificationManager : MonoBehaviour
{
	void Start()
    {
        // Any of the three request types routes to OnLogin with its response.
        SpitfireGameObject.Instance.QueueExecutor.ListenToRequests(OnLogin,
			typeof(RequestLogin),
			typeof(RequestFacebookLogin),
            typeof(RequestRegister));
        SpitfireGameObject.Instance.QueueExecutor.ListenToRequests(receiveSettings, typeof(RequestRuzzleSettings));

        // The using block disposes the Java class handle right after the static initialising call.
        using (AndroidJavaClass importClass = new AndroidJavaClass("se.meldenix.rumble.notifications.google2device.GCMNotificationManager")) 
		{
            importClass.CallStatic("GCMNotificationManager");
        }
	}

	private static void receiveSettings(Type request, Response response) 
	{
	}
	
	private void OnLogin(Type request, Response response) 
	{
        // A null response skips registration.
        if (response != null)
        {
            RegisterForPushNotifications();
        }
    }

	public void RegisterForPushNotifications()
	{
		using (AndroidJavaClass importClass = new AndroidJavaClass("se.meldenix.rumble.notifications.google2device.GCMNotificationManager")) 
		{
            importClass.CallStatic("register");
        }
	}
	
	public void RegisterPushId(string pushId)
	{
		Spitfire.UserMethods.RegisterPushId (pushId,RegisterPushIdDone);
	}

    void RegisterPushIdDone(SessionUser response, Error error)
    {
    }

    public void UpdateDeviceToken()
    {
    }

    void Awake ()
    {
        // Cancelling here and on regaining focus, and rescheduling on losing focus, keeps
        // notifications pending only while the app is out of use.
        CancelAllLocalNotifications();

        if (GetHasEnabledNotifications())
            RegisterForNotifications();
    }

	void OnApplicationFocus(bool state)
	{
		if(state)
		{
			CancelAllLocalNotifications();
            UpdateDeviceToken();
		}
		else
		{
            // Each focus loss schedules a fresh set after the earlier one was cancelled on
            // regaining focus.
            ScheduleNotifications();
		}
	}

    void OnApplicationQuit()
    {
        ScheduleNotifications();
    }

    public void ScheduleNotifications()
    {
		// Without settings or a notification list, nothing is scheduled.
		if(CommonMethods.GetSettings() != null && CommonMethods.GetSettings().notifications != null)
		{
			foreach(RuzzleSettings.Notification n in CommonMethods.GetSettings().notifications)
			{
                // Each entry's time counts minutes from now, e.g. time 1440 targets 24 hours
                // ahead, before the quiet-hour shift.
                DateTime fireDate = DateTime.Now;
                ScheduleLocalNotification(fireDate.AddMinutes(n.time), "Ruzzle", LocalizationManager.Localize("LOCAL_NOTIFICATION_TEXT_TYPE_COMEBACK"));
			}
		}
    }

    /// <summary>
    /// Default quiet hours run from 23:00 to 07:00 when settings give no override. Locals with the
    /// same names in ScheduleLocalNotification shadow these fields, hence the NotificationManager.
    /// prefix there.
    /// </summary>
    static int doNotDisturbStartHours = 23;
    static int doNotDisturbStartMinutes = 0;
    static int doNotDisturbEndHours = 7;
    static int doNotDisturbEndMinutes = 0;

    public void ScheduleLocalNotification(DateTime fireDate, string notificationTitle, string notificationBody)
    {
        // With notifications disabled, nothing is scheduled.
        if (!GetHasEnabledNotifications())
            return;

        int doNotDisturbStartHours = Spitfire.CommonMethods.GetSettingProperty("doNotDisturbStartHours", NotificationManager.doNotDisturbStartHours);
        int doNotDisturbStartMinutes = Spitfire.CommonMethods.GetSettingProperty("doNotDisturbStartMinutes", NotificationManager.doNotDisturbStartMinutes);
        int doNotDisturbEndHours = Spitfire.CommonMethods.GetSettingProperty("doNotDisturbEndHours", NotificationManager.doNotDisturbEndHours);
        int doNotDisturbEndMinutes = Spitfire.CommonMethods.GetSettingProperty("doNotDisturbEndMinutes", NotificationManager.doNotDisturbEndMinutes);

        TimeSpan doNotDisturbStart = new TimeSpan(doNotDisturbStartHours, doNotDisturbStartMinutes, 0);
        TimeSpan doNotDisturbEnd = new TimeSpan(doNotDisturbEndHours, doNotDisturbEndMinutes, 0);

        // The window test is inclusive at both bounds, so a time of exactly 07:00 is still moved
        // to 07:00.
        if (NotificationManager.IsTimeBetweenTwoTimes(fireDate, doNotDisturbStart, doNotDisturbEnd))
        {
            // Inside quiet hours that pass midnight, an evening time moves to the end time the next
            // day and an early-morning time to the end time the same day; e.g. 23:30 becomes 07:00
            // tomorrow, 02:00 becomes 07:00 today. Quiet hours within one day end the same day.
            if (fireDate.TimeOfDay > doNotDisturbStart && doNotDisturbStart >= doNotDisturbEnd)
            {
                fireDate = fireDate.AddDays(1.0f).Date + doNotDisturbEnd;
            }
            else
            {
                fireDate = fireDate.Date + doNotDisturbEnd;
            }            
        }

        // The delay is measured from now after the shift, e.g. 21:00 now and 07:00 tomorrow gives
        // 36000 seconds. The int cast drops fractional seconds.
        TimeSpan schedualSpan = fireDate - DateTime.Now;

        // UnityPlayer's currentActivity is the running Android activity, which the Java scheduler
        // needs. All three handles are disposed when the block ends.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject ajoActiavity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaClass importClass = new AndroidJavaClass("se.meldenix.localnotifications.LocalNotificationHandler")) 
        {
            importClass.CallStatic("scheduleNotification", ajoActiavity, (int)schedualSpan.TotalSeconds, notificationTitle, notificationBody);
        }
    }

	public void RegisterForNotifications()
	{
    }

    const string notificationEnabledKey = "notificationEnabled";

    public bool GetHasEnabledNotifications()
    {
        // A missing key counts as enabled because the default is 1.
        return PlayerPrefs.GetInt(notificationEnabledKey, 1) == 1;
    }

    void SetHasEnabledNotifications()
    {
        // This parameterless overload always writes enabled; Save flushes PlayerPrefs at once.
        PlayerPrefs.SetInt(notificationEnabledKey, 1);
        PlayerPrefs.Save();
    }

    public static void SetHasEnabledNotifications(bool enabled)
    {
        // Stores 1 or 0 and saves immediately, so GetHasEnabledNotifications reflects the change
        // on the next call.
        PlayerPrefs.SetInt(notificationEnabledKey, enabled ? 1 : 0);
        PlayerPrefs.Save();
    }

    private void CancelAllLocalNotifications()
    {
        // When notifications are disabled, pending ones are left untouched.
        if (GetHasEnabledNotifications())
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject ajoActiavity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaClass importClass = new AndroidJavaClass("se.meldenix.localnotifications.LocalNotificationHandler"))
            {
                importClass.CallStatic("cancelAllNotifications", ajoActiavity);
            }
        }
    }

    public static bool IsTimeBetweenTwoTimes(DateTime timeToCheck, TimeSpan start, TimeSpan end)
    {
        // Only the time of day is compared; the date part is ignored.
        return IsTimeBetweenTwoTimes(timeToCheck.TimeOfDay, start, end);
    }

    public static bool IsTimeBetweenTwoTimes(TimeSpan timeToCheck, TimeSpan start, TimeSpan end)
    {
        // if the time span does not cross midnight..
        if (start < end)
        {
            // E.g. 09:00–17:00 contains both 09:00 and 17:00.
            return start <= timeToCheck && timeToCheck <= end;
        }
        // if the time span crosses midnight..
        else
        {
            // A crossing window is everything outside the open interval (end, start). For
            // 23:00–07:00, the times 23:00, 02:00 and 07:00 count as inside, and 12:00 does not.
            // Equal start and end land here and count every time as inside.
            return !(end < timeToCheck && timeToCheck < start);
        }
    }

    public void NotificationEvent(string notificationGroup)
    {
        int notificationType = 0;
        // A notification group that is not a number is ignored entirely, including the cancel
        // below.
        if(int.TryParse(notificationGroup, out notificationType))
        {
            // DeclineAndPlayAgain : 2
            if (notificationType == 2)
            {
                // The refresh runs only when the current view is the main view.
                if (NavigationManager.Instance.CurrentView.GetComponent<MainViewController>() != null)
                {
                    NavigationManager.Instance.CurrentView.GetComponent<MainViewController> ().Refresh ();
                }
            }
            
            // Chat : 1
            if (notificationType == 1) {
                // A chat view takes precedence; the main view is refreshed only when no chat is
                // showing.
                if (NavigationManager.Instance.CurrentView.GetComponent<ChatController> () != null) {
                    NavigationManager.Instance.CurrentView.GetComponent<ChatController> ().RefreshChat ();
                } else if (NavigationManager.Instance.CurrentView.GetComponent<MainViewController> () != null) {
                    NavigationManager.Instance.CurrentView.GetComponent<MainViewController> ().Refresh ();
                }
            }

            // After a notification click has been initiated, cancel all local notifications
            CancelAllLocalNotifications();
        }
    }
}
