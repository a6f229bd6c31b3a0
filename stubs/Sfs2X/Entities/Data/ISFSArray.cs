// Stand-in for the SmartFox client API: ISFSArray (enumerating it yields the plain values).
using System.Collections;

namespace Sfs2X.Entities.Data
{
	public interface ISFSArray : IEnumerable
	{
		int Count { get; }

		int Size();

		object GetElementAt(int index);

		int GetInt(int index);

		ISFSObject GetSFSObject(int index);

		void AddInt(int val);

		void AddUtfString(string val);

		void AddIntArray(int[] val);

		void AddSFSObject(ISFSObject val);
	}
}
