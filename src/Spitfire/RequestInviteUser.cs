using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// The friend gets a team invite in the invites list.
    /// </summary>
    [API("team/inviteUser", description = "Invites a friend to the player's team")]
    public class RequestInviteUser : Request<TeamResult>
    {
        public long friendId { get; set; }
    }
}
