/*
 * Fetches single, aggregate and per-opponent statistics through the request queue. The cache-aware
 * getters read the cache first and return that value at once, possibly null. They then queue a
 * request whose callback caches the server result and passes it to the receiver; on error the
 * receiver gets null and the error. Init registers a serializer that stores an aggregate
 * UserStatistics as a list of keys pointing at individually cached UserStatistic entries. The
 * aggregate is stripped of entries whose type is not 0, both in the cached value returned and in
 * the server response.
 */
using UnityEngine;
using System.Collections.Generic;

using DavinciConnector;

namespace Spitfire
{
    public class StatisticMethods : Methods
    {
        public static void Init()
        {
            // Binds UserStatistics to the key-list serializer below. It is called from
            // PostLoginInit in SpitfireGameObject after login.
            Cache.RegisterCacheSerializer( typeof( UserStatistics ), new UserStatisticsCacheSerializer() );
        }

        #region GET
        
        public static UserStatistic GetUserStatisticFromCache( long userId, int language )
        {
            // Builds a throwaway UserStatistic only to compute its key, with type fixed at 0.
            // Example: user 42, language 1 gives "42:0:1".
            return Cache.GetCacheEntry<UserStatistic>( new UserStatistic()
            {
                userId = userId,
                language = language,
                type = 0,
            }.CacheIdentifier );
        }

        // NOTE: A single User statistics, not player as the name implies
        public static void GetUserStats ( long userId, int language, RequestReceiver<UserStatistic> receiver )
        {
            // Neither reads nor writes the cache; the server result goes straight to the receiver.
            QueueExecutor.QueueRequest ( new RequestReadPlayerStats()
            {
                user = new User {
                    userId = userId
                },
                game = new Game
                {
                    language = language
                }
            }, delegate ( UserStatistic statistic, Error error )
            {
                    // When there is an error, any statistic that came with it is dropped and null
                    // is passed instead.
                    if ( error != null )
                    {
                        receiver ( null, error );
                    } 
                    else
                    {
                        receiver ( statistic, error );
                    }
            } );
        }            

        public static UserStatistic GetPlayerStatsFromCache( int language )
        {
            return GetUserStatisticFromCache( UserMethods.Player.userId, language );
        }
        
        public static UserStatistic GetPlayerStats ( int language, RequestReceiver<UserStatistic> receiver )
        {
            // Read before queuing, so the caller gets the cached value at once. It is null if
            // nothing has been cached for this player and language yet.
            UserStatistic cached = GetUserStatisticFromCache( UserMethods.Player.userId, language );
            
            // The cached entry, which may be null, is handed to CopyCacheKeys on the request
            // before it is queued.
            QueueExecutor.QueueRequest ( new RequestReadPlayerStats()
                {
                    user = new User {
                        userId = UserMethods.Player.userId
                    },
                    game = new Game
                    {
                        language = language
                    }
                }.CopyCacheKeys( cached ), delegate ( UserStatistic statistic, Error error )
            {
                    if ( error != null )
                    {
                        receiver ( null, error );
                    } 
                    else
                    {
                        // The receiver gets the object returned by DoCache, not the raw response
                        // object.
                        statistic = Cache.DoCache( statistic );
                        receiver ( statistic, error );
                    }
            } );
            return cached;
        }
           

        public static UserStatistics GetAllUserStats( long userId, RequestReceiver<UserStatistics> receiver )
        {
            // The aggregate key is the constant "statistics", so the cache has one slot for it.
            // That is why the cache is consulted only for the local player.
            UserStatistics cached = null;
            if ( UserMethods.Player.userId == userId )
            {
                cached = GetAllPlayerStatisticFromCache();
            }

            QueueExecutor.QueueRequest( new RequestReadAllPlayerStats() 
            {
                user = new User {
                    userId = userId
                },
            }, delegate ( UserStatistics statistics, Error error )
                {
                    if ( error != null )
                    {
                        receiver ( null, error );
                    } 
                    else
                    {
                        // Filtered before caching, so the cached aggregate only ever holds type 0
                        // entries.
                        statistics = RemoveTeamPlayStats( statistics );

                        // Caching only for the local player keeps another user's statistics out of
                        // the single "statistics" slot.
                        if ( UserMethods.Player != null && UserMethods.Player.userId == userId && statistics != null )
                        {
                            statistics = Cache.DoCache( statistics );
                        }
                        receiver ( statistics, error );
                    }
            } );
            // RemoveTeamPlayStats is applied to the cached value too. It changes that object in
            // place; a null cached value is returned as null.
            return RemoveTeamPlayStats( cached );

        }

