// Stand-in for the SmartFox client API: SFSObject, a map of typed values (a missing numeric key reads 0).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Sfs2X.Entities.Data
{
	public class SFSObject : ISFSObject
	{
		private readonly OrderedDictionary<string, SFSDataWrapper> dataHolder = new OrderedDictionary<string, SFSDataWrapper>();

		#region Keys

		public bool ContainsKey(string key)
		{
			return dataHolder.ContainsKey(key);
		}

		public string[] GetKeys()
		{
			return dataHolder.Keys.ToArray();
		}

		public void RemoveElement(string key)
		{
			dataHolder.Remove(key);
		}

		/// <summary>
		/// The stored value with its type code; null for a missing key.
		/// </summary>
		public SFSDataWrapper GetData(string key)
		{
			SFSDataWrapper wrapper;
			return dataHolder.TryGetValue(key, out wrapper) ? wrapper : null;
		}

		public string GetDump()
		{
			StringBuilder builder = new StringBuilder();
			SFSValues.Dump(builder, null, new SFSDataWrapper(SFSDataType.SFS_OBJECT, this), 0);
			return builder.ToString();
		}

		public override string ToString()
		{
			return "[SFSObject, size: " + dataHolder.Count + "]";
		}

		#endregion

		#region Getters

		public bool GetBool(string key)
		{
			return SFSValues.ToBool(GetValue(key));
		}

		public byte GetByte(string key)
		{
			// Goes through ToInt and keeps the low eight bits, so a stored int 300 reads 44;
			// SmartFox's cast throws unless a byte was put.
			return (byte)SFSValues.ToInt(GetValue(key));
		}

		public int GetInt(string key)
		{
			// Converts whatever number or bool is stored, so a double 3.9 reads 3 and true reads
			// 1; SmartFox's GetInt casts and throws for such values.
			return SFSValues.ToInt(GetValue(key));
		}

		public float GetFloat(string key)
		{
			return SFSValues.ToFloat(GetValue(key));
		}

		public double GetDouble(string key)
		{
			return SFSValues.ToDouble(GetValue(key));
		}

		public string GetUtfString(string key)
		{
			return (string)GetValue(key);
		}

		public int[] GetIntArray(string key)
		{
			return SFSValues.ToIntArray(GetValue(key));
		}

		public float[] GetFloatArray(string key)
		{
			return SFSValues.ToFloatArray(GetValue(key));
		}

		public ISFSArray GetSFSArray(string key)
		{
			return (ISFSArray)GetValue(key);
		}

		public ISFSObject GetSFSObject(string key)
		{
			return (ISFSObject)GetValue(key);
		}

		private object GetValue(string key)
		{
			SFSDataWrapper wrapper;
			return dataHolder.TryGetValue(key, out wrapper) ? wrapper.Data : null;
		}

		#endregion

		#region Putters

		public void PutNull(string key)
		{
			Put(key, SFSDataType.NULL, null);
		}

		public void PutBool(string key, bool val)
		{
			Put(key, SFSDataType.BOOL, val);
		}

		public void PutByte(string key, byte val)
		{
			Put(key, SFSDataType.BYTE, val);
		}

		public void PutInt(string key, int val)
		{
			Put(key, SFSDataType.INT, val);
		}

		public void PutFloat(string key, float val)
		{
			Put(key, SFSDataType.FLOAT, val);
		}

		public void PutDouble(string key, double val)
		{
			Put(key, SFSDataType.DOUBLE, val);
		}

		public void PutUtfString(string key, string val)
		{
			Put(key, SFSDataType.UTF_STRING, val);
		}

		public void PutIntArray(string key, int[] val)
		{
			Put(key, SFSDataType.INT_ARRAY, val);
		}

		public void PutFloatArray(string key, float[] val)
		{
			Put(key, SFSDataType.FLOAT_ARRAY, val);
		}

		public void PutUtfStringArray(string key, string[] val)
		{
			Put(key, SFSDataType.UTF_STRING_ARRAY, val);
		}

		public void PutSFSArray(string key, ISFSArray val)
		{
			Put(key, SFSDataType.SFS_ARRAY, val);
		}

		public void PutSFSObject(string key, ISFSObject val)
		{
			Put(key, SFSDataType.SFS_OBJECT, val);
		}

		private void Put(string key, SFSDataType type, object val)
		{
			dataHolder[key] = new SFSDataWrapper(type, val);
		}

		#endregion
	}
}
