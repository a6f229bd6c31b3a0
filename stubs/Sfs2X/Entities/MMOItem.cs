// Stand-in for the SmartFox client API: MMOItem, an item of an MMORoom with its variables.
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;

namespace Sfs2X.Entities
{
	public class MMOItem : IMMOItem
	{
		private readonly int id;
		private readonly List<IMMOItemVariable> variables = new List<IMMOItemVariable>();

		public MMOItem(int id)
		{
			this.id = id;
		}

		public int Id
		{
			get { return id; }
		}

		public Vec3D AOIEntryPoint { get; set; }

		public List<IMMOItemVariable> GetVariables()
		{
			return new List<IMMOItemVariable>(variables);
		}

		public IMMOItemVariable GetVariable(string name)
		{
			int index = variables.FindIndex(v => v.Name == name);
			return index >= 0 ? variables[index] : null;
		}

		/// <summary>
		/// Replaces the variable of the same name, or adds it.
		/// </summary>
		public void SetVariable(IMMOItemVariable itemVariable)
		{
			int index = variables.FindIndex(v => v.Name == itemVariable.Name);
			if (index >= 0)
			{
				variables[index] = itemVariable;
			}
			else
			{
				variables.Add(itemVariable);
			}
		}

		public bool ContainsVariable(string name)
		{
			return variables.Exists(v => v.Name == name);
		}

		public override string ToString()
		{
			return "[MMOItem: Id: " + id + "]";
		}
	}
}
