// Stand-in for the SmartFox client API: ISFSObject.
namespace Sfs2X.Entities.Data
{
	/// <summary>
	/// Fewer members than SmartFox's ISFSObject, which also has GetLong and ToJson.
	/// </summary>
	public interface ISFSObject
	{
		bool ContainsKey(string key);

		string[] GetKeys();

		SFSDataWrapper GetData(string key);

		bool GetBool(string key);

		int GetInt(string key);

		float GetFloat(string key);

		string GetUtfString(string key);

		int[] GetIntArray(string key);

		ISFSArray GetSFSArray(string key);

		ISFSObject GetSFSObject(string key);

		void PutBool(string key, bool val);

		void PutInt(string key, int val);

		void PutFloat(string key, float val);

		void PutUtfString(string key, string val);

		void PutIntArray(string key, int[] val);

		void PutSFSArray(string key, ISFSArray val);

		void PutSFSObject(string key, ISFSObject val);
	}
}
