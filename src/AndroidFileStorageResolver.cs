/*
 * Resolves Android storage folder paths and external storage state by calling static methods on a
 * native Java helper class through Unity's Java bridge. Each public method opens the class, makes
 * one static call and disposes the class handle at the end of its using block, so no native state
 * is kept between calls. The only shared state is the cached instance and the table that turns a
 * Location into the folder name passed to the native side.
 */
using UnityEngine;

public class AndroidFileStorageResolver : MonoBehaviour 
{
	public enum Location
	{
		DIRECTORY_UNSPECIFIED,
		DIRECTORY_MUSIC,
		DIRECTORY_PODCASTS,
		DIRECTORY_RINGTONES,
		DIRECTORY_ALARMS,
		DIRECTORY_NOTIFICATIONS,
		DIRECTORY_PICTURES,
		DIRECTORY_MOVIES,
		DIRECTORY_DOWNLOADS,
		DIRECTORY_DCIM,
		DIRECTORY_DOCUMENTS,
	}

	private static AndroidFileStorageResolver s_instance;
	/// <summary>
	/// Indexed by the Location value, so entries must stay in the enum's order, and
	/// DIRECTORY_UNSPECIFIED at index 0 maps to null. For example, DIRECTORY_DOWNLOADS is 8 and
	/// sends "Download".
	/// </summary>
	private static string[] s_locationIds = new string[] 
	{
		null,
		"Music",
		"Podcasts",
		"Ringtones",
		"Alarms",
		"Notifications",
		"Pictures",
		"Movies",
		"Download",
		"DCIM",
		"Documents"
	};

	public static AndroidFileStorageResolver Instance 
	{
		get
		{
			// Searches the loaded scenes only while nothing is cached. If no such component
			// exists, the result is null and the search repeats on the next access.
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(AndroidFileStorageResolver)) as AndroidFileStorageResolver;
				
				return s_instance;
			}
			else
			{
				return s_instance;
			}
		}
	}
	
	void Awake()
	{
		// Keeps the object across scene loads so the cached instance stays valid.
		DontDestroyOnLoad(this.gameObject);
	}
	
	public string GetInternalStorageDirectory()
	{
		string directoryName;

		using (var pluginClass = new AndroidJavaClass("se.meldenix.androidplugin.StoragePathResolver"))
		{
			directoryName = pluginClass.CallStatic<string>("getInternalStorageDirectory");
		}

		return directoryName;
	}
	
	public string GetInternalCacheDirectory()
	{
		string directoryName;
		
		using (var pluginClass = new AndroidJavaClass("se.meldenix.androidplugin.StoragePathResolver"))
		{
			directoryName = pluginClass.CallStatic<string>("getInternalCacheDirectory");
		}
		
		return directoryName;
	}
	
	public string GetExternalStorageAppDirectory(Location location = Location.DIRECTORY_UNSPECIFIED)
	{
		string directoryName;
		
		using (var pluginClass = new AndroidJavaClass("se.meldenix.androidplugin.StoragePathResolver"))
		{
			// With the default argument this passes null as the folder name.
			directoryName = pluginClass.CallStatic<string>("getExternalStorageAppDirectory", s_locationIds[(int)location]);
		}
		
		return directoryName;
	}
	
	public string GetExternalStoragePublicDirectory(Location location)
	{
		string directoryName;

		// Unspecified returns null without calling the native side. The app directory method
		// instead forwards the null name.
		if (location != Location.DIRECTORY_UNSPECIFIED)
		{
			using (var pluginClass = new AndroidJavaClass("se.meldenix.androidplugin.StoragePathResolver"))
			{
				directoryName = pluginClass.CallStatic<string>("getExternalStoragePublicDirectory", s_locationIds[(int)location]);
			}
		} 
		else
		{
			return null;
		}
		
		return directoryName;
	}
	
	public bool IsExternalStorageWritable()
	{
		bool result;
		
		using (var pluginClass = new AndroidJavaClass("se.meldenix.androidplugin.StoragePathResolver"))
		{
			result = pluginClass.CallStatic<bool>("isExternalStorageWritable");
		}
		
		return result;
	}
	
	public bool IsExternalStorageReadable()
	{
		bool result;
		
		using (var pluginClass = new AndroidJavaClass("se.meldenix.androidplugin.StoragePathResolver"))
		{
			result = pluginClass.CallStatic<bool>("isExternalStorageReadable");
		}
		
		return result;
	}
}
