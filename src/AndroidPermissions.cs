/*
 * Checks and requests Android permissions and delivers the results to callers through callbacks. A
 * request goes to a native helper as a JSON array of permission id strings, and its callback is
 * stored under a key built from those ids. The answer arrives in OnPermissionResponse as a JSON
 * object mapping each id to a granted flag. The same key is rebuilt from that object's keys, and
 * the matching callback receives the results as Permission values and is then removed. The enum
 * and the id table are indexed together, so their orders must match.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

public class AndroidPermissions : MonoBehaviour 
{
	public enum Permission
	{
		WRITE_EXTERNAL_STORAGE,
		READ_PHONE_STATE,
	}

	private static AndroidPermissions s_instance;
	/// <summary>
	/// Position i holds the id string for Permission value i. OnPermissionResponse relies on the
	/// same mapping in reverse.
	/// </summary>
	private static string[] s_permissionIds = new string[]
	{
		"android.permission.WRITE_EXTERNAL_STORAGE",
		"android.permission.READ_PHONE_STATE"
	};
	/// <summary>
	/// Holds pending callbacks, one per distinct set of requested permission ids. A new request for
	/// the same set replaces the earlier callback.
	/// </summary>
	private Dictionary<string, Action<Dictionary<Permission, bool>>> m_callbackDictionary = new Dictionary<string, Action<Dictionary<Permission, bool>>>();

	public static AndroidPermissions Instance 
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(AndroidPermissions)) as AndroidPermissions;
				
				return s_instance;
			}
			else
			{
				return s_instance;
			}
		}
	}

	void Start () 
	{
		DontDestroyOnLoad(this.gameObject);
		// Caches this component so Instance skips the scene search afterwards. Before Start runs,
		// Instance falls back to FindObjectOfType.
		s_instance = this;
	}

	/// <summary>
	/// shouldShowRequestPermissionRationale
	/// Specifies whether you should show UI with rationale for requesting a 
	/// permission. You should do this only if you do not have the permission 
	/// and the context in which the permission is requested does not clearly 
	/// communicate to the user what would be the benefit from grating this permission.
	/// 
	/// Parameters:
	/// * Permission permission 	-	enum denoting the permission
	/// 
	/// Return:
	/// 
	/// boolean		-	true, if the caller should shows UI with rationale before requesting the permission.
	/// </summary>
	public bool CanShowAndroidPermissionDialog (Permission permission) 
	{
		using (AndroidJavaClass permissionClass = new AndroidJavaClass("android.support.v4.app.ActivityCompat"))
		{
			string permissionId = s_permissionIds[(int)permission];
			Debug.Log("CanShowAndroidPermissionDialog: " + permissionId);
			using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			// The rationale check needs the current activity, which is read from the Unity player
			// class's static field.
			using (AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				return permissionClass.CallStatic<bool>("shouldShowRequestPermissionRationale", activity, permissionId);
			}
		}
	}


	/// <summary>
	/// Grant android permission. This method requests a specific permission.
	/// </summary>
	public void GrantPermission(Permission[] permissions, Action<Dictionary<Permission, bool>> successCallback)
	{
		Debug.Log("GrantPermission");
		string reference = GetCallbackReference(permissions);
		// The callback is stored before the native call so it is already registered if the
		// response arrives during or right after that call.
		m_callbackDictionary[reference] = successCallback;

		using (AndroidJavaClass requestPermissionClass = new AndroidJavaClass("se.meldenix.androidplugin.PermissionGranter"))
		{
			string nativePermissionsJson = GetPermissionArrayJSON(permissions);
			Debug.Log("nativePermissionsJson: " + nativePermissionsJson);
			requestPermissionClass.CallStatic("grantPermissions", nativePermissionsJson);
		}
	}

	/// <summary>
	/// Grant android permission. This method requests a specific permission.
	/// </summary>
	public void GrantPermission(Permission permission, Action<Dictionary<Permission, bool>> successCallback)
	{
		Permission[] permissions = new Permission[]{permission};
		GrantPermission(permissions, successCallback);
	}

	/// <summary>
	/// This method checks that permission is allowed in android.
	/// </summary>
	/// <returns>
	/// True if permission is allowed.
	/// </returns>
	public bool HasPermission(Permission permission)
	{
		Permission[] permissions = new Permission[]{permission};
		return HasPermission(permissions);
	}

	public bool HasPermission(Permission[] permissions)
	{
		using (AndroidJavaClass requestPermissionClass = new AndroidJavaClass("se.meldenix.androidplugin.PermissionGranter"))
		{
			string nativePermissionsJson = GetPermissionArrayJSON(permissions);
			// The native side receives the whole set and returns a single bool for it.
			return requestPermissionClass.CallStatic<bool>("hasPermissions", nativePermissionsJson);
		}
	}


	//Private methods

	private string GetCallbackReference(Permission[] permissions)
	{
		List<string> permissionIds = new List<string>();
		foreach (Permission permission in permissions)
			permissionIds.Add(s_permissionIds[(int)permission]);
		return GetCallbackReference(permissionIds.ToArray());
	}

	private string GetCallbackReference(string[] permissionIds)
	{
		// Sorts in place, so the key does not depend on request order. Requesting
		// WRITE_EXTERNAL_STORAGE then READ_PHONE_STATE, or the reverse, both give
		// "android.permission.READ_PHONE_STATEandroid.permission.WRITE_EXTERNAL_STORAGE". Both
		// callers pass freshly built arrays, so the sort changes no caller data.
		Array.Sort(permissionIds);
		string callbackReference = string.Empty;
		foreach (string permission in permissionIds)
			callbackReference += permission;
		return callbackReference;
	}

	private string GetPermissionArrayJSON(Permission[] permissions)
	{
		List<string> permissionIds = new List<string>();
		foreach (Permission permission in permissions)
			permissionIds.Add(s_permissionIds[(int)permission]);
		// Produces a JSON string array, for example ["android.permission.READ_PHONE_STATE"].
		return JsonConvert.SerializeObject(permissionIds);
	}

	private void OnPermissionResponse(string permissionIdsJson)
	{
		Dictionary<string, bool> permissionIdDictionary = JsonConvert.DeserializeObject<Dictionary<string, bool>>(permissionIdsJson);
		// The key is built from every id in the response, including unknown ones. A callback
		// therefore fires only when the response names exactly the requested set.
		string reference = GetCallbackReference(permissionIdDictionary.Keys.ToArray());
		Dictionary<Permission, bool> permissionDictionary = new Dictionary<Permission, bool>();
		foreach (string permissionId in permissionIdDictionary.Keys)
		{
			int index = Array.IndexOf(s_permissionIds, permissionId);
			// Ids not in the table are left out of the result rather than being cast to an
			// out-of-range Permission.
			if(index > -1)
			{
				Permission permission = (Permission)index;
				permissionDictionary.Add(permission, permissionIdDictionary[permissionId]);
			}
		}
		Action<Dictionary<Permission, bool>> callback;
		if (m_callbackDictionary.TryGetValue(reference, out callback))
		{
			if (callback != null)
				callback(permissionDictionary);
			// Removing the entry means a repeated response for the same set finds no callback and
			// does nothing.
			m_callbackDictionary.Remove(reference);
		}
	}
}
