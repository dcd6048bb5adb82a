using System.Collections.Generic;

/// <summary>
/// Items with a weight each; Random picks one with a chance of its weight out of the total.
/// </summary>
public class WeightedDictionary<T>
{
	readonly Dictionary<T, float> weights = new Dictionary<T, float>();
	/// <summary>Items in the order they were first set, so a draw is the same for the same random value.</summary>
	readonly List<T> order = new List<T>();

	/// <summary>Sets the weight of an item, adding it when new; a weight of 0 or less is never picked.</summary>
	public void Set(T item, float weight)
	{
		if (!weights.ContainsKey(item))
		{
			order.Add(item);
		}
		weights[item] = weight;
	}

	/// <summary>An item picked by weight with UnityEngine.Random; default(T) when no item has a weight above 0.</summary>
	public T Random()
	{
		float total = 0f;
		foreach (var item in order)
		{
			if (weights[item] > 0f)
			{
				total += weights[item];
			}
		}
		if (total <= 0f)
		{
			return default(T);
		}
		float pick = UnityEngine.Random.value * total;
		T last = default(T);
		foreach (var item in order)
		{
			float weight = weights[item];
			if (weight <= 0f)
			{
				continue;
			}
			last = item;
			if (pick < weight)
			{
				return item;
			}
			pick -= weight;
		}
		// Random.value can be 1, which lands past the end: the last item with a weight takes it.
		return last;
	}
}
