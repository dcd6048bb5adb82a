using System.Linq;
using UnityEngine;

/// <summary>
/// The attack of a grid object: it strikes the cell it faces, and what stands there with hearts
/// loses damage hearts. damage is the strength shown for a hero and raised by its tiered stats.
/// </summary>
public class Attack : MonoBehaviour, ITieredComponent
{
	public int damage = 1;
	/// <summary>
	/// Seconds from the start of a (not instant) attack to its hit.
	/// </summary>
	public float attackTime = 0.25f;

	private int tier = 1;
	private bool attacking;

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

	/// <summary>
	/// Attacks unless an attack is still going on (Cooldown).
	/// </summary>
	public AttackResult TryAttack(bool instant)
	{
		if (attacking)
		{
			return AttackResult.Cooldown;
		}
		DoAttack(instant);
		return AttackResult.Success;
	}

	/// <summary>
	/// Starts the attack animation; the hit comes at once when instant, else after attackTime.
	/// </summary>
	public void DoAttack(bool instant)
	{
		attacking = true;
		DalritoHelper.SetTriggerIfExists(GetComponent<Animator>(), "attack");
		if (instant)
		{
			Hit();
		}
		else
		{
			Invoke("Hit", attackTime);
		}
	}

	/// <summary>
	/// The attacker's damage to the target.
	/// </summary>
	public void DoDamage(Health target)
	{
		target.DamageHealth(GetComponent<GridObject>(), damage, false, true);
	}

	/// <summary>
	/// Ends the attack, so the next one can start. The attack animation's FinishAttack calls it
	/// when its state is left, and the hit when it lands.
	/// </summary>
	public void AttackFinished()
	{
		attacking = false;
	}

	private void Hit()
	{
		GridObject self = GetComponent<GridObject>();
		if (self.room != null)
		{
			IntVector2 cell = self.gridPos + self.facingDirection;
			Health target = self.room.gridObjects.Where(x => x != null && x != self && x.gridPos == cell).SelectNotNull(x => x.health).FirstOrDefault();
			if (target != null)
			{
				DoDamage(target);
			}
		}
		AttackFinished();
	}
}
