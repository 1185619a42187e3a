// Replacement for the JSONObject plug-in (Create from text or from a string dictionary, ToDictionary, Print as the game
// uses them): parsing and printing are handed to System.Text.Json.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	private static readonly JsonSerializerOptions compactOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	private static readonly JsonSerializerOptions prettyOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

	// The object's fields with their string, number or literal values; null when the text is not a JSON object.
	private readonly Dictionary<string, string> fields;

	private JSONObject(Dictionary<string, string> fields)
	{
		this.fields = fields;
	}

	public static JSONObject Create(string val)
	{
		if (string.IsNullOrWhiteSpace(val))
			return new JSONObject(null);
		try
		{
			using (JsonDocument document = JsonDocument.Parse(val))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
					return new JSONObject(null);
				Dictionary<string, string> fields = new Dictionary<string, string>();
				foreach (JsonProperty property in document.RootElement.EnumerateObject())
				{
					switch (property.Value.ValueKind)
					{
						case JsonValueKind.String: fields[property.Name] = property.Value.GetString(); break;
						case JsonValueKind.Number:
						case JsonValueKind.True:
						case JsonValueKind.False: fields[property.Name] = property.Value.GetRawText(); break;
					}
				}
				return new JSONObject(fields);
			}
		}
		catch (JsonException)
		{
			return new JSONObject(null);
		}
	}

	public static JSONObject Create(Dictionary<string, string> dic)
	{
		return new JSONObject(new Dictionary<string, string>(dic));
	}

	// Nested objects, arrays and nulls are left out.
	public Dictionary<string, string> ToDictionary()
	{
		return fields == null ? null : new Dictionary<string, string>(fields);
	}

	public string Print(bool pretty = false)
	{
		if (fields == null)
			return "null";
		return JsonSerializer.Serialize(fields, pretty ? prettyOptions : compactOptions);
	}
}
