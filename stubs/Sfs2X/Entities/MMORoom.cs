// Stand-in for the SmartFox client API: MMORoom, a room with an area of interest and the MMO items in it.
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace Sfs2X.Entities
{
	public class MMORoom : Room
	{
		private readonly Dictionary<int, IMMOItem> itemsById = new Dictionary<int, IMMOItem>();

		public MMORoom(int id, string name, Vec3D defaultAOI) : base(id, name)
		{
			DefaultAOI = defaultAOI;
		}

		public Vec3D DefaultAOI { get; private set; }

		internal IMMOItem GetMMOItem(int id)
		{
			IMMOItem item;
			itemsById.TryGetValue(id, out item);
			return item;
		}

		internal void AddMMOItem(IMMOItem item)
		{
			itemsById[item.Id] = item;
		}

		internal void RemoveMMOItem(int id)
		{
			itemsById.Remove(id);
		}
	}
}
