// Stand-in for the JSON decoder plug-in: JsonSerializer.Decode<T> reads JSON (through System.Text.Json)
// into objects → Hashtable, arrays → ArrayList, integers → int (long when too big), other numbers →
// double, strings → string, true/false → bool, null → null. Text that is not JSON, or not a T, gives null.
using System.Collections;
using System.Text.Json;

public static class JsonSerializer
{
	public static T Decode<T>(string json)
	{
		if (string.IsNullOrEmpty(json)) return default(T);
		object value;
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
				value = Convert(doc.RootElement);
		}
		catch (JsonException)
		{
			return default(T);
		}
		return value is T ? (T)value : default(T);
	}

	private static object Convert(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
				return list;
			case JsonValueKind.Number:
				int i;
				long l;
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
