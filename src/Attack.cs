using UnityEngine;

/// <summary>
/// The attack of a grid object. damage is the strength shown for a hero and raised by its tiered
/// stats.
/// </summary>
public class Attack : MonoBehaviour, ITieredComponent
{
	public int damage = 1;

	private int tier = 1;

	public void SetStats(TieredStats stats)
	{
		tier = stats.tier;
		if (stats.damage > 0)
		{
			damage = stats.damage;
		}
	}

	public int GetTier()
	{
		return tier;
	}
}
