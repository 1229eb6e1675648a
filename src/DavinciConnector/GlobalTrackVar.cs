/*
 * A named tracking value whose Value is read through a getter delegate on every access. The object
 * constructor wraps a fixed value in such a delegate, so both forms behave alike to callers.
 */
using System;

namespace DavinciConnector {
    public class GlobalTrackVar {

        private Func<object> valueGetter;

        public GlobalTrackVar(string key, Func<object> valueGetter) {
            Key = key;
            this.valueGetter = valueGetter;
        }

        public GlobalTrackVar(string key, object value) {
            Key = key;
            this.valueGetter = delegate() {
                return value;
            };
        }

        public string Key { get; private set; }

        public object Value {
            get {
                return valueGetter();
            }
        }
    }
}
