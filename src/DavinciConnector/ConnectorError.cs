/*
 * Client-side error that adds a ConnectorErrorReason to the Error message; the reason can be set
 * only in the constructor.
 */
namespace DavinciConnector {
    public class ConnectorError : Error {
        public ConnectorError(string message, ConnectorErrorReason reason):base(message) {
            this.Reason = reason;
        }

        public ConnectorErrorReason Reason {
            get;
            private set;
        }
    }
}
