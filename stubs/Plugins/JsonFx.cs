// Stand-in for JsonFx (JsonFx.Json's JsonReader and JsonWriter): hands on to Newtonsoft.Json (public fields and properties, dictionaries, enums as numbers).
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public static class JsonReader
	{
		public static T Deserialize<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}

	public static class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value); }
	}
}
