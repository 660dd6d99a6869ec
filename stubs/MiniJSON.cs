// Stands in for the MiniJSON drop-in source: hands on to System.Text.Json. Objects decode to
// Hashtable, arrays to ArrayList, numbers to double; jsonDecode gives null for text that is not JSON.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public static class MiniJSON {

	public static object jsonDecode(string json) {
		try {
			using(JsonDocument doc = JsonDocument.Parse(json)) {
				return Decode(doc.RootElement);
			}
		} catch(JsonException) {
			return null;
		}
	}

	public static string jsonEncode(object json) {
		using(MemoryStream ms = new MemoryStream()) {
			using(Utf8JsonWriter w = new Utf8JsonWriter(ms)) {
				Encode(w, json);
			}
			return Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	static object Decode(JsonElement e) {
		switch(e.ValueKind) {
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach(JsonProperty p in e.EnumerateObject()) {
					h[p.Name] = Decode(p.Value);
				}
				return h;
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach(JsonElement item in e.EnumerateArray()) {
					a.Add(Decode(item));
				}
				return a;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	static void Encode(Utf8JsonWriter w, object value) {
		if(value == null) {
			w.WriteNullValue();
		} else if(value is string || value is char) {
			w.WriteStringValue(value.ToString());
		} else if(value is bool) {
			w.WriteBooleanValue((bool) value);
		} else if(value is IDictionary) {
			w.WriteStartObject();
			foreach(DictionaryEntry entry in (IDictionary) value) {
				w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				Encode(w, entry.Value);
			}
			w.WriteEndObject();
		} else if(value is IList) {
			w.WriteStartArray();
			foreach(object item in (IList) value) {
				Encode(w, item);
			}
			w.WriteEndArray();
		} else if(value is float) {
			w.WriteNumberValue((float) value);
		} else if(value is double) {
			w.WriteNumberValue((double) value);
		} else if(value is decimal) {
			w.WriteNumberValue((decimal) value);
		} else if(value is IConvertible && !(value is DateTime)) {
			w.WriteNumberValue(Convert.ToDecimal(value, CultureInfo.InvariantCulture));
		} else {
			w.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
		}
	}
}
