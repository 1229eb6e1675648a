/*
 * Abstracts the HTTP transport. An HttpExecutor takes a URL, raw body bytes and a header map, and
 * returns an HttpResponse. Its Done, Error and ErrorMessage members carry any failure back to the
 * caller instead of a thrown exception.
 */
namespace DavinciConnector
{
    using System.Collections.Generic;

    /// <summary>
    /// Expresses the possible ways in which an HTTPExecution can fail. Used
    /// so no exceptions are thrown on a thread.
    /// </summary>
    public interface HttpResponse
    {
        bool Done { get; }
        bool Error { get; }
        string ErrorMessage { get; }
        int Status { get; }
        byte[] Body { get; }
    }

    /// <summary>
    /// The interface for the HTTPExecutor. Implement this as you
    /// want to execute http requests.
    /// </summary>
    public interface HttpExecutor
    {
        HttpResponse Request(string url, byte[] body, Dictionary<string, string> headers);
    }
}
