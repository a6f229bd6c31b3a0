// Stand-in for the SmartFox client API: the value types of room, user and MMO item variables.
namespace Sfs2X.Entities.Variables
{
	public enum VariableType
	{
		NULL = 0,
		BOOL = 1,
		INT = 2,
		DOUBLE = 3,
		STRING = 4,
		OBJECT = 5,
		ARRAY = 6
	}
}
