/*
 * Static device helpers: classifies the screen by its rounded aspect ratio, estimates the physical
 * diagonal from dpi, and calls Android through Unity's Java bridge for stored preferences, the
 * device id, the locale and the install source. The preference helpers share one lazily created
 * Java object, and the locale and install-source answers are cached in static fields after the
 * first call, so they persist for the life of the process.
 */
using System;
using UnityEngine;

/// <summary>
/// LANSAVAN utilities.
/// </summary>
public class SolneRel
{
    /// <summary>
    /// Labels chosen by GetCameraAspect from the rounded aspect: 1.3 maps to IPAD, 1.5 to IPHONE4
    /// and every other value to IPHONE5.
    /// </summary>
    public enum CameraAspect
    {
        IPHONE5,
        IPAD,
        IPHONE4,
    }

    private static AndroidJavaObject androidPreferences = null;

    private static string locale = null;
    private static bool? isAmazon = null;
    private static bool? isSamsung = null;

    public static CameraAspect GetCameraAspect()
    {
        float value = GetAspectValue();
        if (Mathf.Approximately(value, 1.3f))
        {
            return CameraAspect.IPAD;
        }
        else if (Mathf.Approximately(value, 1.5f))
        {
            return CameraAspect.IPHONE4;
        }
        else
        {
            return CameraAspect.IPHONE5;
        }
    }

    public static float TargetScreenWidth(float minPhysicalSize, float maxPhysicalSize, float minTargetWidth, float maxTargetWidth)
    {
        // Clamps the diagonal into the range and maps it linearly: with the defaults, a 7-inch
        // diagonal gives t = 0.5 and a width of 770.
        float t = (Mathf.Clamp(PhysicalScreenSize(), minPhysicalSize, maxPhysicalSize) - minPhysicalSize) / (maxPhysicalSize - minPhysicalSize);
        return Mathf.Lerp(minTargetWidth, maxTargetWidth, t);
    }

    public static float TargetScreenWidth()
    {
        return TargetScreenWidth(5f, 9f, 640f, 900f);
    }

    public static float PhysicalScreenSize()
    {
        // Screen size in inches along each side; the result is the diagonal, so 1080x1920 at 440
        // dpi gives about 5.0.
        float width = Screen.width / Screen.dpi;
        float height = Screen.height / Screen.dpi;
        return Mathf.Sqrt(width * width + height * height);
    }

    public static bool IsIpad()
    {
        float width = Screen.width / Screen.dpi;
        float height = Screen.height / Screen.dpi;
        var psize = Mathf.Sqrt(width * width + height * height);
        // True for any diagonal of 5 inches or more, so 1080x1920 at 440 dpi already counts.
        return (psize >= 5.0f) ? (true) : (false);
    }

    public static bool IsIPhone4()
    {
        return GetCameraAspect() == CameraAspect.IPHONE4;
    }

    public static bool IsSquareish()
    {
        // Rounded aspects of 1.5 or below count as squareish, which covers both the IPAD and
        // IPHONE4 values.
        if (GetAspectValue() <= 1.5 + Mathf.Epsilon)
        {
            return true;
        }
        return false;
    }
    
    public static bool IsIphone5()
    {
        float aspect = GetAspectValue();
        // A 16:9 screen, 1.777 before rounding, becomes 1.8 and passes.
        if (aspect >= 1.76)
        {
            return true;
        }
        return false;
    }

    private static float GetAspectValue()
    {
        float value;
        // Only Portrait divides height by width; every other orientation, including upside-down
        // portrait, divides width by height, so a 1080x1920 upside-down screen yields 0.6.
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            value = (float)Screen.height / (float)Screen.width;
        }
        else
        {
            value = (float)Screen.width / (float)Screen.height;
        }

