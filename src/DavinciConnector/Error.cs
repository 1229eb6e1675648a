/*
 * Base error type holding a read-only message set at construction.
 */
namespace DavinciConnector {
	public class Error {
		public Error (string message) {
			this.Message = message;
		}

		public string Message {
			get;
			private set;
		}
	}
}
