/*
 * A plain string key/value pair, used as one tracking entry in Request.tracks.
 */
namespace DavinciConnector {

    public class KeyValue {
        public string key { get; set; }

        public string value { get; set; }
    }
}
