/*
 * Callback signatures: typed receivers get a Response subtype plus an Error, while the internal
 * receiver gets the raw body string.
 */
namespace DavinciConnector
{
    using System;

    public delegate void FuncVoid();

    public delegate void RequestReceiver<T>(T response, Error error) where T : Response;

    public delegate void ResponseListener(Type request, Response response);

    internal delegate void InternalRequestReceiver(string responseBody, Error error);
}
