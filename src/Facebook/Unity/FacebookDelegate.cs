/*
 * Generic callback for SDK calls, limited to IResult types so handlers receive typed results.
 */
namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
