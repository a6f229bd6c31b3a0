// Stand-in for the Mixpanel analytics SDK: Value, a string or a map of named Values.
using System.Collections.Generic;

namespace mixpanel
{
	public class Value
	{
		private readonly string text;
		private readonly Dictionary<string, Value> entries = new Dictionary<string, Value>();

		public Value()
		{
		}

		public Value(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Only strings convert implicitly here; the real Value also takes numbers and booleans.
		/// </summary>
		public static implicit operator Value(string text)
		{
			return new Value(text);
		}

		public Value this[string key]
		{
			get
			{
				Value value;
				return entries.TryGetValue(key, out value) ? value : null;
			}
			set
			{
				entries[key] = value;
			}
		}

		public override string ToString()
		{
			if (entries.Count == 0)
			{
				return text ?? "{}";
			}
			List<string> pairs = new List<string>();
			foreach (KeyValuePair<string, Value> entry in entries)
			{
				pairs.Add(entry.Key + ": " + entry.Value);
			}
			return "{" + string.Join(", ", pairs) + "}";
		}
	}
}
