/*
 * An untyped request whose payload lives in a string-keyed dictionary, exposed as JSON text; the
 * typed accessors read and write single entries in it. When the request is persisted only URI,
 * Persisted, Description and Json are serialized. Reloading restores the payload through the Json
 * setter, while RequestType and Queued come back at their defaults.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DavinciConnector {
    class RawRequest {
        [JsonIgnore]
        private Dictionary<string, object> requestData = new Dictionary<string, object>();

        public string URI { get; set; }

        public bool Persisted { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Setting Json replaces the whole dictionary, so any entries set earlier through the
        /// accessors are lost.
        /// </summary>
        public string Json {
            get {
                return JsonConvert.SerializeObject(requestData);
            }
            set {
                requestData = JsonConvert.DeserializeObject<Dictionary<string, object>>(value);
            }
        }

        [JsonIgnore]
        public Type RequestType { get; set; }

        [JsonIgnore]
        public bool Queued { get; set; }

        [JsonIgnore]
        public long userId {
            get {
                // Each getter throws KeyNotFoundException when its key is missing, and its cast
                // assumes the stored type. After a JSON round trip Json.NET stores whole numbers
                // as long, which this cast accepts.
                return (long)requestData["userId"];
            }
            set {
                requestData["userId"] = value;
            }
        }

        [JsonIgnore]
        public string timestamp {
            get {
                return (string)requestData["timestamp"];
            }
            set {
                requestData["timestamp"] = value;
            }
        }

        [JsonIgnore]
        public string localTimestamp {
            get {
                return (string)requestData["localTimestamp"];
            }
            set {
                requestData["localTimestamp"] = value;
            }
        }

        [JsonIgnore]
        public string session {
            get {
                return (string)requestData["session"];
            }
            set {
                requestData["session"] = value;
            }
        }

        [JsonIgnore]
        public string ticket {
            get {
                return (string)requestData["ticket"];
            }
            set {
                requestData["ticket"] = value;
            }
        }

        [JsonIgnore]
        public string version {
            get {
                return (string)requestData["version"];
            }
            set {
                requestData["version"] = value;
            }
        }
    }
}
