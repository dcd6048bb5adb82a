using UnityEngine;

/// <summary>
/// Hearts of a grid object. A copy starts, and comes back from the pool, with full hearts; the
/// maximum comes from the prefab and is raised by the hero's tiered stats.
/// </summary>
public class Health : MonoBehaviour, IPoolableComponent, ITieredComponent
{
	[SerializeField]
	private int maxHearts = 3;

	private int tier = 1;

	public int MaxHearts { get { return maxHearts; } }
	public int hearts { get; private set; }

	void Awake()
	{
		hearts = maxHearts;
	}

	/// <summary>
	/// Adds hearts up to the maximum.
	/// </summary>
	public void Heal(int amount)
	{
		if (amount <= 0)
		{
			return;
		}
		hearts = Mathf.Min(hearts + amount, maxHearts);
	}

	public void SetStats(TieredStats stats)
	{
		tier = stats.tier;
		if (stats.hearts > 0)
		{
			// A full copy stays full when its maximum grows; a hurt one keeps its hearts.
			bool wasFull = hearts >= maxHearts;
			maxHearts = stats.hearts;
			hearts = wasFull ? maxHearts : Mathf.Min(hearts, maxHearts);
		}
	}

	public int GetTier()
	{
		return tier;
	}

	public void BecomePoolableAndDisable()
	{
		enabled = false;
	}

	public void BecomeActiveFromPool()
	{
		enabled = true;
		hearts = maxHearts;
	}
}
