/*
 * In-process key-value store for IPersistence that lives as long as the instance; FilePersistence
 * uses it as its memory layer.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DavinciConnector
{
	public class MemoryPersistence : IPersistence
	{
		private Dictionary<string, object> memcache = new Dictionary<string, object>();
		public virtual T Get<T> (string name, T def)
		{
			if (memcache.ContainsKey (name)) {
				// Throws InvalidCastException when the stored value is not a T.
				return (T) memcache [name];
			}
			return def;
		}
		public virtual bool Put (string name, object value)
		{
			memcache [name] = value;
			return true;
		}
		public virtual bool Contains (string name)
		{
			return memcache.ContainsKey (name);
		}
		public virtual bool Remove (string name)
		{
			return memcache.Remove (name);
		}

		public virtual IList<string> Keys ()
		{
			// Returns a copy, so callers such as Cache.Clear can remove keys while looping over
			// it.
			return new List<string>(memcache.Keys);
		}
	}
}
