using DavinciConnector;

namespace Spitfire
{
    /// <summary>
    /// Analytics: GUI events and custom events, sent to the server's events calls.
    /// </summary>
    public class DavinciEvents : Methods
    {
        /// <summary>
        /// The category is the header; the screen, the element and a value are the event's fields.
        /// </summary>
        public static void LogEvent(Event category, string screen, string element, string value = "")
        {
            QueueExecutor.QueueRequest(new RequestRegisterEvents
                {
                    header = category.ToString(),
                    events = new System.Collections.Generic.List<string> { screen, element, value }
                });
        }

        public static void LogEvent2(string eventName, TrackVars trackVars)
        {
            RequestRegisterCustomEvent request = new RequestRegisterCustomEvent { eventName = eventName };
            request.TrackVars(trackVars);
            QueueExecutor.QueueRequest(request);
        }
    }
}
