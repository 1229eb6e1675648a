/*
 * Request types for the user endpoints. Every one except RequestFacebookUsersById replies with a
 * SessionUser and sends the user as a SessionUser, so one type carries credentials, session and
 * device fields. None of them sets persisted in its attribute.
 */
using System.Collections.Generic;

namespace DavinciConnector
{
	[APIAttribute ("user/autoRegister", description="Auto registers a new user.")]
	public class RequestAutoRegister : Request<SessionUser> {
		public SessionUser user { get; set; }
		public bool applicationSpecific { get; set; }
		public bool userTransfer { get; set; }
		public RequestAutoRegister () : base () { }
	}

	[APIAttribute ("user/device", description="Checks if the user have registered a device that we can use.")]
	public class RequestDeviceLogin : Request<SessionUser> {
		public SessionUser user { get; set; }
		public string advertisingId { get; set; }
		public RequestDeviceLogin () : base () { }
	}
	
	[APIAttribute ("user/login", description="Logins the user.")]
	public class RequestLogin : Request<SessionUser> {
		public SessionUser user { get; set; }
		public string advertisingId { get; set; }
		public RequestLogin () : base () { }
	}

	[APIAttribute ("user/loginFacebookUser", description="Logins a facebook user.")]
	public class RequestFacebookLogin : Request<SessionUser> {
		public SessionUser user { get; set; }
		public string advertisingId { get; set; }
		public RequestFacebookLogin () : base () { }
	}
	
	[APIAttribute ("user/register", description="Logins a facebook user.")]
	public class RequestRegister : Request<SessionUser> {
		public SessionUser user { get; set; }
		public string advertisingId { get; set; }
		public RequestRegister () : base () { }
	}
	
	[APIAttribute ("user/resetPassword", description="Resets a users password.")]
	public class RequestResetPassword : Request<SessionUser> {
		public SessionUser user { get; set; }
		public RequestResetPassword () : base () { }
	}
	
	[APIAttribute ("user/updateUser", description="Updates the user")]
	public class RequestUpdateUser : Request<SessionUser> {
		/// <summary>
		/// This request and RequestUpdateUsername both send the whole SessionUser rather than
		/// single fields.
		/// </summary>
		public SessionUser user { get; set; }
		public RequestUpdateUser () : base () { }
	}

	[APIAttribute ("user/updateUsername", description="Updates the username for a user")]
	public class RequestUpdateUsername : Request<SessionUser> {
		public SessionUser user { get; set; }
		public RequestUpdateUsername () : base () { }
	}

	[APIAttribute ("user/registerPushId", description="registers a deviceToken (push id)")]
	public class RequestRegisterPushId : Request<SessionUser> {
		/// <summary>
		/// The push token travels in user.deviceToken, since this request has no other field.
		/// </summary>
		public SessionUser user { get; set; }

		public RequestRegisterPushId () : base () { }
	}

	[APIAttribute ("user/readUsersByFacebookIds", description="return all users that match the given facebook ids")]
	public class RequestFacebookUsersById : Request<UserList> {
		/// <summary>
		/// Replies with a UserList, whose users are plain User objects without session fields.
		/// </summary>
		public List<string> facebookIds { get; set; }

		public RequestFacebookUsersById () : base () { }
	}
}
