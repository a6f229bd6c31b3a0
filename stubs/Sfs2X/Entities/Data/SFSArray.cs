// Stand-in for the SmartFox client API: SFSArray, a list of typed values.
using System.Collections;
using System.Collections.Generic;

namespace Sfs2X.Entities.Data
{
	public class SFSArray : ISFSArray
	{
		private readonly List<SFSDataWrapper> dataHolder = new List<SFSDataWrapper>();

		public int Count
		{
			get { return dataHolder.Count; }
		}

		public int Size()
		{
			return dataHolder.Count;
		}

		public object GetElementAt(int index)
		{
			return dataHolder[index].Data;
		}

		public int GetInt(int index)
		{
			// Converts any stored number or bool, so a float 2.7 reads 2; SmartFox's GetInt casts
			// and throws for a non-int value.
			return SFSValues.ToInt(dataHolder[index].Data);
		}

		public ISFSObject GetSFSObject(int index)
		{
			return (ISFSObject)dataHolder[index].Data;
		}

		public void AddNull()
		{
			Add(SFSDataType.NULL, null);
		}

		public void AddBool(bool val)
		{
			Add(SFSDataType.BOOL, val);
		}

		public void AddInt(int val)
		{
			Add(SFSDataType.INT, val);
		}

		public void AddFloat(float val)
		{
			Add(SFSDataType.FLOAT, val);
		}

		public void AddUtfString(string val)
		{
			Add(SFSDataType.UTF_STRING, val);
		}

		public void AddIntArray(int[] val)
		{
			Add(SFSDataType.INT_ARRAY, val);
		}

		public void AddSFSArray(ISFSArray val)
		{
			Add(SFSDataType.SFS_ARRAY, val);
		}

		public void AddSFSObject(ISFSObject val)
		{
			Add(SFSDataType.SFS_OBJECT, val);
		}

		public IEnumerator GetEnumerator()
		{
			foreach (SFSDataWrapper wrapper in dataHolder)
			{
				yield return wrapper.Data;
			}
		}

		public override string ToString()
		{
			return "[SFSArray, size: " + dataHolder.Count + "]";
		}

		internal SFSDataWrapper GetWrappedElementAt(int index)
		{
			return dataHolder[index];
		}

		private void Add(SFSDataType type, object val)
		{
			dataHolder.Add(new SFSDataWrapper(type, val));
		}
	}
}
