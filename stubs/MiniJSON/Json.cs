// Stand-in for the MiniJSON script library (Calvin Rien's MiniJSON.Json): the same Deserialize/Serialize
// surface, handing on to System.Text.Json. Objects are Dictionary<string, object>, arrays List<object>,
// whole numbers long, other numbers double; invalid JSON gives null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) dict[p.Name] = Read(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (var x in e.EnumerateArray()) list.Add(Read(x));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					// An exponent such as 1e3 gives the double 1000 here, while MiniJSON reads a
					// number with no point as a long and gets 0.
					return e.GetRawText().IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			var stream = new MemoryStream();
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w, obj);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case char c: w.WriteStringValue(c.ToString()); break;
				case IDictionary d:
					w.WriteStartObject();
					foreach (DictionaryEntry en in d) { w.WritePropertyName(en.Key.ToString()); Write(w, en.Value); }
					w.WriteEndObject();
					break;
				// Any enumerable becomes an array here, while MiniJSON takes only IList and writes
				// other collections as their ToString text.
				case IEnumerable list:
					w.WriteStartArray();
					foreach (var x in list) Write(w, x);
					w.WriteEndArray();
					break;
				case float f: w.WriteNumberValue(f); break;
				case double db: w.WriteNumberValue(db); break;
				case decimal m: w.WriteNumberValue(m); break;
				case ulong u: w.WriteNumberValue(u); break;
				case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _:
					w.WriteNumberValue(Convert.ToInt64(v)); break;
				default: w.WriteStringValue(v.ToString()); break;
			}
		}
	}
}
