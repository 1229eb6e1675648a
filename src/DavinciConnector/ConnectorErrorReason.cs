/*
 * Categories of connector failure: lost network, an unreachable executor or server, local
 * serialization or deserialization trouble, and HTTP statuses outside success.
 */
namespace DavinciConnector
{
    /// <summary>
    /// enum to specify what went wrong in the connector.
    /// </summary>
    public enum ConnectorErrorReason
    {
        ConnectionLost, // network error
        ConnectionNotFound, // HTTP Executor broken or server gone
        SerializationError, // serialization issue in the connector itself
        DeserializationError, // serialization issue in the connector itself
        InvalidHTTPStatusCode // 404 or 500 for example
    }
}
