// Stand-in for the SmartFox client API: BaseEvent, an event type with its parameters.
using System.Collections;
using System.Text;

namespace Sfs2X.Core
{
	public class BaseEvent
	{
		protected string type;
		protected IDictionary arguments;

		public BaseEvent(string type) : this(type, null)
		{
		}

		public BaseEvent(string type, IDictionary args)
		{
			this.type = type;
			this.arguments = args ?? new Hashtable();
		}

		public string Type
		{
			get { return type; }
			set { type = value; }
		}

		public IDictionary Params
		{
			get { return arguments; }
			set { arguments = value; }
		}

		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			builder.Append(type).Append(" [ ");
			if (arguments != null)
			{
				foreach (DictionaryEntry entry in arguments)
				{
					builder.Append(entry.Key).Append(": ").Append(entry.Value).Append(", ");
				}
			}
			builder.Append("]");
			return builder.ToString();
		}
	}
}
