/*
 * Result contracts for Facebook SDK calls. Every result exposes error text, cancellation, the raw
 * response and its dictionary form. Each call type adds its own fields, such as request IDs,
 * access tokens, post IDs or app-link URLs.
 */
namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }

        /// <summary>
        /// Cancellation is reported apart from the Error text, so callers check both.
        /// </summary>
        bool Cancelled { get; }
    }

    public interface IAppRequestResult : IResult
    {
        String RequestID { get; }

        IEnumerable<String> To { get; }
    }

    public interface IShareResult : IResult
    {
        String PostId { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        IList<Object> ResultList { get; }

        UnityEngine.Texture2D Texture { get; }
    }

    public interface IAppLinkResult : IResult
    {
        String Url { get; }

        String TargetUrl { get; }

        String Ref { get; }

        IDictionary<string, object> Extras { get; }
    }

    public interface IGroupCreateResult : IResult
    {
        String GroupId { get; }
    }

    /// <summary>
    /// Internal-only result that also carries a callback ID.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        String CallbackId { get; }
    }

    public interface IPayResult : IResult
    {
        /// <summary>
        /// Payment results add a 64-bit numeric error code alongside the Error string.
        /// </summary>
        Int64 ErrorCode { get; }
    }
}
