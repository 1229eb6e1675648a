/*
 * Fetches the game's settings from the server when Init is called and keeps them in static state:
 * the settings object, two refresh times, and an offset that moves the local clock onto the
 * server's. Until an answer arrives, GetSettings and GetSettingProperty return null, the refresh
 * times are 0 and timeStamp is plain local time. On success the ad support is initialized with the
 * settings' ad config, and SettingsUpdatedEvent fires after all fields are set. On error nothing
 * changes and no event fires.
 */
using System;

using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// The game's settings from the server: refresh times, named properties, notifications and the
    /// server's clock.
    /// </summary>
    public class CommonMethods : Methods
    {
        public static event Action<RuzzleSettings> SettingsUpdatedEvent;

        private static RuzzleSettings settings;

        // Server time minus local time when the settings arrived, in milliseconds.
        private static long serverTimeOffset;

        public static double mainRefreshTime { get; private set; }

        public static double chatRefreshTime { get; private set; }

        /// <summary>
        /// The server's time now, in milliseconds since 1970.
        /// </summary>
        public static long timeStamp
        {
            get { return CommonHelper.GetCurrentUnixTimeInMilliSeconds() + serverTimeOffset; }
        }

        public static void Init()
        {
            QueueExecutor.QueueRequest(
                new RequestRuzzleSettings
                    {
                        adConfigId = Ruzzle.Environment.Instance.GetAdConfigId(),
                        user = new User {userId = QueueExecutor.UserId}
                    },
                (RuzzleSettings response, Error error) =>
                    {
                        if (error != null)
                        {
                            // A failed request leaves any earlier settings and offset in place,
                            // and nothing here sends it again.
                            return;
                        }
                        settings = response;
                        mainRefreshTime = response.mainRefreshTime;
                        chatRefreshTime = response.chatRefreshTime;
                        ObvoTec.AdSupport.Initialize(response.adConfig);
                        // A timestamp of 0 or less keeps the previous offset instead of pulling
                        // the clock back by the whole local time.
                        if (response.timestamp > 0)
                        {
                            // E.g. a server time of 1,000,500 against a local 1,000,000 gives an
                            // offset of 500, so timeStamp runs 500 ms ahead of the local clock.
                            serverTimeOffset = response.timestamp - CommonHelper.GetCurrentUnixTimeInMilliSeconds();
                        }
                        if (SettingsUpdatedEvent != null) SettingsUpdatedEvent.Invoke(response);
                    });
        }

        public static RuzzleSettings GetSettings()
        {
            return settings;
        }

        /// <summary>
        /// Null until the settings arrive, or when they do not name the key.
        /// </summary>
        public static string GetSettingProperty(string key)
        {
            if (settings == null || settings.properties == null)
            {
                return null;
            }
            foreach (Settings.SettingProperty property in settings.properties)
            {
                // The first property with a matching key wins, and keys compare case-sensitively.
                if (property.key == key)
                {
                    return property.value;
                }
            }
            return null;
        }

        public static int GetSettingProperty(string key, int defaultValue)
        {
            int value;
            // int.TryParse fails on null, so a missing key gives the default, as does a value that
            // is not a whole number, such as "3.5".
            return int.TryParse(GetSettingProperty(key), out value) ? value : defaultValue;
        }

        public static double HoursSinceLastUpdate(long lastUpdated)
        {
            // Divides by 3,600,000 ms per hour: a lastUpdated 5,400,000 ms behind server time
            // gives 1.5, and one in the future gives a negative number.
            return (timeStamp - lastUpdated) / 3600000.0;
        }
    }
}
