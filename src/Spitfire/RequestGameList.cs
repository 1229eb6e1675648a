using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// One entry of RequestRefreshCache.requests, where its place names the list; gameListType names
    /// it too once the list has been cached.
    /// </summary>
    [API("game/common/listGames", description = "Reads one of the player's game lists")]
    public class RequestGameList : CacheableRequest<GameList>
    {
        public string gameListType { get; set; }

        public RequestGameList InitWithGameList(GameList gameList)
        {
            CopyCacheKeys(gameList);
            if (gameList != null)
            {
                gameListType = gameList.GameListType;
            }
            return this;
        }
    }
}
