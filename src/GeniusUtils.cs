/*
 * Supplies device identity values: the advertising identifier is read from Android through Unity's
 * Java bridge, while the bundle version and vendor identifier are fixed values.
 */
using System;

using UnityEngine;

public class GeniusUtils : object {
	public GeniusUtils() : base()
	{
	}

	public static string GetBundleVersion() {
		return "-1";
	}

	public static string GetAdvertisingIdentifier() {
		string advertisingIdentifier = string.Empty;
		bool limitedTrackingAllowed = false;

		try {
			AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currActivity = jclass.GetStatic<AndroidJavaObject>("currentActivity");

			AndroidJavaClass adIDClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");

			AndroidJavaObject adInfo = adIDClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currActivity);
			limitedTrackingAllowed = adInfo.Call<bool>("isLimitAdTrackingEnabled");

			// The identifier is returned only when ad tracking is not limited; otherwise, or if
			// any Java call throws, the result stays empty.
			if (!limitedTrackingAllowed) {
				advertisingIdentifier = adInfo.Call<string>("getId").ToString();
			}
		} catch (Exception e) {
			Debug.LogException(e);
		}

		return advertisingIdentifier;
	}

	public static string GetVendorIdentifier() {
		return string.Empty;
	}
}
