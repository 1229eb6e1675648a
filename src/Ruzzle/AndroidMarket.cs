namespace Ruzzle
{
    /// <summary>
    /// The store an Android build is published in; its name is part of the ad config key.
    /// </summary>
    public enum AndroidMarket
    {
        google,
        amazon,
    }
}
