// Stand-in for the SmartFox client API: SFSDataWrapper, a value with its type code.
namespace Sfs2X.Entities.Data
{
	public class SFSDataWrapper
	{
		private readonly int type;
		private readonly object data;

		public SFSDataWrapper(int type, object data)
		{
			this.type = type;
			this.data = data;
		}

		public SFSDataWrapper(SFSDataType type, object data) : this((int)type, data)
		{
		}

		public int Type
		{
			get { return type; }
		}

		public object Data
		{
			get { return data; }
		}
	}
}
