// Stand-in for the SmartFox client API: ISFSObject.
namespace Sfs2X.Entities.Data
{
	public interface ISFSObject
	{
		bool ContainsKey(string key);

		string[] GetKeys();

		void RemoveElement(string key);

		SFSDataWrapper GetData(string key);

		string GetDump();

		bool GetBool(string key);

		byte GetByte(string key);

		int GetInt(string key);

		float GetFloat(string key);

		double GetDouble(string key);

		string GetUtfString(string key);

		int[] GetIntArray(string key);

		float[] GetFloatArray(string key);

		ISFSArray GetSFSArray(string key);

		ISFSObject GetSFSObject(string key);

		void PutNull(string key);

		void PutBool(string key, bool val);

		void PutByte(string key, byte val);

		void PutInt(string key, int val);

		void PutFloat(string key, float val);

		void PutDouble(string key, double val);

		void PutUtfString(string key, string val);

		void PutIntArray(string key, int[] val);

		void PutFloatArray(string key, float[] val);

		void PutUtfStringArray(string key, string[] val);

		void PutSFSArray(string key, ISFSArray val);

		void PutSFSObject(string key, ISFSObject val);
	}
}
