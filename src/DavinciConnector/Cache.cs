/*
 * Caches server responses in an IPersistence store under keys made from the response's type name
 * and CacheIdentifier. DoCache uses the response status to choose between storing a fresh response
 * and swapping a cache-hit marker for the stored copy. Types with a registered CacheSerializer are
 * stored as a dictionary of values rather than as the object. That serializer must therefore be
 * registered before the type is written or read.
 */
using System;
using System.Collections.Generic;

namespace DavinciConnector
{
	public class Cache
	{
		/// <summary>
		/// Keyed by the exact runtime type, so a subclass does not use its base type's serializer.
		/// </summary>
		Dictionary<Type, CacheSerializer> cacheSerializers = new Dictionary<Type, CacheSerializer> ();

		IPersistence persistence;

		public Cache (IPersistence persistence)
		{
			this.persistence = persistence;
		}

		private string GenerateCacheKey (Type type, object id)
		{
			// For a User whose userId is 42 this gives "cache_User_42".
			return "cache_" + type.Name + "_" + id.ToString ();
		}
		private string GenerateCacheKey (CachedResponse cachedResponse)
		{
			return GenerateCacheKey (cachedResponse.GetType (), cachedResponse.CacheIdentifier);
		}

		public T DoCache<T> (T cachedResponse) where T : CachedResponse
		{
			string status = cachedResponse.status;
			// An empty status counts as OK, and ExtraCache receives this cache before the response
			// itself is stored.
			if (status.Equals ("OK") || status.Equals ("")) {
				cachedResponse.ExtraCache (this);
				PutCacheEntry (cachedResponse);
				return cachedResponse;
			}
			if (status.Equals ("CACHE_OK")) {
				// A CACHE_OK reply is replaced by the stored entry for the same identifier, which
				// is null when the store falls back to its default.
				return GetCacheEntry<T> (cachedResponse.CacheIdentifier);
			}
			return cachedResponse;
		}
		public void PutCacheEntry (CachedResponse cachedResponse)
		{
			// The key uses the runtime type, so a SessionUser goes under cache_SessionUser_... and
			// is not found by GetCacheEntry<User>.
			if (cacheSerializers.ContainsKey (cachedResponse.GetType ())) {
				Dictionary<string, object> serializedData = cacheSerializers[cachedResponse.GetType ()].Serialize (cachedResponse, this);
				persistence.Put (GenerateCacheKey (cachedResponse), serializedData);
			}
			else {
				persistence.Put (GenerateCacheKey (cachedResponse), cachedResponse);
			}
		}


		public T GetCacheEntry<T> (Object id) where T : CachedResponse
		{
			Type typeParameterType = typeof(T);
			if (cacheSerializers.ContainsKey (typeParameterType)) {
				Dictionary<string, object> serializedData = persistence.Get<Dictionary<string, object>> (GenerateCacheKey (typeParameterType, id), null);
				if (serializedData == null) {
					return null;
				}
				return (T)cacheSerializers[typeParameterType].DeSerialize (serializedData, this);
			}
			return persistence.Get<T> (GenerateCacheKey (typeof(T), id), null);
		}

		public void RegisterCacheSerializer (Type type, CacheSerializer cacheSerializer)
		{
			cacheSerializers[type] = cacheSerializer;
		}

		public void ClearCacheEntry<T> (object id) where T : CachedResponse
		{
			Type typeParameterType = typeof(T);
			string key = GenerateCacheKey (typeParameterType, id);
			if (persistence.Contains (key)) {
				persistence.Remove (key);
			}
		}

		public void Clear ()
		{
			foreach (string key in persistence.Keys())
			{
				persistence.Remove(key);
			}
		}
	}
}
