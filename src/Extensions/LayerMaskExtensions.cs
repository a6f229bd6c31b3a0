using UnityEngine;

namespace Extensions
{
	public static class LayerMaskExtensions
	{
		/// <summary>
		/// Whether the mask holds the layer: a mask of 0x300 holds layers 8 and 9.
		/// </summary>
		public static bool HasLayer(this LayerMask mask, int layer)
		{
			return layer >= 0 && layer < 32 && (mask.value & (1 << layer)) != 0;
		}
	}
}
