namespace Extensions
{
	public struct BitMaskPacker
	{
		public uint mask;
		public int offset;

		public BitMaskPacker(uint mask)
		{
			this.mask = mask;
			offset = 0;
			// offset is the lowest set bit of mask, so 0xF0 gives 4. A zero mask leaves 0.
			for (int i = 0; i < 32; i++)
			{
				if ((mask & (1 << i)) != 0)
				{
					offset = i;
					break;
				}
			}
		}

		// The masks of an array are joined into one: { 0x0F, 0xF0 } works as 0xFF.
		public BitMaskPacker(uint[] masks) : this(System.Linq.Enumerable.Aggregate(masks, 0u, (joined, m) => joined | m))
		{
		}

		public int UnpackVariable(int variable)
		{
			return (int)(variable & mask) >> offset;
		}

		public int PackVariable(int variable)
		{
			// With mask 0xF0, packing 3 gives 0x30 and unpacking 0x35 gives 3.
			return (int)((variable << offset) & mask);
		}
	}
}
