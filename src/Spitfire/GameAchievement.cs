namespace Spitfire
{
    /// <summary>
    /// One key per achievement; its tiers share the key. The server names them as strings; the
    /// int values are the rows of the achievement list (NOTNOW is row 16).
    /// </summary>
    public enum GameAchievement
    {
        Unknown,
        BOOKWORM,
        CHALLENGE,
        CHECKMATE,
        CLOSECALL,
        DABOMB,
        DICTIONARY,
        DISTANCE,
        FANTASTICFOUR,
        FRIENDLY,
        GLOBETROTTER,
        HOOKED,
        JUGGERNAUT,
        LEMON,
        NOLIMIT,
        NOOB,
        NOTNOW,
        ONFIRE,
        SPEEDSTER,
        SWEETSIXTEEN,
        TIE,
        TOPNOTCH,
        ULTIMATE,
        UNDERDOG
    }
}
