// Stand-in for the SmartFox client API: reading stored SFSObject/SFSArray values as the getter's type, and dumps.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Numbers read as any numeric type (floats to ints truncate), so a value put as int reads with
	/// GetFloat too; a numeric array or an SFSArray of numbers reads as an int or float array.
	/// </summary>
	internal static class SFSValues
	{
		internal static int ToInt(object value)
		{
			if (value == null)
				return 0;
			if (value is bool)
				return (bool)value ? 1 : 0;
			if (value is float)
				return (int)(float)value;
			if (value is double)
				return (int)(double)value;
			// Strings convert here too, so "12" reads 12 while "abc" throws FormatException, and a
			// long beyond int range throws OverflowException; SmartFox's getters throw
			// InvalidCastException for any string.
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		internal static float ToFloat(object value)
		{
			if (value == null)
				return 0f;
			if (value is bool)
				return (bool)value ? 1f : 0f;
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}

		internal static double ToDouble(object value)
		{
			if (value == null)
				return 0.0;
			if (value is bool)
				return (bool)value ? 1.0 : 0.0;
			if (value is float)
				return (double)(float)value;
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		internal static bool ToBool(object value)
		{
			if (value == null)
				return false;
			if (value is bool)
				return (bool)value;
			// Any nonzero number reads true (an int 2 gives true, 0.0 gives false); SmartFox's
			// GetBool accepts only a stored bool.
			return ToDouble(value) != 0.0;
		}

		internal static int[] ToIntArray(object value)
		{
			if (value == null)
				return null;
			int[] ints = value as int[];
			if (ints != null)
				return ints;
			IList list = AsList(value);
			int[] result = new int[list.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = ToInt(list[i]);
			}
			return result;
		}

		internal static float[] ToFloatArray(object value)
		{
			if (value == null)
				return null;
			float[] floats = value as float[];
			if (floats != null)
				return floats;
			IList list = AsList(value);
			float[] result = new float[list.Count];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = ToFloat(list[i]);
			}
			return result;
		}

		private static IList AsList(object value)
		{
			SFSArray sfsArray = value as SFSArray;
			if (sfsArray != null)
			{
				ArrayList values = new ArrayList();
				foreach (object element in sfsArray)
				{
					values.Add(element);
				}
				return values;
			}
			IList list = value as IList;
			if (list == null)
				throw new InvalidCastException("Not an array: " + value.GetType().Name);
			return list;
		}

		#region Dump

		internal static void Dump(StringBuilder builder, string key, SFSDataWrapper wrapper, int indent)
		{
			builder.Append('\t', indent);
			builder.Append('(').Append(((SFSDataType)wrapper.Type).ToString().ToLowerInvariant()).Append(") ");
			if (key != null)
			{
				builder.Append(key).Append(": ");
			}

			object data = wrapper.Data;
			SFSObject sfsObject = data as SFSObject;
			SFSArray sfsArray = data as SFSArray;
			if (sfsObject != null)
			{
				builder.Append("{\n");
				foreach (string innerKey in sfsObject.GetKeys())
				{
					Dump(builder, innerKey, sfsObject.GetData(innerKey), indent + 1);
				}
				builder.Append('\t', indent).Append("}\n");
			}
			else if (sfsArray != null)
			{
				builder.Append("[\n");
				for (int i = 0; i < sfsArray.Size(); i++)
				{
					Dump(builder, null, sfsArray.GetWrappedElementAt(i), indent + 1);
				}
				builder.Append('\t', indent).Append("]\n");
			}
			else if (data is Array)
			{
				StringBuilder items = new StringBuilder();
				foreach (object element in (Array)data)
				{
					if (items.Length > 0)
						items.Append(", ");
					items.Append(Format(element));
				}
				builder.Append('[').Append(items).Append("]\n");
			}
			else
			{
				builder.Append(Format(data)).Append('\n');
			}
		}

		private static string Format(object value)
		{
			if (value == null)
				return "null";
			if (value is bool)
				return (bool)value ? "true" : "false";
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		#endregion
	}
}
