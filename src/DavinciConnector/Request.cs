/*
 * Typed request base that carries user, application, device and session fields plus a list of
 * tracking key/value pairs; the type argument links each request to its response type. The
 * TrackVar overloads format values with the invariant culture and replace any entry with the same
 * key. AddGlobalTrackVar adds only when the key is missing, so values set on the request win over
 * globals. GetAttribute reads the APIAttribute on the concrete request class.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace DavinciConnector {
    public class Request<T> where T : Response {
        public long userId { get; set; }

        public int applicationId { get; set; }

        public string applicationKey { get; set; }

        /// <summary>
        /// This is milliseconds since epoch as a string.
        /// </summary>
        public string timestamp { get; set; }

        public string localTimestamp { get; set; }

        public string version { get; set; }

        public string session { get; set; }

        public string ticket { get; set; }

        public string platform { get; set; }

        public string locale { get; set; }

        public bool premium { get; set; }

        public string deviceModel { get; set; }

        public string osVersion { get; set; }

        public List<KeyValue> tracks { get; set; }

        /// <summary>
        /// Creates the list on first use; tracks itself stays null until a track is added.
        /// </summary>
        private List<KeyValue> getTracks() {
            if (tracks == null) {
                tracks = new List<KeyValue>();
            }
            return tracks;
        }

        public Request<T> TrackVar(string key, string value) {
            var list = getTracks();
            // Removes every entry with this key, stepping i back after each removal so the item
            // that shifted into place is checked too. For example, keys [a, b, a] with key a leave
            // [b], and then the new a is appended.
            for (int i = 0; i < list.Count; i++) {
                if (list[i].key.Equals(key)) {
                    list.RemoveAt(i);
                    i--;
                }
            }
            list.Add(new KeyValue() {
                key = key,
                value = value
            });
            return this;
        }

        public Request<T> TrackVar(string key, bool value) {
            // A bool becomes "True" or "False"; decimals and doubles always use a dot separator,
            // whatever the device culture.
            return TrackVar(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public Request<T> TrackVar(string key, decimal value) {
            return TrackVar(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public Request<T> TrackVar(string key, double value) {
            return TrackVar(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public Request<T> TrackVars(TrackVars trackArgs) {
            foreach (KeyValuePair<string, string> pair in trackArgs.BackingMap) {
                this.TrackVar(pair.Key, pair.Value);
            }
            return this;
        }

        public void AddGlobalTrackVar(GlobalTrackVar globalTrackVar) {
            List<KeyValue> trackVars = getTracks();
            foreach (KeyValue keyValue in trackVars) {
                if (keyValue.key.Equals(globalTrackVar.Key)) {
                    return;
                }
            }

            string value;
            // The getter runs twice here, once for the type test and once for formatting;
            // IConvertible values such as numbers and dates are formatted with the invariant
            // culture.
            if (globalTrackVar.Value is IConvertible) {
                value = ((IConvertible)globalTrackVar.Value).ToString(CultureInfo.InvariantCulture);
            }
            else {
                value = globalTrackVar.Value.ToString();
            }

            trackVars.Add(new KeyValue() {
                key = globalTrackVar.Key,
                value = value
            });
        }

        public APIAttribute GetAttribute() {
            // Throws when the runtime class has no APIAttribute, because index 0 of an empty array
            // is read; attributes inherited from base classes are not considered.
            return (APIAttribute)(base.GetType().GetCustomAttributes(typeof(APIAttribute), false)[0]);
        }
    }

}
