// Stand-in for the SmartFox client API: Room.
namespace Sfs2X.Entities
{
	public class Room
	{
		private readonly int id;
		private readonly string name;

		public Room(int id, string name)
		{
			this.id = id;
			this.name = name;
		}

		public int Id
		{
			get { return id; }
		}

		public override string ToString()
		{
			return "[Room: " + name + ", Id: " + id + "]";
		}
	}
}
