/*
 * Shuffles a list in place, swapping each index from the end down with a random index at or below
 * it.
 */
using System.Collections.Generic;

namespace Extensions
{
	public static class CollectionExtensions
	{
		// Shuffles with the Fisher-Yates shuffle.
		public static void Shuffle<T>(this IList<T> list)
		{
			System.Random rnd = new System.Random();

			for (var i = list.Count; i > 1;)
			{
				i--;

				int j = rnd.Next(i + 1);

				var tmp = list[j];
				list[j] = list[i];
				list[i] = tmp;
			}
		}
	}
}
