/*
 * Chooses where game data is saved: the external app directory once WRITE_EXTERNAL_STORAGE is
 * granted, otherwise internal storage. The native side is asked afresh on every read.
 */
using UnityEngine;

public static class DataPathResolver
{
	public static string ruzzlePersistentDataPath
	{
		get
		{
			// Both singleton components must exist in a loaded scene; otherwise Instance is null
			// here.
			if (AndroidPermissions.Instance.HasPermission(AndroidPermissions.Permission.WRITE_EXTERNAL_STORAGE))
			{
				return publicPersistentDataPath;
			}
			else
			{
				return persistentDataPath;
			}
		}
	}

	public static string persistentDataPath
	{
		get
		{
			return AndroidFileStorageResolver.Instance.GetInternalStorageDirectory();
		}
	}

	public static string publicPersistentDataPath
	{
		get
		{
			return AndroidFileStorageResolver.Instance.GetExternalStorageAppDirectory();
		}
	}
}
