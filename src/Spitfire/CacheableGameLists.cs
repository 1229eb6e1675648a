/*
 * Stores a game list in the cache as ids only and rebuilds it from individually cached Game
 * entries. Serialize keeps the cache key, timestamp, list type and the ids of the games.
 * DeSerialize reads these back and looks up each id in the cache, so each game must be cached
 * under its own id for it to come back. GameLists is a plain holder for the four lists.
 */
using System.Collections.Generic;
using DavinciConnector;

namespace Spitfire
{
    public class GameLists
    {
        public IList<Game> Requests { get; set; }
        public IList<Game> Invites { get; set; }
        public IList<Game> Games { get; set; }
        public IList<Game> FinishedGames { get; set; }
    }

    public class GameListCacheSerializer : CacheSerializer
    {
        public Dictionary<string, object> Serialize(CachedResponse o, Cache cache)
        {
            // The cast throws InvalidCastException for anything but a GameList; GameMethods.Init
            // registers this serializer for GameList only.
            GameList gameList = (GameList)o;

            var dict = new Dictionary<string, object>();

            var mins = new List<long>();
            foreach (Game game in gameList.games)
            {
                mins.Add(game.id);
            }

            dict["cacheKey"] = gameList.cacheKey;
            dict["cacheTimestamp"] = gameList.cacheTimestamp;
            dict["gameListType"] = gameList.GameListType;
            dict["gameIds"] = mins;

            return dict;
        }

        public CachedResponse DeSerialize(Dictionary<string, object> dict, Cache cache)
        {
            GameList gameList = new GameList();
            gameList.cacheKey = (string)dict["cacheKey"];
            gameList.cacheTimestamp = (string)dict["cacheTimestamp"];
            gameList.GameListType = (string)dict["gameListType"];
            gameList.games = new List<Game>();

            // The id list arrives either as a Json.NET JArray or as the List<long> that Serialize
            // stored; both become List<long>.
            var gameIds = (dict["gameIds"] is Newtonsoft.Json.Linq.JArray) ? ((Newtonsoft.Json.Linq.JArray)dict["gameIds"]).ToObject<List<long>>() : (List<long>)dict["gameIds"];

            foreach (long gameId in gameIds)
            {
                Game game = cache.GetCacheEntry<Game>(gameId);
                // Ids with no cached game are skipped with a warning, so the restored list can be
                // shorter than the stored one.
                if (game != null)
                {
                    gameList.games.Add(game);
                }
                else
                {
                    UnityEngine.Debug.LogWarning("A game with gameId " + gameId + " was not found in the cache");
                }
            }

            return gameList;
        }
    }
}
