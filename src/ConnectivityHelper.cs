using UnityEngine;

/// <summary>
/// Utility for checking internet availability 
/// </summary>
public static class ConnectivityHelper
{
	/// <summary>
	/// Gets a value indicating whether the device has internet connection, either mobile or wi-fi.
	/// </summary>
	/// <value><c>true</c> if this device has internet connection; otherwise, <c>false</c>.</value>
	public static bool HasInternetConnection
	{
		// Any reachability other than NotReachable counts as online. This reports the connection
		// type, not whether a server can be reached.
		get { return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
					|| Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork); }
	}
}
