/*
 * Fluent builder of tracking key/value strings, created only through Create; Request.TrackVars
 * copies its entries one by one. The non-string Add overloads format values with the invariant
 * culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace DavinciConnector {
    public class TrackVars {

        private Dictionary<string, string> backingMap = new Dictionary<string, string>();

        private TrackVars() {
        }

        public Dictionary<string, string> BackingMap {
            get {
                return this.backingMap;
            }
        }

        public TrackVars Add(string key, string value) {
            // Dictionary.Add throws an ArgumentException on a repeated key, whereas
            // Request.TrackVar replaces the earlier value.
            this.backingMap.Add(key, value);
            return this;
        }

        public TrackVars Add(string key, bool value) {
            this.Add(key, value.ToString(CultureInfo.InvariantCulture));
            return this;
        }

        public TrackVars Add(string key, decimal value) {
            this.Add(key, value.ToString(CultureInfo.InvariantCulture));
            return this;
        }

        public TrackVars Add(string key, double value) {
            this.Add(key, value.ToString(CultureInfo.InvariantCulture));
            return this;
        }

        public static TrackVars Create() {
            return new TrackVars();
        }

    }
}
