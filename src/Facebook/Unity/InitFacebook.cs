namespace Facebook.Unity
{
    /// <summary>
    /// Provides the delegate for the native and managed implementers of the SDK.
    /// </summary>
    public delegate void InitDelegate();
}
