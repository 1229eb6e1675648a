/*
 * Holds a tournament as read from JSON through Newtonsoft.Json: its id, start, duration, state and
 * participants, where each participant pairs a user with their stats and a reward. Participants
 * are read through TournamentParticipantSingleOrArrayConverter. As a CachedResponse it is keyed by
 * tournamentId. A prize claim answer nests the following tournament in the tournament property.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using DavinciConnector;

namespace Spitfire
{
    //=======================================================================================
    // Model for the weekly tournament
    public class Tournament : CachedResponse
    {
        public Tournament() {}

        public long                         tournamentId  { get; set; }
        public long                         startDate     { get; set; }
        public long                         duration      { get; set; }
        public int                          state         { get; set; }
        /// <summary>
        /// The attribute takes the closed subclass declared at the end of this file, because the
        /// generic converter cannot be named here.
        /// </summary>
        [JsonConverter( typeof( TournamentParticipantSingleOrArrayConverter ) )]
        public List<TournamentParticipant>  participants  { get; set; }
        /// <summary>
        /// Set in the answer of a prize claim: the tournament that follows.
        /// </summary>
        public Tournament                   tournament    { get; set; }

        /// <summary>
        /// Kept out of the JSON; the cache key is tournamentId boxed as an object, so two responses
        /// for the same tournament give equal identifiers.
        /// </summary>
        [JsonIgnore]
        public override object CacheIdentifier { get { return tournamentId; } }
    }

    public class TournamentParticipant
    {
        public TournamentParticipant() {}

        public RuzzleUser        user    { get; set; }
        public TournamentStats   stats   { get; set; }
        public Reward            reward  { get; set; }
    }

    public class TournamentStats
    {
        public TournamentStats() {}

        public int  score        { get; set; }
        public int  dailyScore   { get; set; }
        public int  oldPosition  { get; set; }
    }

    public class Reward
    {
        public Reward() {}

        public long  amount  { get; set; }
    }

    // Needed since JsonConverter cannot be used on generic types...
    public class TournamentParticipantSingleOrArrayConverter : SingleOrArrayConverter<TournamentParticipant> {}
}
