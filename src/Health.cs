using UnityEngine;

/// <summary>
/// Hearts of a grid object. A copy starts, and comes back from the pool, with full hearts; the
/// maximum comes from the prefab and is raised by the hero's tiered stats. Damage lowers the
/// hearts; at none left the object is dead (if it can die) and leaves its room. A hit may make it
/// invincible for invincibleTime seconds; a dummy shown in the interface is invincible for good.
/// </summary>
public class Health : MonoBehaviour, IPoolableComponent, ITieredComponent
{
	[SerializeField]
	private int maxHearts = 3;

	public bool canDie = true;
	/// <summary>
	/// The object blinks (animator bool "invincible") while a hit keeps it invincible.
	/// </summary>
	public bool showInvincibleFrames = true;
	public float invincibleTime = 1f;

	private int tier = 1;
	private bool dummyInvincible;
	private bool temporaryInvincible;
	private bool prefabCanDie;
	private bool prefabShowInvincibleFrames;
	private GridObject _gridObject;

	/// <summary>
	/// Raised when a hit or a heal changes the hearts.
	/// </summary>
	public System.Action onHeartsChanged;

	public int MaxHearts { get { return maxHearts; } }
	public int hearts { get; private set; }
	public bool dead { get; private set; }

	public GridObject gridObject
	{
		get
		{
			if (_gridObject == null) _gridObject = GetComponent<GridObject>();
			return _gridObject;
		}
	}

	void Awake()
	{
		hearts = maxHearts;
		prefabCanDie = canDie;
		prefabShowInvincibleFrames = showInvincibleFrames;
	}

	/// <summary>
	/// Takes amount hearts, unless the object is dead or invincible (ignoreInvincibility hits
	/// anyway). A hit that leaves hearts makes it invincible for a while when temporaryInvincibility
	/// is asked; one that leaves none kills it if it can die, and it leaves its room.
	/// </summary>
	public void DamageHealth(GridObject attacker, int amount, bool ignoreInvincibility, bool temporaryInvincibility)
	{
		if (dead || amount <= 0 || (!ignoreInvincibility && (dummyInvincible || temporaryInvincible)))
		{
			return;
		}
		hearts = Mathf.Max(hearts - amount, 0);
		if (onHeartsChanged != null) { onHeartsChanged(); }
		if (hearts == 0 && canDie)
		{
			dead = true;
			if (gridObject.room != null)
			{
				gridObject.room.RemoveGridObject(gridObject);
			}
		}
		else if (temporaryInvincibility && invincibleTime > 0f)
		{
			temporaryInvincible = true;
			Blink(showInvincibleFrames);
			Invoke("CancelTemporaryInvincibility", invincibleTime);
		}
	}

	/// <summary>
	/// A copy shown in the interface: no damage reaches it until it goes back to the pool.
	/// </summary>
	public void SetDummyInvincible()
	{
		dummyInvincible = true;
	}

	/// <summary>
	/// Ends the invincibility a hit gave, at once.
	/// </summary>
	public void CancelTemporaryInvincibility()
	{
		CancelInvoke("CancelTemporaryInvincibility");
		temporaryInvincible = false;
		Blink(false);
	}

	private void Blink(bool on)
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetBool("invincible", on);
		}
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
		if (onHeartsChanged != null) { onHeartsChanged(); }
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

	/// <summary>
	/// A reused copy is alive and no dummy: it takes damage and can die as the prefab does.
	/// </summary>
	public void BecomeActiveFromPool()
	{
		enabled = true;
		hearts = maxHearts;
		dead = false;
		if (dummyInvincible)
		{
			dummyInvincible = false;
			canDie = prefabCanDie;
			showInvincibleFrames = prefabShowInvincibleFrames;
		}
		CancelTemporaryInvincibility();
	}
}
