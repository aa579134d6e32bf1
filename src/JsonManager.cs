using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

/// <summary>
/// Reads and writes the JSON of socket packets, web API answers and data tables. Read types values as
/// the scripts cast them: an object is a Dictionary, an array of objects a Dictionary array, an array of
/// strings a string array, an array of those arrays a jagged array; other values stay plain.
/// </summary>
public static class JsonManager
{
	public static Dictionary<string, object> Read(string json)
	{
		return Value(JsonDocument.Parse(json).RootElement) as Dictionary<string, object>;
	}

	public static string Write(object data)
	{
		return JsonSerializer.Serialize(data);
	}

	private static object Value(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				return element.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value));
			case JsonValueKind.Array:
				object[] items = element.EnumerateArray().Select(Value).ToArray();
				if (items.All(i => i is Dictionary<string, object>))
					return items.Cast<Dictionary<string, object>>().ToArray();
				if (items.All(i => i is string))
					return items.Cast<string>().ToArray();
				if (items.All(i => i is Dictionary<string, object>[]))
					return items.Cast<Dictionary<string, object>[]>().ToArray();
				if (items.All(i => i is string[]))
					return items.Cast<string[]>().ToArray();
				return items;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long number;
				if (element.TryGetInt64(out number))
					return number;
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
