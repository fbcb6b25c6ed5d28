// Stands in for JsonFx.Json (the JsonFx JSON library the scripts use): JsonReader and JsonWriter
// hand the work on to Newtonsoft.Json. Public fields and properties map by name; target classes
// may be non-public (nested private classes) and may have non-public constructors.
using System;
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor
		};

		public static T Deserialize<T>(string value)
		{
			return (T)Deserialize(value, typeof(T));
		}

		// As JsonFx does, an empty input gives the default value instead of an error.
		public static object Deserialize(string value, Type type)
		{
			if (string.IsNullOrEmpty(value))
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			return JsonConvert.DeserializeObject(value, type, Settings);
		}
	}

	public class JsonWriter
	{
		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, JsonReader.Settings);
		}
	}
}
