/*
 * Read-only Json.NET converter for types that Davinci.HasTypeTransition accepts; it deserializes
 * the JSON as the type returned by Davinci.TypeTransition instead of the declared type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DavinciConnector {
	public class TypeTransitionConverter : JsonConverter {
		public override bool CanConvert(Type objectType) {
			return Davinci.HasTypeTransition(objectType);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
			JsonSerializer serializer) {

			JToken token = JToken.Load(reader);
			// Loading the value into a JToken first lets a new reader replay it for the
			// replacement type.
			using (JTokenReader jReader = new JTokenReader(token)) {
				return serializer.Deserialize(jReader, Davinci.TypeTransition(objectType));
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
