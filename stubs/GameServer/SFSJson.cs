// Stand-in for the game server: JSON (the map file, scripted responses) turned into SFSObjects as the server would type them.
using System.Collections.Generic;
using System.Text.Json;
using Sfs2X.Entities.Data;

namespace GameServer
{
	/// <summary>
	/// Integers become int and decimals float; keys the client reads with GetFloat are float even
	/// when written as integers, "ts" is double and "st" is byte. Arrays of integers become int
	/// arrays, arrays of numbers float arrays, arrays of strings string arrays; other and empty
	/// arrays become SFSArrays; nested objects SFSObjects.
	/// </summary>
	internal static class SFSJson
	{
		private static readonly HashSet<string> floatKeys = new HashSet<string>
		{
			"posX", "posY", "posZ", "scaleX", "scaleY", "scaleZ", "rot",
			"distance", "offsetX", "offsetY", "speed",
			"camSpeedUpZoom", "camZoomVelocity", "camVisibleDistance", "camMoveSmoothTime", "camBiasSmoothTime", "camAngles", "camBiasDistance",
			"aimSendingMaxRate", "dirAimMinDelta", "moveSendingMaxRate", "dirMoveMinDelta",
			"x", "y"
		};

		private static readonly HashSet<string> doubleKeys = new HashSet<string> { "ts" };

		private static readonly HashSet<string> byteKeys = new HashSet<string> { "st" };

		/// <summary>
		/// Throws JsonException when the text is not a JSON object.
		/// </summary>
		internal static SFSObject Parse(string json)
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				if (document.RootElement.ValueKind != JsonValueKind.Object)
					throw new JsonException("a JSON object is expected");

				return ToSFSObject(document.RootElement);
			}
		}

		internal static SFSObject ToSFSObject(JsonElement element)
		{
			SFSObject result = new SFSObject();
			foreach (JsonProperty property in element.EnumerateObject())
			{
				Put(result, property.Name, property.Value);
			}
			return result;
		}

		private static void Put(SFSObject target, string key, JsonElement value)
		{
			switch (value.ValueKind)
			{
				case JsonValueKind.Object:
					target.PutSFSObject(key, ToSFSObject(value));
					break;
				case JsonValueKind.Array:
					PutArray(target, key, value);
					break;
				case JsonValueKind.String:
					target.PutUtfString(key, value.GetString());
					break;
				case JsonValueKind.True:
				case JsonValueKind.False:
					target.PutBool(key, value.GetBoolean());
					break;
				case JsonValueKind.Null:
					target.PutNull(key);
					break;
				case JsonValueKind.Number:
					int intValue;
					if (doubleKeys.Contains(key))
					{
						target.PutDouble(key, value.GetDouble());
					}
					else if (floatKeys.Contains(key))
					{
						target.PutFloat(key, value.GetSingle());
					}
					else if (value.TryGetInt32(out intValue))
					{
						if (byteKeys.Contains(key))
						{
							target.PutByte(key, (byte)intValue);
						}
						else
						{
							target.PutInt(key, intValue);
						}
					}
					else if (IsInteger(value))
					{
						target.PutDouble(key, value.GetDouble());
					}
					else
					{
						target.PutFloat(key, value.GetSingle());
					}
					break;
			}
		}

		private static void PutArray(SFSObject target, string key, JsonElement array)
		{
			int length = array.GetArrayLength();
			if (length > 0 && AllOfKind(array, JsonValueKind.Number))
			{
				if (!floatKeys.Contains(key) && AllIntegers(array))
				{
					target.PutIntArray(key, ToIntArray(array));
				}
				else
				{
					List<float> floats = new List<float>();
					foreach (JsonElement element in array.EnumerateArray())
					{
						floats.Add(element.GetSingle());
					}
					target.PutFloatArray(key, floats.ToArray());
				}
			}
			else if (length > 0 && AllOfKind(array, JsonValueKind.String))
			{
				List<string> strings = new List<string>();
				foreach (JsonElement element in array.EnumerateArray())
				{
					strings.Add(element.GetString());
				}
				target.PutUtfStringArray(key, strings.ToArray());
			}
			else
			{
				target.PutSFSArray(key, ToSFSArray(array));
			}
		}

		internal static SFSArray ToSFSArray(JsonElement array)
		{
			SFSArray result = new SFSArray();
			foreach (JsonElement element in array.EnumerateArray())
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.Object:
						result.AddSFSObject(ToSFSObject(element));
						break;
					case JsonValueKind.Array:
						if (element.GetArrayLength() > 0 && AllOfKind(element, JsonValueKind.Number) && AllIntegers(element))
						{
							result.AddIntArray(ToIntArray(element));
						}
						else
						{
							result.AddSFSArray(ToSFSArray(element));
						}
						break;
					case JsonValueKind.String:
						result.AddUtfString(element.GetString());
						break;
					case JsonValueKind.True:
					case JsonValueKind.False:
						result.AddBool(element.GetBoolean());
						break;
					case JsonValueKind.Null:
						result.AddNull();
						break;
					case JsonValueKind.Number:
						int intValue;
						if (element.TryGetInt32(out intValue))
						{
							result.AddInt(intValue);
						}
						else
						{
							result.AddFloat(element.GetSingle());
						}
						break;
				}
			}
			return result;
		}

		private static bool AllOfKind(JsonElement array, JsonValueKind kind)
		{
			foreach (JsonElement element in array.EnumerateArray())
			{
				if (element.ValueKind != kind)
					return false;
			}
			return true;
		}

		private static bool AllIntegers(JsonElement array)
		{
			foreach (JsonElement element in array.EnumerateArray())
			{
				int intValue;
				if (!element.TryGetInt32(out intValue))
					return false;
			}
			return true;
		}

		private static bool IsInteger(JsonElement number)
		{
			long longValue;
			return number.TryGetInt64(out longValue);
		}

		private static int[] ToIntArray(JsonElement array)
		{
			List<int> ints = new List<int>();
			foreach (JsonElement element in array.EnumerateArray())
			{
				ints.Add(element.GetInt32());
			}
			return ints.ToArray();
		}
	}
}
