// Stand-in for the SmartFox client API: User.
namespace Sfs2X.Entities
{
	public class User
	{
		private readonly int id;
		private readonly string name;

		public User(int id, string name)
		{
			this.id = id;
			this.name = name;
		}

		public int Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public override string ToString()
		{
			return "[User: " + name + ", Id: " + id + "]";
		}
	}
}
