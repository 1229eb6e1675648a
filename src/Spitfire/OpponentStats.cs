/*
 * Models the per-opponent match counts (played, won, lost, draw) from the opponent statistics
 * response, wrapped in a cacheable list. The list takes its cache key from the type and language
 * of its first entry, which yields the same "type:language" string that
 * StatisticMethods.GetOpponentStatsListFromCache looks up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using DavinciConnector;

namespace Spitfire
{
    //=======================================================================================
    // Model for opponents stats, populated by 
    // spitfires playerstats/opponentstatistics
    // used for PlayerProfileOpponentStatsListGroup
    // SD-958
    public class OpponentStatsList : CachedResponse
    {
        public OpponentStatsList() {}
        
        public List<OpponentStats> opponentStatistics { get; set; }

        [JsonIgnore]
        public override object CacheIdentifier 
        { 
            get
            { 
                // With a null or empty list there is no entry to take type and language from, so
                // the key is an empty string.
                if ( opponentStatistics == null || opponentStatistics.Count <= 0 )
                {
                    return string.Empty;
                }
                // Example: a first entry with type 0 and language 3 gives the key "0:3".
                return opponentStatistics[ 0 ].type + ":" + opponentStatistics[ 0 ].language;
            } 
        }
    }
    
    
    //=======================================================================================
    // Model for individual stats vs an opponent  
    public class OpponentStats
    {
        public OpponentStats() {}
     
        public RuzzleUser opponent       { get; set; }
        public int        matchesPlayed  { get; set; }
        public int        won            { get; set; }  
        public int        lost           { get; set; }  
        public int        draw           { get; set; }
        public int        language       { get; set; }
        public int        type           { get; set; }
    }
    
}
