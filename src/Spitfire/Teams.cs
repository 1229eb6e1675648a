/*
 * JSON models for team play: teams and their members with league stats, the short team details
 * carried on a user, team-vs-team games, leagues, and the combined result of team requests. The
 * cacheable models key themselves on one field: a Team on teamId, a TeamLeague on division, and
 * every TeamGame on one constant. The list properties use converter subclasses, so the server may
 * send either a single object or an array.
 */
using UnityEngine;
using System.Collections.Generic;

using Newtonsoft.Json;

using DavinciConnector;

namespace Spitfire
{
    //=======================================================================================
    // Model for Team
    public class Team : CachedResponse
    {
        public Team() {}
        
        public long                teamId       { get; set; }
        public string              name         { get; set; }
        public int                 icon         { get; set; }
        public int                 language     { get; set; }
        public int                 privacy      { get; set; }
        public long                captainId    { get; set; }
        public long                leagueId     { get; set; }
        public int                 division     { get; set; }
        public LeagueStats         stats        { get; set; }
        public LeagueStats         leagueStats  { get; set; }
        /// <summary>
        /// The converter accepts either one member object or an array for this list.
        /// </summary>
        [JsonConverter( typeof( TeamMemberSingleOrArrayConverter ) )]
        public List<TeamMember>    members      { get; set; }
        public int                 betAmount    { get; set; }
        public string              description  { get; set; }
        public GameChatConversation chatConversation { get; set; }

        /// <summary>
        /// The key is teamId as a string, for example 1234 gives "1234".
        /// </summary>
        [JsonIgnore]
        public override object CacheIdentifier { get { return teamId + string.Empty; } }
    }

    
    // Model for statistics in a team
    public class LeagueStats
    {
        public LeagueStats() {}
    
        public int           score       { get; set; }
        public int           position    { get; set; }
        public int           oldPosition { get; set; }
        public int           played      { get; set; }
        public int           won         { get; set; }
        public int           lost        { get; set; }
        public int           equal       { get; set; }
    }

    public class TeamMember
    {
        public TeamMember() {}

        public RuzzleUser      user              { get; set; }
        public UserStatistic     memberStatistics  { get; set; }
        public LeagueStats       stats             { get; set; }
        /// <summary>
        /// Read by TeamplayHelper.GetRewardAmount.
        /// </summary>
        public CommercePrice     reward            { get; set; }
        public bool              claimed           { get; set; }

    }

    //=======================================================================================
    // Model for the simpler detailed description of a <Team>
    public class TeamDetails
    {
        public TeamDetails() {}
    
        /// <summary>
        /// TeamplayHelper.IsInTeam treats only a value above 0 as team membership.
        /// </summary>
        public long   teamId      { get; set; }
        public string name        { get; set; }
        public int    icon        { get; set; }
        public int    division    { get; set; }
    }

    
    //=======================================================================================
    // Model for a TeamVsTeam game
    public class TeamGame : Game
    {
        public TeamGame() {}
    
        public UserStatistic  statistics  { get; set; }
        public string         teamPoolId  { get; set; }
        public int            betAmount   { get; set; }
        public double         odds        { get; set; }

        /// <summary>
        /// Every TeamGame has the same key, "teamgame", so all team games share one cache key.
        /// </summary>
        [JsonIgnore]
        public override object CacheIdentifier { get { return "teamgame"; } }
    }

    
    //=======================================================================================
    // Model for a team league
    public class TeamLeague : CachedResponse
    {
        public TeamLeague() {}
        
        public int                    division     { get; set; }
        public int                    promoteLimit { get; set; }
        public int                    demoteLimit  { get; set; }
        [JsonConverter( typeof( TeamSingleOrArrayConverter ) )]
        public List<Team>             teams        { get; set; }
        public long                   startDate    { get; set; }
        public ulong                duration     { get; set; }

        [JsonIgnore]
        public override object CacheIdentifier { get { return division + string.Empty; } }
    }
    
    
    //=======================================================================================
    // Model for a team request result
    public class TeamResult : Response
    {
        public TeamResult() {}
    
        public RuzzleSessionUser     user          { get; set; }
        public Team                 team          { get; set; }
        public TeamLeague           league        { get; set; }
        public TeamLeague           archivedLeague{ get; set; }
        [JsonConverter( typeof( TeamSingleOrArrayConverter ) )]
        public List<Team>           teams         { get; set; }
        public TeamGame             game          { get; set; }
        [JsonConverter( typeof( TeamGameSingleOrArrayConverter ) )]
        public List<TeamGame>       games         { get; set; }
        public UserProgress          userProgress  { get; set; }
        public string               status        { get; set; }
    }

    // Needed since JsonConverter cannot be used on generic types...
    public class TeamMemberSingleOrArrayConverter : SingleOrArrayConverter<TeamMember> {}
    public class TeamSingleOrArrayConverter : SingleOrArrayConverter<Team> {}
    public class TeamGameSingleOrArrayConverter : SingleOrArrayConverter<TeamGame> {}
}
