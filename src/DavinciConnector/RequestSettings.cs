/*
 * Request types for registering events and reading settings; the two event requests are marked
 * persisted and reply with a bare Response.
 */
using System.Collections.Generic;

namespace DavinciConnector
{
	[APIAttribute ("game/common/registerCustomEvent", description="Registers an custom event with the specified eventName, should be used with tracks.", persisted=true)]
	public class RequestRegisterCustomEvent : Request<Response> {
		public string eventName { get; set; }
		public RequestRegisterCustomEvent () : base()
		{
		}
	}

	[APIAttribute ("game/common/events", description="Register gui events. [GuiStartup, GuiShown, GuiInteraction, GuiLeft, GuiError]", persisted=true)]
	public class RequestRegisterEvents : Request<Response> {
		public string header { get; set; }
		public List<string> events { get; set; }
		public RequestRegisterEvents () : base()
		{
		}
	}

	[APIAttribute ("game/common/settings", description="Gets the settings from the server.")]
	public class RequestSettings : Request<Settings> {
		public string adConfigId { get; set; }
		public User user { get; set; }
		public RequestSettings () : base() 
		{
			// Starts with an empty User so the serialized request carries a user object even when
			// the caller sets none.
			user = new User();
		}
	}
}
