// Stand-in for the Unity engine: JsonUtility over public and [SerializeField] fields.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			return (T)FromJson(json, typeof(T));
		}

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			using (JsonDocument document = Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
				{
					return null;
				}
				object instance = Serialization.CreateInstance(type);
				Serialization.Overwrite(document.RootElement, instance, null);
				return instance;
			}
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			using (JsonDocument document = Parse(json))
			{
				if (document.RootElement.ValueKind == JsonValueKind.Object)
				{
					Serialization.Overwrite(document.RootElement, objectToOverwrite, null);
				}
			}
		}

		public static string ToJson(object obj)
		{
			return ToJson(obj, false);
		}

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
			{
				return string.Empty;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
				{
					WriteObject(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static JsonDocument Parse(string json)
		{
			try
			{
				return JsonDocument.Parse(json);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message);
			}
		}

		static void WriteObject(Utf8JsonWriter writer, object obj)
		{
			writer.WriteStartObject();
			foreach (FieldInfo f in Serialization.SerializedFields(obj.GetType()))
			{
				writer.WritePropertyName(f.Name);
				WriteValue(writer, f.GetValue(obj), f.FieldType);
			}
			writer.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter writer, object value, Type type)
		{
			if (typeof(Object).IsAssignableFrom(type))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", value is Object && (Object)value != null ? ((Object)value).GetInstanceID() : 0);
				writer.WriteEndObject();
			}
			else if (type == typeof(string))
			{
				writer.WriteStringValue((string)value ?? string.Empty);
			}
			else if (type == typeof(bool))
			{
				writer.WriteBooleanValue((bool)value);
			}
			else if (type.IsEnum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (type == typeof(float) || type == typeof(double))
			{
				writer.WriteNumberValue(Convert.ToDouble(value));
			}
			else if (type.IsPrimitive)
			{
				writer.WriteNumberValue(Convert.ToInt64(value));
			}
			else if (value is IList || type.IsArray || type.IsGenericType)
			{
				writer.WriteStartArray();
				if (value != null)
				{
					Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					foreach (object item in (IList)value)
					{
						WriteValue(writer, item, element);
					}
				}
				writer.WriteEndArray();
			}
			else
			{
				WriteObject(writer, value ?? Serialization.CreateInstance(type));
			}
		}
	}
}
