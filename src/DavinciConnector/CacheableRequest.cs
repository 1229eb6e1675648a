/*
 * Request type for responses that carry cache metadata. CopyCacheKeys copies a previous response's
 * cache key and timestamp onto the request and returns the same request, so calls can be chained.
 */
namespace DavinciConnector {
    public class CacheableRequest<T> : Request<T> where T : CachedResponse {
        private string status { get; set; }

        private string cacheKey { get; set; }

        private string cacheTimestamp { get; set; }

        public CacheableRequest<T> CopyCacheKeys(CachedResponse cachedResponse) {
            // A null response leaves both fields as they were.
            if (cachedResponse != null) {
                this.cacheKey = cachedResponse.cacheKey;
                this.cacheTimestamp = cachedResponse.cacheTimestamp;
            }
            return this;
        }
    }

}
