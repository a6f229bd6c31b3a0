// Stand-in for the SmartFox client API: SFSDataType, the type codes of SFSObject/SFSArray values.
namespace Sfs2X.Entities.Data
{
	public enum SFSDataType
	{
		NULL = 0,
		BOOL = 1,
		BYTE = 2,
		INT = 4,
		LONG = 5,
		FLOAT = 6,
		DOUBLE = 7,
		UTF_STRING = 8,
		INT_ARRAY = 12,
		FLOAT_ARRAY = 14,
		UTF_STRING_ARRAY = 16,
		SFS_ARRAY = 17,
		SFS_OBJECT = 18
	}
}
