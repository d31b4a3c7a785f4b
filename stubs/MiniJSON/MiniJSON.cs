// Stand-in for MiniJSON (the Hashtable/ArrayList version), plain: hands on to Newtonsoft.Json; numbers decode as double.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON {
	// JSON text → Hashtable / ArrayList / double / string / bool / null; null when the text is not JSON.
	public static object jsonDecode(string json) {
		if (json == null) return null;
		try {
			using (JsonTextReader reader = new JsonTextReader(new StringReader(json))) {
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				JToken token = JToken.ReadFrom(reader);
				if (reader.Read()) return null;
				return Plain(token);
			}
		}
		catch (JsonException) { return null; }
	}

	static object Plain(JToken token) {
		switch (token.Type) {
			case JTokenType.Object:
				Hashtable table = new Hashtable();
				foreach (JProperty p in ((JObject)token).Properties()) table[p.Name] = Plain(p.Value);
				return table;
			case JTokenType.Array:
				ArrayList list = new ArrayList();
				foreach (JToken item in (JArray)token) list.Add(Plain(item));
				return list;
			case JTokenType.Integer:
			case JTokenType.Float:
				return (double)token;
			case JTokenType.Null:
				return null;
			default:
				return ((JValue)token).Value;
		}
	}

	// Hashtable / IDictionary / IList / number / string / bool / null → JSON text; null when it cannot be written.
	public static string jsonEncode(object json) {
		try { return JsonConvert.SerializeObject(json); }
		catch (JsonException) { return null; }
	}
}