        // Rounding to one decimal lets the exact comparisons in GetCameraAspect match; for
        // example, 2048x1536 gives 1.333, which becomes 1.3.
        return (float)Math.Round(value, 1);
    }

    private static AndroidJavaObject GetAndroidPreferences()
    {
        if (androidPreferences == null)
        {
            androidPreferences = new AndroidJavaObject("se.meldenix.rumble.util.LegacyDataMigrator");
        }

        return androidPreferences;
    }

    public static string GetAndroidPreferenceString(string key, string def = null)
    {
        // Each getter passes the key and its default unchanged to the Java method for the matching
        // type.
        return GetAndroidPreferences().Call<string>("getPreferenceString", key, def);
    }

    public static void SetAndroidPreferenceString(string key, string value)
    {
        GetAndroidPreferences().Call("setPreferenceString", key, value);
    }

    public static bool GetAndroidPreferenceBool(string key, bool def = false)
    {
        return GetAndroidPreferences().Call<bool>("getPreferenceBoolean", key, def);
    }

    public static void SetAndroidPreferenceBool(string key, bool value)
    {
        GetAndroidPreferences().Call("setPreferenceBoolean", key, value);
    }

    public static long GetAndroidPreferenceLong(string key, long def = 0L)
    {
        return GetAndroidPreferences().Call<long>("getPreferenceLong", key, def);
    }

    public static void SetAndroidPreferenceLong(string key, long value)
    {
        GetAndroidPreferences().Call("setPreferenceLong", key, value);
    }

    public static int GetAndroidPreferenceInt(string key, int def = 0)
    {
        return GetAndroidPreferences().Call<int>("getPreferenceInt", key, def);
    }

    public static void SetAndroidPreferenceInt(string key, int value)
    {
        GetAndroidPreferences().Call("setPreferenceInt", key, value);
    }

    public static string GetPhoneLocale()
    {

        // Computed once; the result always contains an underscore, so it is never empty and later
        // calls return the cached value.
        if (String.IsNullOrEmpty(locale))
        {
            // This fallback is kept on iOS and on every platform other than Android.
            locale = "en_US";

            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    using (AndroidJavaClass androidLocale = new AndroidJavaClass("java.util.Locale"))
                    {

                        AndroidJavaObject androidDefLocale = androidLocale.CallStatic<AndroidJavaObject>("getDefault");
                        string language = androidDefLocale.Call<string>("getLanguage");
                        string country = androidDefLocale.Call<string>("getCountry");

                        locale = language + "_" + country;
                    }

                    break;
                case RuntimePlatform.IPhonePlayer:
                    break;
            }

        }

        return locale;
    }

    public static string GetDeviceToken()
    {
        return string.Empty;
    }

    /// <summary>
    /// Not cached: each call creates a new Java class handle and logs the returned id.
    /// </summary>
    public static string GetDeviceId()
    {
        string deviceId = null;
        using (AndroidJavaClass generalUtils = new AndroidJavaClass("se.meldenix.rumble.util.GeneralUtils"))
        {
            deviceId = generalUtils.CallStatic<string>("getAndroidId");
        }
        Debug.Log("DeviceId is: " + deviceId);
        return deviceId;
    }

    public static bool IsInstalledFromAmazon()
    {
        if (!isAmazon.HasValue)
        {
            // Set before the Java call, so if that call throws, later calls return the cached
            // false without retrying.
            isAmazon = false;
            using (AndroidJavaClass generalUtils = new AndroidJavaClass("se.meldenix.rumble.util.GeneralUtils"))
            {
                if (generalUtils.CallStatic<bool>("isInstalledFromAmazon"))
                {
                    isAmazon = true;
                }
            }
        }
        return isAmazon.Value;
    }

    public static bool IsInstalledFromSamsung()
    {
        if (!isSamsung.HasValue)
        {
            isSamsung = false;
            using (AndroidJavaClass generalUtils = new AndroidJavaClass("se.meldenix.rumble.util.GeneralUtils"))
            {
                // Cached the same way as the check above, but the Java result is stored directly.
                isSamsung = generalUtils.CallStatic<bool>("isInstalledFromSamsung");
            }
        }
        return isSamsung.Value;
    }
}
