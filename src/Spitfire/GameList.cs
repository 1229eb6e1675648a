using System.Collections.Generic;

using Newtonsoft.Json;

using DavinciConnector;

namespace Spitfire
{
    public delegate void GameListsReceiver(GameLists lists, Error error);

    //=======================================================================================
    // Model for one of the player's game lists: requests, invites, games or finishedGames
    public class GameList : CachedResponse
    {
        public GameList() {}

        public List<Game>    games         { get; set; }

        /// <summary>
        /// The list's name, set on the client; it is also the list's cache key.
        /// </summary>
        [JsonIgnore]
        public string        GameListType  { get; set; }

        [JsonIgnore]
        public override object CacheIdentifier { get { return GameListType; } }

        /// <summary>
        /// The list's cache entry keeps only game ids, so each game is cached on its own.
        /// </summary>
        public override void ExtraCache(Cache cache)
        {
            if (games == null)
            {
                return;
            }
            foreach (Game game in games)
            {
                cache.DoCache(game);
            }
        }
    }


    //=======================================================================================
    // Model for the answer of a cache refresh: the four game lists and the current tournament
    public class CacheableGameLists : Response
    {
        public CacheableGameLists() {}

        public List<GameList>  cacheableGameList  { get; set; }
        public Tournament      tournament         { get; set; }
    }


    //=======================================================================================
    // Model for the answer of a played round
    public class GameResponse : Response
    {
        public GameResponse() {}

        public Game          game          { get; set; }
        public Tournament    tournament    { get; set; }
        public UserProgress  userProgress  { get; set; }
    }
}
