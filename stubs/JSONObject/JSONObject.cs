// Stand-in for JSONObject (Defective Studios): a JSON value tree, parsed and written by Newtonsoft.Json.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	private enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	private Type type;
	private List<string> keys = new List<string>();
	public List<JSONObject> list = new List<JSONObject>();
	public string str;
	public float n;
	public bool b;

	// Text of a number as written, so ToDictionary hands back the exact digits.
	private string numberText;

	public JSONObject(string text)
	{
		JToken token;
		try
		{
			JsonTextReader reader = new JsonTextReader(new StringReader(text ?? ""));
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Decimal;
			token = JToken.ReadFrom(reader);
		}
		catch (JsonException)
		{
			token = null;
		}
		Fill(token);
	}

	private JSONObject(JToken token)
	{
		Fill(token);
	}

	private void Fill(JToken token)
	{
		if (token == null)
		{
			type = Type.NULL;
			return;
		}
		switch (token.Type)
		{
		case JTokenType.Object:
			type = Type.OBJECT;
			foreach (JProperty p in ((JObject)token).Properties())
			{
				keys.Add(p.Name);
				list.Add(new JSONObject(p.Value));
			}
			break;
		case JTokenType.Array:
			type = Type.ARRAY;
			foreach (JToken t in (JArray)token)
				list.Add(new JSONObject(t));
			break;
		case JTokenType.Integer:
		case JTokenType.Float:
			type = Type.NUMBER;
			numberText = token.ToString(Formatting.None);
			n = float.Parse(numberText, NumberStyles.Float, CultureInfo.InvariantCulture);
			break;
		case JTokenType.Boolean:
			type = Type.BOOL;
			b = (bool)token;
			break;
		case JTokenType.Null:
		case JTokenType.Undefined:
			type = Type.NULL;
			break;
		default:
			type = Type.STRING;
			str = (string)token;
			break;
		}
	}

	public JSONObject this[int index]
	{
		get { return list[index]; }
	}

	// The value of the named field of an object, or null when the object has no such field.
	public JSONObject GetField(string name)
	{
		int i = keys.IndexOf(name);
		return i >= 0 ? list[i] : null;
	}

	// The fields of an object as text (strings as they are, other values as JSON); null unless this is an object.
	public Dictionary<string, string> ToDictionary()
	{
		if (type != Type.OBJECT)
			return null;
		Dictionary<string, string> result = new Dictionary<string, string>();
		for (int i = 0; i < keys.Count; i++)
			result[keys[i]] = list[i].type == Type.STRING ? list[i].str : list[i].ToString();
		return result;
	}

	public override string ToString()
	{
		return ToToken().ToString(Formatting.None);
	}

	private JToken ToToken()
	{
		switch (type)
		{
		case Type.OBJECT:
			JObject o = new JObject();
			for (int i = 0; i < keys.Count; i++)
				o[keys[i]] = list[i].ToToken();
			return o;
		case Type.ARRAY:
			JArray a = new JArray();
			foreach (JSONObject v in list)
				a.Add(v.ToToken());
			return a;
		case Type.STRING:
			return new JValue(str);
		case Type.NUMBER:
			return numberText != null ? JToken.Parse(numberText) : new JValue(n);
		case Type.BOOL:
			return new JValue(b);
		default:
			return JValue.CreateNull();
		}
	}
}
