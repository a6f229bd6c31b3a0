// Stand-in for the JSONObject library: a JSON tree that parses (through System.Text.Json) and prints JSON text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type
	{
		NULL,
		STRING,
		NUMBER,
		OBJECT,
		ARRAY,
		BOOL,
	}

	private static readonly JsonSerializerOptions stringOptions = new JsonSerializerOptions
	{
		Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
	};

	public Type type = Type.NULL;
	public List<JSONObject> list;
	public List<string> keys;
	public string str;
	public float n;
	public bool useInt;
	public long i;
	public bool b;

	#region Construction

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
		{
			list = new List<JSONObject>();
		}
		if (t == Type.OBJECT)
		{
			keys = new List<string>();
		}
	}

	public JSONObject(float f)
	{
		type = Type.NUMBER;
		n = f;
	}

	public JSONObject(int value)
	{
		type = Type.NUMBER;
		useInt = true;
		i = value;
		n = value;
	}

	/// <summary>
	/// Parses JSON text; text that is not JSON gives a NULL object.
	/// </summary>
	public JSONObject(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(str))
			{
				Fill(document.RootElement);
			}
		}
		catch (JsonException)
		{
			type = Type.NULL;
			list = null;
			keys = null;
		}
	}

	private JSONObject(JsonElement element)
	{
		Fill(element);
	}

	private void Fill(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;

			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(new JSONObject(item));
				}
				break;

			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;

			case JsonValueKind.Number:
				type = Type.NUMBER;
				if (element.TryGetInt64(out i))
				{
					useInt = true;
					n = i;
				}
				else
				{
					n = (float)element.GetDouble();
				}
				break;

			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = element.GetBoolean();
				break;

			default:
				type = Type.NULL;
				break;
		}
	}

	#endregion

	#region Building

	/// <summary>
	/// Add works only on an object built as ARRAY or OBJECT, and AddField only on OBJECT. On other
	/// types, list or keys is null and the call throws, whereas the real library first turns the
	/// object into an array or object.
	/// </summary>
	public void Add(JSONObject obj)
	{
		list.Add(obj);
	}

	public void AddField(string name, JSONObject obj)
	{
		keys.Add(name);
		list.Add(obj);
	}

	public void AddField(string name, string val)
	{
		JSONObject obj = new JSONObject(Type.STRING);
		obj.str = val;
		AddField(name, obj);
	}

	public void AddField(string name, int val)
	{
		AddField(name, new JSONObject(val));
	}

	#endregion

	#region Reading

	/// <summary>
	/// The field of that name, or null.
	/// </summary>
	public JSONObject this[string index]
	{
		get
		{
			if (type != Type.OBJECT)
			{
				return null;
			}
			int position = keys.IndexOf(index);
			return position >= 0 ? list[position] : null;
		}
	}

	#endregion

	#region Printing

	/// <summary>
	/// Compact JSON text.
	/// </summary>
	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		Print(builder);
		return builder.ToString();
	}

	private void Print(StringBuilder builder)
	{
		switch (type)
		{
			case Type.OBJECT:
				builder.Append('{');
				for (int index = 0; index < list.Count; index++)
				{
					if (index > 0)
					{
						builder.Append(',');
					}
					builder.Append(JsonSerializer.Serialize(keys[index], stringOptions));
					builder.Append(':');
					PrintValue(builder, list[index]);
				}
				builder.Append('}');
				break;

			case Type.ARRAY:
				builder.Append('[');
				for (int index = 0; index < list.Count; index++)
				{
					if (index > 0)
					{
						builder.Append(',');
					}
					PrintValue(builder, list[index]);
				}
				builder.Append(']');
				break;

			case Type.STRING:
				builder.Append(JsonSerializer.Serialize(str ?? string.Empty, stringOptions));
				break;

			case Type.NUMBER:
				builder.Append(useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString("R", CultureInfo.InvariantCulture));
				break;

			case Type.BOOL:
				builder.Append(b ? "true" : "false");
				break;

			default:
				builder.Append("null");
				break;
		}
	}

	private static void PrintValue(StringBuilder builder, JSONObject value)
	{
		if (value == null)
		{
			builder.Append("null");
		}
		else
		{
			value.Print(builder);
		}
	}

	#endregion
}
