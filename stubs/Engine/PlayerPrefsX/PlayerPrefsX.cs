// Stands in for PlayerPrefsX, the community script that stores longs, bools and string arrays in
// PlayerPrefs: a bool is the int 1 or 0, a long its decimal text, a string array a JSON array.
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        return true;
    }

    public static bool GetBool(string name)
    {
        return PlayerPrefs.GetInt(name, 0) == 1;
    }

    public static void SetLong(string key, long value)
    {
        PlayerPrefs.SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
    }

    public static long GetLong(string key, long defaultValue)
    {
        long value;
        if (long.TryParse(PlayerPrefs.GetString(key, string.Empty), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out value))
        {
            return value;
        }
        return defaultValue;
    }

    public static long GetLong(string key)
    {
        return GetLong(key, 0L);
    }

    public static bool SetStringArray(string key, string[] stringArray)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(stringArray));
        return true;
    }

    // An empty array when the key is not set.
    public static string[] GetStringArray(string key)
    {
        string json = PlayerPrefs.GetString(key, string.Empty);
        if (json.Length == 0)
        {
            return new string[0];
        }
        return JsonConvert.DeserializeObject<string[]>(json);
    }
}
