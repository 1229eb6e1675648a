using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers with the new tournament in the tournament field.
    /// </summary>
    [API("tournament/claimPrice", description = "Claims the reward of a finished tournament")]
    public class RequestClaimTournamentPrice : Request<Tournament>
    {
        public long tournamentId { get; set; }
    }
}
