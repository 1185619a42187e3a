// Replacement for SimpleJSON (JSON.Parse and JSONNode as the game reads them): parsing is handed to System.Text.Json.
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		// Null for empty or malformed text.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(aJSON))
					return new JSONNode(document.RootElement.Clone());
			}
			catch (JsonException)
			{
				return null;
			}
		}
	}

	public class JSONNode
	{
		private readonly JsonElement element;

		internal JSONNode(JsonElement element)
		{
			this.element = element;
		}

		// Items of an array, or values of an object.
		public int Count
		{
			get
			{
				if (element.ValueKind == JsonValueKind.Array) return element.GetArrayLength();
				if (element.ValueKind == JsonValueKind.Object) return element.EnumerateObject().Count();
				return 0;
			}
		}

		public JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= Count) return null;
				if (element.ValueKind == JsonValueKind.Array) return new JSONNode(element[aIndex]);
				return new JSONNode(element.EnumerateObject().ElementAt(aIndex).Value);
			}
		}

		// A string's text, a number's or literal's text, "" for an array or object.
		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.String: return element.GetString();
					case JsonValueKind.Array:
					case JsonValueKind.Object: return "";
					default: return element.GetRawText();
				}
			}
		}

		public override string ToString()
		{
			return element.GetRawText();
		}
	}
}
