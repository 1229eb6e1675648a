/*
 * Response base types. Response holds the server status, and CachedResponse adds a cache key, a
 * cache timestamp and an identifier, with ExtraCache as a hook that does nothing unless
 * overridden.
 */
using System;

namespace DavinciConnector {
   
    public class Response {
        public string status { get; set; }
    }

    public abstract class CachedResponse : Response {
        [Newtonsoft.Json.JsonIgnore]
        public abstract object CacheIdentifier { get; }

        /// <summary>
        /// Status on a CachedResponse starts as an empty string rather than null.
        /// </summary>
        private string internalStatus = String.Empty;
        public string status {
            get {
                return internalStatus;
            }
            set {
                internalStatus = value;
            }
        }

        public string cacheKey { get; set; }

        public string cacheTimestamp { get; set; }

        public virtual void ExtraCache(Cache cache) { }
    }

}
