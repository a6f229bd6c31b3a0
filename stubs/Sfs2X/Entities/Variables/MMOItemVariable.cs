// Stand-in for the SmartFox client API: MMOItemVariable, a named value of an MMO item.
using System;
using System.Globalization;

namespace Sfs2X.Entities.Variables
{
	public class MMOItemVariable : IMMOItemVariable
	{
		private readonly string name;
		private readonly object val;
		private readonly VariableType type;

		public MMOItemVariable(string name, object val, int type)
		{
			this.name = name;
			this.val = val;
			this.type = (VariableType)type;
		}

		public string Name
		{
			get { return name; }
		}

		public int GetIntValue()
		{
			return val == null ? 0 : Convert.ToInt32(val, CultureInfo.InvariantCulture);
		}

		public override string ToString()
		{
			return "[MMOItemVariable: " + name + ", type: " + type + ", value: " + val + "]";
		}
	}
}
