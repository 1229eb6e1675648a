/*
 * Stand-in for Facebook.MiniJSON over Newtonsoft.Json: Deserialize gives the MiniJSON shapes
 * (Dictionary<string, object>, List<object>, string, long, double, bool, null), or null for text
 * that is not JSON; Serialize writes any such value as JSON.
 */
namespace Facebook.MiniJSON
{
    using System.Collections.Generic;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public static class Json
    {
        private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                return Plain(JsonConvert.DeserializeObject<JToken>(json, s_settings));
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            // Objects that are not dictionaries, lists, strings, numbers or bools are written with
            // their public members, where MiniJSON writes their ToString text.
            return JsonConvert.SerializeObject(obj);
        }

        private static object Plain(JToken token)
        {
            if (token == null)
            {
                return null;
            }
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ((JObject)token).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JTokenType.Array:
                    return token.Select(Plain).ToList();
                case JTokenType.Integer:
                    object number = ((JValue)token).Value;
                    return number is long ? number : (object)(double)(System.Numerics.BigInteger)number;
                case JTokenType.Float:
                    return token.Value<double>();
                case JTokenType.Boolean:
                    return token.Value<bool>();
                case JTokenType.Null:
                    return null;
                default:
                    return token.Value<string>();
            }
        }
    }
}
