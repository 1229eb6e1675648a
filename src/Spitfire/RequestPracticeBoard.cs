using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// game.language picks the letters.
    /// </summary>
    [API("game/ruzzle/practiceBoard", description = "Gets a new board to practice on")]
    public class RequestPracticeBoard : Request<GameBoard>
    {
        public Game game { get; set; }
    }
}
