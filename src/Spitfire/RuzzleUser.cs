using System.Collections.Generic;

using Newtonsoft.Json;

using DavinciConnector;

namespace Spitfire
{
    //=======================================================================================
    // Model for another player's profile
    public class RuzzleUser : User
    {
        public RuzzleUser() {}

        public int           ranking       { get; set; }
        public TeamDetails   teamDetails   { get; set; }
        public UserProgress  userProgress  { get; set; }

        /// <summary>
        /// Levels start at 1; a user without progress is on level 1.
        /// </summary>
        public int GetLevel()
        {
            if (userProgress == null || userProgress.userExperienceLevel == 0)
            {
                return 1;
            }
            return userProgress.userExperienceLevel;
        }
    }


    //=======================================================================================
    // Model for the logged-in player: every SessionUser answer is read as this type
    public class RuzzleSessionUser : SessionUser
    {
        public RuzzleSessionUser() {}

        public UserProgress  userProgress  { get; set; }
        public TeamDetails   teamDetails   { get; set; }
        public int           ranking       { get; set; }
        public long          tournamentId  { get; set; }
        [JsonConverter( typeof( SingleOrArrayConverter<long> ) )]
        public List<long>    blockedUsers  { get; set; }

        [JsonIgnore]
        public override object CacheIdentifier { get { return "player"; } }
    }


    //=======================================================================================
    // Model for the player's experience and level
    public class UserProgress
    {
        public UserProgress() {}

        public int  userExperience       { get; set; }
        public int  userExperienceLevel  { get; set; }
    }


    //=======================================================================================
    // Model for a list of players: the friend list (users, cached per language) or the players
    // found by Facebook id (user)
    public class RuzzleUserList : CachedResponse
    {
        public RuzzleUserList() {}

        public int                 gameLanguage  { get; set; }
        [JsonConverter( typeof( RuzzleUserSingleOrArrayConverter ) )]
        public List<RuzzleUser>    users         { get; set; }
        [JsonConverter( typeof( RuzzleUserSingleOrArrayConverter ) )]
        public List<RuzzleUser>    user          { get; set; }

        [JsonIgnore]
        public override object CacheIdentifier { get { return gameLanguage; } }
    }


    //=======================================================================================
    // Model for the global top list
    public class RankingWrapper : Response
    {
        public RankingWrapper() {}

        [JsonConverter( typeof( RankUserSingleOrArrayConverter ) )]
        public List<RankUser>  rankingWrapper  { get; set; }
    }

    public class RankUser
    {
        public RankUser() {}

        public long          userId      { get; set; }
        public string        userName    { get; set; }
        public int           avatarId    { get; set; }
        public string        facebookid  { get; set; }
        public RankUserRanking ranking   { get; set; }
    }

    public class RankUserRanking
    {
        public RankUserRanking() {}

        public int  ranking  { get; set; }
    }


    //=======================================================================================
    // Model for one point of the player's ranking history
    public class UserRankingEntry
    {
        public UserRankingEntry() {}

        public long  ranking    { get; set; }
        public long  timestamp  { get; set; }
    }

    // Needed since JsonConverter cannot be used on generic types...
    public class RuzzleUserSingleOrArrayConverter : SingleOrArrayConverter<RuzzleUser> {}
    public class RankUserSingleOrArrayConverter : SingleOrArrayConverter<RankUser> {}
}
