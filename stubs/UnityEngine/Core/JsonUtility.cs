// Stand-in for the Unity engine: JsonUtility over public and [SerializeField] fields.
using System;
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
					// A root that is not an object gives null here; Unity throws an
					// ArgumentException.
					return null;
				}
				object instance = Serialization.CreateInstance(type);
				Serialization.Overwrite(document.RootElement, instance, null);
				return instance;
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
	}
}
