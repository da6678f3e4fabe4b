// Stand-in for MiniJSON's Json (MiniJSON): JSON text to and from Dictionary<string, object> / List<object> / values, by Newtonsoft.Json.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, integers long, other numbers double; null for bad text.
		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				JsonTextReader reader = new JsonTextReader(new StringReader(json));
				reader.DateParseHandling = DateParseHandling.None;
				return ToObject(JToken.ReadFrom(reader));
			}
			catch (JsonException)
			{
				return null;
			}
		}

		// Dictionaries become objects, other collections arrays; strings, bools and numbers stay; anything else is written as its ToString().
		public static string Serialize(object obj)
		{
			return ToToken(obj).ToString(Formatting.None);
		}

		private static JToken ToToken(object obj)
		{
			if (obj == null)
				return JValue.CreateNull();
			if (obj is string || obj is bool || obj is decimal || (obj.GetType().IsPrimitive && !(obj is char)))
				return new JValue(obj);
			IDictionary dict = obj as IDictionary;
			if (dict != null)
			{
				JObject o = new JObject();
				foreach (DictionaryEntry e in dict)
					o[e.Key.ToString()] = ToToken(e.Value);
				return o;
			}
			IEnumerable list = obj as IEnumerable;
			if (list != null)
			{
				JArray a = new JArray();
				foreach (object v in list)
					a.Add(ToToken(v));
				return a;
			}
			return new JValue(obj.ToString());
		}

		private static object ToObject(JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties())
					dict[p.Name] = ToObject(p.Value);
				return dict;
			case JTokenType.Array:
				List<object> list = new List<object>();
				foreach (JToken t in (JArray)token)
					list.Add(ToObject(t));
				return list;
			case JTokenType.Integer:
				return (long)token;
			case JTokenType.Float:
				return (double)token;
			case JTokenType.Boolean:
				return (bool)token;
			case JTokenType.String:
				return (string)token;
			default:
				return null;
			}
		}
	}
}
