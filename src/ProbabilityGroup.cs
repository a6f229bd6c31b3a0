/*
 * Picks a random item by first picking a weighted group and then a uniform item inside it. Each
 * group gets a span of (from, to] on the 0–1 line, with the last span stretched to 1.0, and a
 * ticket from 0.01 to 1.00 in steps of 0.01 selects the span. For example, probabilities 0.3, 0.5
 * and 0.2 give (0, 0.3], (0.3, 0.8] and (0.8, 1.0], and a ticket of 0.45 picks the second group.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ProbabilityGroup<T>
{
	[Range(0, 1)]
	public float probability;

	public List<T> items = new List<T>();

	/// <summary>
	/// Сгенерировать новый объект по вероятности
	/// </summary>
	/// <param name="list">Итоговые вероятности при новом объекте: должны быть от 0 до 1 с шагом 0.01f</param>
	public static T GenerateItemFromProbabilityGroups(List<ProbabilityGroup<T>> list)
	{
		if (list == null || list.Count == 0)
		{
			return default (T);
		}

		list.OrderByDescending(g => g.probability);
		Dictionary<KeyValuePair<float,float>, ProbabilityGroup<T>> dictionary = new Dictionary<KeyValuePair<float, float>, ProbabilityGroup<T>>();
		float valueFrom = 0;

		for (int i = 0; i < list.Count; i++)
		{
			ProbabilityGroup<T> group = list[i];
			// The last group always ends at 1.0, so it absorbs any gap or excess from weights that
			// don't sum to 1.
			float valueTo = i < list.Count - 1 ? valueFrom + group.probability : 1.0f;
			KeyValuePair<float, float> key = new KeyValuePair<float, float>(valueFrom, valueTo);
			dictionary[key] = group;
			valueFrom = valueTo;
		}

		// The integer Random.Range excludes its upper bound, so the ticket runs from 0.01 to 1.00.
		float ticket = Random.Range(1, 101) / 100.0f;

		foreach (KeyValuePair<float, float> key in dictionary.Keys)
		{
			if (key.Key < ticket && ticket <= key.Value)
			{
				ProbabilityGroup<T> group = dictionary[key];

				if (group.items == null || group.items.Count == 0)
				{
					// A matching group with no items gives no pick, and the call then usually ends
					// with the default value.
					continue;
				}

				return group.items[Random.Range(0, group.items.Count)];
			}
		}

		return default (T);
	}
}

[System.Serializable]
public class PickupTypeProbabilityGroup : ProbabilityGroup<PickupExportDataWithCount>
{

}

[System.Serializable]
public class PickupExportDataWithCount
{
	/// <summary>
	/// One pickup entry and how many of it to give, 1 by default.
	/// </summary>
	public PickupExportData pickup;
	public int count = 1;
}
