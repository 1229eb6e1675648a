/*
 * Write-through persistence that keeps values in the inherited memory map and also writes each one
 * as an encrypted JSON file named after its key under BasePath. Reads try memory first, then fall
 * back to decrypting the file and cache what they load. Every file uses the same key and salt.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.IO;
using System.Text;
using UnityEngine;

namespace DavinciConnector
{
	public class FilePersistence : MemoryPersistence 
	{
		private byte[] sharedKey;
		
		public FilePersistence (string basePath, byte[] sharedKey)
		{
			// Drops one trailing slash so GetPath does not build a double slash.
			if (basePath.EndsWith ("/")) {
				basePath = basePath.Remove (basePath.Length - 1);
			}
			BasePath = basePath;
			if (!Directory.Exists (basePath)) {
				Directory.CreateDirectory (basePath);
			}
			// Cloned so later changes to the caller's array do not affect encryption or
			// decryption.
			this.sharedKey = (byte[])sharedKey.Clone ();
		}
		private static byte[] sharedSalt = Encryption.StringToByteArray ("00000000000000000000000000000000");
		public string BasePath {
			get;
			private set;
		}
		private string GetPath (string name)
		{
			return BasePath + "/" + name;
		}
		
		private T LoadFromFile<T> (string name)
		{
			string path = GetPath (name);
			byte[] data = File.ReadAllBytes (path);
			byte[] rawData = Encryption.Decrypt (data, sharedKey, sharedSalt);
			string rawString = Encoding.UTF8.GetString (rawData);
			return JsonConvert.DeserializeObject<T> (rawString);
		}
		private void SaveToFile (string name, object save)
		{
			string path = GetPath (name);
			try {
				string strObject = JsonConvert.SerializeObject (save);
				byte[] rawData = Encoding.UTF8.GetBytes (strObject);
				byte[] data = Encryption.Encrypt (rawData, sharedKey, sharedSalt);
				File.WriteAllBytes (path, data);
			} catch (Exception e) {
				Debug.LogWarning (e);
				throw;
			}
		}
		
		public override T Get<T> (string name, T def)
		{
			if (base.Contains (name)) {
				return base.Get<T> (name, def);
			}
			// A missing or unreadable file is logged and yields def instead of an exception.
			try {
				T val = LoadFromFile <T> (name);
				base.Put (name, val);
				return val;
			} catch (Exception e) {
				Debug.LogWarning (e);
			}
			return def;
		}
		public override bool Put (string name, object value)
		{
			try {
				// The file is written first; if that fails, memory is left unchanged and false is
				// returned.
				SaveToFile (name, value);
			} catch (Exception e) {
				Debug.LogException(e);
				return false;
			}
			return base.Put (name, value);
		}
		public override bool Contains (string name)
		{
			if (base.Contains (name))
				return true;
			return File.Exists (GetPath (name));
		}
		public override bool Remove (string name)
		{
			string path = GetPath (name);
			if (File.Exists (path))
				File.Delete (path);
			// Returns the memory result, so a key that was only on disk is deleted but reported as
			// false.
			return base.Remove (name);
		}

		public override IList<string> Keys ()
		{
			// Lists only files on disk, not values held only in memory.
			IList<string> keys = new List<string> ();
			foreach (string filename in Directory.GetFiles (BasePath))
			{
				keys.Add (Path.GetFileName (filename));
			}
			return keys;
		}
	}
}
