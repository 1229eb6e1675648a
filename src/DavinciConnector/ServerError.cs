/*
 * Error built from a server error reply, keeping the server's message and description as separate
 * properties.
 */
namespace DavinciConnector {
	public class ServerError : Error {
		/// <summary>
		/// Known server message strings that callers can compare with ServerMessage.
		/// </summary>
		public const string WRONG_PASSWORD = "wrong password";
		public const string UNKOWN_USERNAME = "unknown username";
		public const string USER_ALREADY_EXIST = "user already exists";
		public const string FORCE_UPGRADE = "force upgrade";
		public const string INTERNAL_ERROR = "internal error";
		public const string WRONG_USER = "wrong user";
		public const string USER_NOT_FOUND = "user_not_found";
		public const string INVALID_RECEIPT = "invalid receipt";
		public const string ENTITY_NOT_FOUND = "entity not found";
		public const string USER_HAS_NO_EMAIL = "user_has_no_email";
		public const string SENDING_EMAIL_FAILED = "cannot_send_mail";
		public const string INVALID_TEAMNAME = "invalid teamname";

		/// <summary>
		/// For message "wrong password" and description "x", Message reads: Server returned an
		/// error "wrong password" with description "x".
		/// </summary>
		internal ServerError (ServerErrorResponse response) : base("Server returned an error \"" + response.message + "\" with description \"" + response.description + "\"") {
			ServerMessage = response.message;
			ServerDescription = response.description;
		}
		
		public string ServerMessage {
			get;
			private set;
		}
		public string ServerDescription {
			get;
			private set;
		}

		/// <summary>
		/// Shape of the error JSON parsed by Davinci.DeserializeErrorResponse.
		/// </summary>
		internal class ServerErrorResponse {
			public ServerErrorResponse () {}

			public string message { get; set; }
			public string description { get; set; }
		}
	}
}
