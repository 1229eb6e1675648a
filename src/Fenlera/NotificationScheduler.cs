using System;
using System.Runtime.InteropServices;
using DavinciConnector;
using UnityEngine;

namespace Fenlera {
    /// <summary>
    /// Notification scheduler.
    /// Works ONLY on ANDROID, without Google Cloud Messaging!
    /// Notifications needs to be scheduled when the app is paused but before
    /// it's quit, e.g. when the user tap the home button.
    /// </summary>
    public class NotificationScheduler : MonoBehaviour {
        private static string notificationEnabledKey = "notificationEnabled";
        private readonly static string TokenKey = "DeviceToken";
        private readonly static string FirebaseTokenKey = "FirebaseIOSToken";

        [DllImport("__Internal")]
        static extern void _CancelAllLocalNotifications();

        /// <summary>
        /// The default quiet window runs from 23:00 to 07:00 and so crosses midnight.
        /// </summary>
        static int doNotDisturbStartHours = 23;
        static int doNotDisturbStartMinutes = 0;
        static int doNotDisturbEndHours = 7;
        static int doNotDisturbEndMinutes = 0;

        /// <summary>
        /// Anything scheduled during an earlier session is cleared on start, so reminders only
        /// exist while the app is in the background.
        /// </summary>
        void Awake() {
            //need to set notifications here in order to get notification event, since this is game object that will be on scene forever
            Debug.Log("App started, remove scheduled notifications");
            CancelAllLocalNotifications();
            
            if (HasEnabledNotifications)
                RegisterForNotifications();
        }

        /// <summary>
        /// Notifications are scheduled on pause and cancelled again on resume, so they can only
        /// fire while the app is backgrounded.
        /// </summary>
        void OnApplicationPause(bool pause) {
            if (!pause) {
                Debug.Log("App resumed, remove scheduled notifications and update device token");
                CancelAllLocalNotifications();
                
                UpdateDeviceToken();
            }
            else {
                Debug.Log("App paused, schedule notifications");
                ScheduleNotifications();
            }
        }

        // If the app is quit without pausing, we need to scheduled notifications here
        void OnApplicationQuit() {
            Debug.Log("App quit, schedule notifications");
            ScheduleNotifications();
        }

        /// <summary>
        /// Schedule notifications. The app must implement this function to create scheduled
        /// notifications when needed. Usually checks for things like number of coins available, etc.
        /// </summary>
        public virtual void ScheduleNotifications() {
        }

        public virtual void UpdateDeviceToken() {
        }

        /// <summary>
        /// Schedule a local notification that was set when the app is in background.
        /// <param name="startHours">The hours to start this notification. Default is the do not disturb start hours.</param>
        /// <param name="startMinutes">The minutes to start this notification. Default is the do not disturb start minutes.</param>
        /// <param name="endHours">The hours to end this notification. Default is the do not disturb end hours.</param>
        /// <param name="endMinutes">The minutes to end this notification. Default is the do not disturb end minutes.</param>
        /// </summary>
        public void ScheduleLocalNotification(DateTime fireDate,
                                              string notificationTitle,
                                              string notificationBody,
                                              int? startHours = null,
                                              int? startMinutes = null,
                                              int? endHours = null,
                                              int? endMinutes = null) {
            // Every check of HasEnabledNotifications passes at present, because its getter always
            // returns true.
            if (!HasEnabledNotifications) {
                Debug.Log("Notifications not enabled, will not schedule notificaton");
                return;
            }

            // Each missing bound falls back to its own do-not-disturb default, so a caller can
            // override just one of them.
            if (!startHours.HasValue)
                startHours = NotificationScheduler.doNotDisturbStartHours;

            if (!startMinutes.HasValue)
                startMinutes = NotificationScheduler.doNotDisturbStartMinutes;

            if (!endHours.HasValue)
                endHours = NotificationScheduler.doNotDisturbEndHours;

            if (!endMinutes.HasValue)
                endMinutes = NotificationScheduler.doNotDisturbEndMinutes;

            // DoNotDisture, between 23:00 and 7:00 by default
            TimeSpan startTimeSpan = new TimeSpan(startHours.Value, startMinutes.Value, 0);
            TimeSpan endTimeSpan = new TimeSpan(endHours.Value, endMinutes.Value, 0);

            // A fire time inside the quiet window is moved to the end of the window. For example,
            // 23:30 becomes 07:00 on the next day, and 02:00 becomes 07:00 on the same day.
            if (TimeUtils.IsTimeBetweenTwoTimes(fireDate, startTimeSpan, endTimeSpan)) { //schedule on next day!
                if (fireDate.TimeOfDay > startTimeSpan && startTimeSpan > endTimeSpan) //before midnight
                    fireDate = fireDate.AddDays(1).Date + endTimeSpan;
                else //after midnight
                    fireDate = fireDate.Date + endTimeSpan;
            }
   
            Debug.Log("Schedule notification " + fireDate.ToShortDateString() + " " + fireDate.ToShortTimeString() + "\n" + notificationBody);
            // The delay is measured against local time, so a fire date already in the past gives a
            // negative number of seconds.
            TimeSpan deltaTimeSpam = fireDate - DateTime.Now;

            // The Java handler takes a delay in whole seconds, not an absolute time, and the
            // fractional part is dropped by the cast.
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject javaActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaClass jc = new AndroidJavaClass("se.meldenix.localnotifications.LocalNotificationHandler"))
                jc.CallStatic("scheduleNotification", javaActivity, (int)deltaTimeSpam.TotalSeconds, notificationTitle, notificationBody);
        }

        public void RegisterForNotifications() {
            HasEnabledNotifications = true;
        }

        public bool HasEnabledNotifications {
            get { return true; }
            private set { }
        }

        #region Local Functions

        /// <summary>
        /// This uses the Android Java handler even though an iOS native import is declared above.
        /// </summary>
        void CancelAllLocalNotifications() {
            if (!HasEnabledNotifications)
                return;
            
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject javaActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            using (AndroidJavaClass jc = new AndroidJavaClass("se.meldenix.localnotifications.LocalNotificationHandler"))
                jc.CallStatic("cancelAllNotifications", javaActivity);
        }

        #endregion
    }
}