        // a player statistic of type 0 is a single player/practice player vs ai
        private static UserStatistics RemoveTeamPlayStats( UserStatistics userStats )
        {
            // A null aggregate or a null list is returned untouched. Example: entries with types
            // [0, 2, 0] leave a new list with the two type 0 entries on the same object.
            if ( userStats != null && userStats.statistics != null )
            {
                var singlePlayerStats = new List<UserStatistic>();
                foreach ( var stat in userStats.statistics )
                {
                    if ( stat.type == 0 )
                    {
                        singlePlayerStats.Add( stat );
                    }
                }

                userStats.statistics = singlePlayerStats;
            }
            return userStats;
        }

        // NOTE: Misleading this is the local player!
        public static UserStatistics GetAllPlayerStats( RequestReceiver<UserStatistics> receiver )
        {
            // With no logged-in player it returns null without queuing a request, so the receiver
            // is never called.
            if ( UserMethods.Player == null )
            {
                return null;
            }
            return GetAllUserStats( UserMethods.Player.userId, receiver );
        }

        public static UserStatistics GetAllPlayerStatisticFromCache()
        {
            // The key ignores the user; every UserStatistics instance has the key "statistics".
            return Cache.GetCacheEntry<UserStatistics>( new UserStatistics() { }.CacheIdentifier );
        }
        
        public static OpponentStatsList GetOpponentStatsList( int language, RequestReceiver<OpponentStatsList> receiver )
        {
            // Type 0 here matches the type 0 sent in the request's game, so the lookup key matches
            // the key of the list that comes back.
            OpponentStatsList cached = GetOpponentStatsListFromCache( language, 0 );
            QueueExecutor.QueueRequest( new RequestOpponentStatsList()
            {
                game = new Game
                {
                    language = language,
                    type = 0,
                }
            }.CopyCacheKeys( cached ), delegate ( OpponentStatsList opponentStatsList, Error error )
            {
                if ( error != null )
                {
                    receiver( null, error );
                } 
                else
                {
                    opponentStatsList = Cache.DoCache( opponentStatsList );
                    receiver( opponentStatsList, error );
                }
            } );
            return cached;
        }
        
        public static OpponentStatsList GetOpponentStatsListFromCache( int language, int type )
        {
            // The format must stay "type:language" to match OpponentStatsList.CacheIdentifier.
            // Example: language 3, type 0 gives "0:3".
            return Cache.GetCacheEntry<OpponentStatsList>( type + ":" + language );
        }
        
        #endregion GET
    }

    /// <summary>
    /// Custom cache serializer for UserStatistics
    /// </summary>
    public class UserStatisticsCacheSerializer : CacheSerializer
    {  
        /// <summary>
        /// Stores each UserStatistic as its own cache entry and saves only their keys under
        /// "userStatisticCacheKeys", so the aggregate holds no copies of the entries.
        /// </summary>
        public Dictionary<string, object> Serialize(CachedResponse o, Cache cache)
        {  
            UserStatistics list = (UserStatistics)o;
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            List<object> cacheIds = new List<object>();

            foreach (UserStatistic userStatistic in list.statistics)
            {
                cache.DoCache<UserStatistic>( userStatistic );
                // Each key has the form userId:type:language, for example "42:0:1".
                cacheIds.Add( userStatistic.CacheIdentifier );
            }
            dictionary["userStatisticCacheKeys"] = cacheIds;

            return dictionary;
        }


        /// <summary>
        /// Rebuilds the aggregate from the saved keys. If the key list is absent, the result is an
        /// empty list, not null.
        /// </summary>
        public CachedResponse DeSerialize(Dictionary<string, object> dict, Cache cache)
        {  
            UserStatistics list = new UserStatistics();
            list.statistics = new List<UserStatistic>();

            if (dict.ContainsKey("userStatisticCacheKeys"))
            {
                // The key list arrives as a JArray when it was read back from JSON, or as the
                // List<object> written by Serialize.
                List<object> cacheIds = (dict["userStatisticCacheKeys"] is Newtonsoft.Json.Linq.JArray) ? 
                    ((Newtonsoft.Json.Linq.JArray)dict["userStatisticCacheKeys"]).ToObject<List<object>>() : (List<object>)dict["userStatisticCacheKeys"];

                // The foreach casts every stored key to string.
                foreach (string cacheId in cacheIds)
                {
                    UserStatistic userStatistic = cache.GetCacheEntry<UserStatistic>( cacheId );
                    // Entries no longer in the cache are skipped with a warning, so the rebuilt
                    // list can be shorter than the key list.
                    if (userStatistic == null)
                    {
                        Debug.LogWarning("A statistic with statisticId " + cacheId + " was not found in the cache");
                        continue;
                    }

                    list.statistics.Add(userStatistic);
                }
            }

            return list;
        }
    }
}
