// Stand-in for the SmartFox client API: IMMOItemVariable.
namespace Sfs2X.Entities.Variables
{
	public interface IMMOItemVariable
	{
		string Name { get; }

		int GetIntValue();
	}
}
