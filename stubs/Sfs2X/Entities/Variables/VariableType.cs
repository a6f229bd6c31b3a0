// Stand-in for the SmartFox client API: the value types of room, user and MMO item variables.
namespace Sfs2X.Entities.Variables
{
	public enum VariableType
	{
		INT = 2
	}
}
