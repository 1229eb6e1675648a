namespace Spitfire
{
    /// <summary>
    /// Features that unlock by level or are sold in the shop. A feature's name is also the name of
    /// the product that sells it and of the inventory item that owning it adds.
    /// </summary>
    public enum GameFeature
    {
        Unknown,
        Premium,
        AllWords,
        AvatarPack1,
        StatsPack1,
        Replay,
        Wallpapers,
        TeamPlay,
        Tournaments,
        RuzzleRemoveAds,
        RuzzleCoinStack1,
        RuzzleCoinStack2,
        RuzzleCoinStack3,
        RuzzleCoinStack4,
        RuzzleCoinStack5,
        RefillInk,
        InkBottleUpgrade,
        InkBottleUpgrade1,
        InkBottleUpgrade2,
        InkBottleUpgrade3,
        InkBottleUpgrade4,
        TileUpgrade,
        TileUpgrade1,
        TileUpgrade2,
        TileUpgrade3,
        TileUpgrade4,
        TileUpgrade5,
        WidgetSpeedometer1,
        WidgetEqualizerSpeedometer,
        WidgetGhostScore,
        WidgetWordCount
    }
}
