// Stand-in for CodeStage Anti-Cheat Toolkit: ObscuredInt, holding the real value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// An int in all but name: converts to and from int, compares and hashes by value, prints the value.
	/// </summary>
	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		[SerializeField]
		private int hiddenValue;

		private ObscuredInt(int value)
		{
			hiddenValue = value;
		}

		#region Conversions and operators

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt(value);
		}

		public static implicit operator int(ObscuredInt value)
		{
			return value.hiddenValue;
		}

		public static bool operator ==(ObscuredInt a, ObscuredInt b)
		{
			return a.hiddenValue == b.hiddenValue;
		}

		public static bool operator !=(ObscuredInt a, ObscuredInt b)
		{
			return a.hiddenValue != b.hiddenValue;
		}

		#endregion

		#region Equality

		public override bool Equals(object obj)
		{
			return obj is ObscuredInt && Equals((ObscuredInt)obj);
		}

		public bool Equals(ObscuredInt obj)
		{
			return hiddenValue == obj.hiddenValue;
		}

		public override int GetHashCode()
		{
			return hiddenValue.GetHashCode();
		}

		#endregion

		#region Text

		public override string ToString()
		{
			return hiddenValue.ToString();
		}

		#endregion
	}
}
