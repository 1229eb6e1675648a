/*
 * Stand-in for the Facebook SDK's ResultContainer: a raw JSON answer and its parsed dictionary.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;
    using Facebook.MiniJSON;

    internal class ResultContainer
    {
        public ResultContainer(string rawResult)
        {
            this.RawResult = rawResult;
            this.ResultDictionary = string.IsNullOrEmpty(rawResult) ? null : Json.Deserialize(rawResult) as Dictionary<string, object>;
        }

        public string RawResult { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }
    }
}
