using UnityEngine;

/// <summary>
/// Makes its grid object (a trap, a monster) attack on its own while enabled: initialDelay seconds
/// after it is enabled, then every delayDuration seconds plus up to randomDelayAmount more. A copy
/// taken from the pool has it enabled again.
/// </summary>
public class AttackTimer : MonoBehaviour, IPoolableComponent
{
	[SerializeField]
	private float initialDelay = 0.25f;
	[SerializeField]
	private float delayDuration = 1.5f;
	[SerializeField]
	private float randomDelayAmount = 0.25f;

	private float nextAttackTime;

	void OnEnable()
	{
		nextAttackTime = Time.time + initialDelay;
	}

	void Update()
	{
		if (Time.time < nextAttackTime)
		{
			return;
		}
		GetComponent<Attack>().TryAttack(false);
		nextAttackTime = Time.time + delayDuration + Random.Range(0f, randomDelayAmount);
	}

	public void BecomePoolableAndDisable()
	{
		enabled = false;
	}

	public void BecomeActiveFromPool()
	{
		enabled = true;
	}
}
