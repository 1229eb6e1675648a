/*
 * Models for a user's statistics. UserStatistic holds one user's counters, records and rankings
 * for one game type and language; UserStatistics wraps a list of them. A single entry is keyed by
 * user, type and language, while the aggregate always uses the fixed key "statistics". With that
 * fixed key, only one aggregate occupies the cache at a time, and StatisticMethods caches only the
 * local player's aggregate.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Spitfire
{
    //=======================================================================================
    // Model for user statistics
    public class UserStatistics : DavinciConnector.CachedResponse
    {
        public UserStatistics() {}
    
        /// <summary>
        /// When cached, this list is stored as keys to separately cached entries by
        /// UserStatisticsCacheSerializer, not inline.
        /// </summary>
        public List<UserStatistic> statistics { get; set; }

        
        [JsonIgnore]
        public override object CacheIdentifier { get { return "statistics"; } }
    }
    
    
    
    //=======================================================================================
    // Model for user stats
    public class UserStatistic : DavinciConnector.CachedResponse
    {
        public UserStatistic() {}
        
        public long    userId               { get; set; }
        public int     language             { get; set; }
        /// <summary>
        /// StatisticMethods.RemoveTeamPlayStats keeps only entries of type 0 in an aggregate.
        /// </summary>
        public int     type                 { get; set; }
            
        public long           ranking           { get; set; }
        public long           bestRanking       { get; set; }
        public List<UserRankingEntry>  rankingOverTime       { get; set; }
        public List<UserRankingEntry>  subsetOfRankingOverTime { get; set; }

        public int     bestScoreInRound     { get; set; }   
        public int     mostWordsInRound     { get; set; }
        public int     bestScoreInMatch     { get; set; }
        public int     matchesPlayed        { get; set; }
        public int     won                  { get; set; }
        public int     lost                 { get; set; }
        public int     draw                 { get; set; }
        public string  longestWord          { get; set; }
        public string  bestWord             { get; set; }
        public int     bestWordScore        { get; set; }
        public int     mostGamesWonAgainstOpponent {get; set;}
        public long    swipeDistance        { get; set; }
        public int     winningStreak        { get; set; }
        public int     currentWinningStreak { get; set; }

        public double  accuracy             { get; set; }
        public double  creativity           { get; set; }
        public double  speed                { get; set; }
        
        [JsonIgnore]
        public override object CacheIdentifier 
        { 
            get 
            { 
                // Order is user, type, language, unlike the "type:language" key of
                // OpponentStatsList. Example: user 42, type 0, language 1 gives "42:0:1".
                return userId + ":" + type + ":" + language;
            } 
        }
    }
}
