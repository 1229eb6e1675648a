/*
 * Stand-in for the Facebook SDK's MethodArguments: named call arguments written out as JSON.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;
    using Facebook.MiniJSON;

    public class MethodArguments
    {
        private IDictionary<string, object> arguments = new Dictionary<string, object>();

        public void AddPrimative<T>(string argumentName, T value) where T : struct
        {
            this.arguments[argumentName] = value;
        }

        public string ToJsonString()
        {
            return Json.Serialize(this.arguments);
        }
    }
}
