// Stand-in for JsonFx (JsonFx.Json.JsonWriter, a JSON writer): hands on to System.Text.Json.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace JsonFx.Json
{
	public static class JsonWriter
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			IncludeFields = true,
		};

		public static string Serialize(object value)
		{
			return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), options);
		}
	}
}
