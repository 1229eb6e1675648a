using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Answers the settings with the game's notifications.
    /// </summary>
    [API("game/ruzzle/settings", description = "Gets the game's settings from the server")]
    public class RequestRuzzleSettings : Request<RuzzleSettings>
    {
        public string adConfigId { get; set; }
        public User user { get; set; }
    }
}
