namespace Spitfire
{
    /// <summary>
    /// Values of Game.state. The server sends state as an int; 2 marks a finished game.
    /// </summary>
    public static class GameState
    {
        public const int RUNNING  = 1;
        public const int FINISHED = 2;
        public const int RESIGNED = 3;
    }

    public enum TournamentState
    {
        Running  = 1,
        Finished = 2
    }

    public enum GameType
    {
        HeadToHead = 0
    }

    /// <summary>
    /// Category of a GUI event sent to the server's events call.
    /// </summary>
    public enum Event
    {
        GuiStartup,
        GuiShown,
        GuiInteraction,
        GuiLeft,
        GuiError
    }
}
