namespace DavinciConnector
{

    using System.Collections.Generic;


    /// <summary>
    /// the interface for a serializer for the cache
    /// </summary>
    public interface CacheSerializer
    {

        /// <summary>
        /// Serializes a response to a JsonObject (dictionary of string and object)
        /// </summary>
        /// <returns>a Json object as dictionary</returns>
        /// <param name="o">the reponse (or entry received by the server) you want to chache</param>
        /// <param name="cache">the cache in which you want to store the reponse</param>
        Dictionary<string, object> Serialize(CachedResponse o, Cache cache);

        /// <summary>
        /// Desrializes a cached response dictionary to a cached response.
        /// </summary>
        /// <returns>a CachedResponse</returns>
        /// <param name="o">the Json object as dictionary</param>
        /// <param name="cache">the Cache in which is was chached</param>
        CachedResponse DeSerialize(Dictionary<string, object> o, Cache cache);

    }
}
