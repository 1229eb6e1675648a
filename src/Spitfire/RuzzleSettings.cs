/*
 * Extends the shared settings response with notifications, each a time and a type string, and lets
 * the JSON send either one notification object or an array.
 */
using UnityEngine;
using System.Collections.Generic;

using DavinciConnector;

namespace Spitfire
{
    public class RuzzleSettings : Settings
    {
        public RuzzleSettings() {}
    
        [Newtonsoft.Json.JsonConverter( typeof( NotificationSingleOrArrayConverter ) )]
        public List<Notification> notifications { get; set; }

        public class Notification
        {
            public Notification() {}
        
            public int    time  { get; set; }
            public string type  { get; set; }   
        }   

        
        /// <summary>
        /// A concrete, non-generic subclass, so that the attribute on notifications can name it.
        /// </summary>
        public class  NotificationSingleOrArrayConverter : SingleOrArrayConverter<RuzzleSettings.Notification> {}   
    }
}
