/*
 * Read-only Json.NET converters that accept either a JSON array or a single value for list
 * properties, turning a lone value into a one-item list. SingleOrArrayConverter<T> handles exactly
 * List<T> and maps JSON null to null. SingleOrArrayConverterGlobal handles any constructed List<>
 * and builds the list through reflection. CanWrite is false, so Json.NET writes these lists with
 * its default handling.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DavinciConnector {
    public class SingleOrArrayConverter<T> : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return objectType == typeof(List<T>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer) {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Null) {
                return null;
            }
            if (token.Type == JTokenType.Array) {
                // For example, ["a","b"] yields two items, while a lone "a" yields the list ["a"].
                return token.ToObject<List<T>>();
            }
            var l = new List<T>();
            l.Add(token.ToObject<T>());
            return l;
        }

        public override bool CanWrite {
            get { return false; }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            throw new NotSupportedException();
        }
    }

    public class StringSingleOrArrayConverter : SingleOrArrayConverter<string> {
    }

    public class SingleOrArrayConverterGlobal : JsonConverter {

        private Dictionary<Type, MethodInfo> methodCache = new Dictionary<Type, MethodInfo>();

        private Type listType;

        public SingleOrArrayConverterGlobal() {
            listType = typeof(List<>);
        }
        public override bool CanConvert(Type objectType) {
            // Matches any constructed type whose generic definition is List<>, such as List<int>;
            // other generic collections are not matched.
            return objectType.IsGenericType && objectType.GetGenericTypeDefinition().IsAssignableFrom(listType);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            var t = objectType.GetGenericArguments()[0];

            var genericType = listType.MakeGenericType(t);
            var l = (System.Collections.IList)Activator.CreateInstance(genericType);

            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Array) {
                using (JTokenReader jReader = new JTokenReader(token))
                    serializer.Populate(jReader, l);
                return l;
            }
            else {
                using (JTokenReader jReader = new JTokenReader(token)) {
                    MethodInfo methodInfo;
                    // The Add method is looked up once per element type and then reused from the
                    // cache.
                    if (!this.methodCache.TryGetValue(t, out methodInfo)) {
                        methodInfo = genericType.GetMethod("Add");
                        this.methodCache[t] = methodInfo;
                    }
                    methodInfo.Invoke(l, new object[] { serializer.Deserialize(jReader, t) });
                    return l;
                }
            }
        }
        public override bool CanWrite {
            get { return false; }
        }
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            throw new NotSupportedException();
        }
    }
}
