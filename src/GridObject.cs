using System;
using UnityEngine;

/// <summary>
/// A poolable object that lives on a room's grid: heroes, monsters, traps, treasure, props. Its
/// type files it under ResourcesManager's lookup by type; the pool settings it inherits
/// (canSpawn, overridePoolAmount, maxPoolAmount) decide how many copies the pool prepares.
/// </summary>
public class GridObject : PoolableObject
{
	[Header("Grid object")]
	public GridObjectType type;

	/// <summary>
	/// Work in progress: still loaded and pooled, but production builds without cheats leave it
	/// out of the lookup by type.
	/// </summary>
	public bool unfinished;

	/// <summary>
	/// The small figure the score results screen shows for each defeated one of these.
	/// </summary>
	public Transform ScoreResultsDisplayPrefab;

	/// <summary>
	/// What the object is worth to the run's score when defeated, picked up or passed through.
	/// </summary>
	public GridObjectExperienceValue experience;

	public ExperienceRewardType ExperienceType { get { return experience.Type; } }

	/// <summary>
	/// Raised each time the object is placed in a room, after room and gridPos are set.
	/// </summary>
	public Action<GridObject> OnInitialized;

	public IntVector2 gridPos;
	public IntVector2 facingDirection;

	public Room room { get; private set; }

	private Health _health;
	private Attack _attack;
	private Movement _movement;

	/// <summary>
	/// Looked up on first use, so prefabs loaded from Resources (which never wake) answer too.
	/// Null when the object has no such component.
	/// </summary>
	public Health health
	{
		get
		{
			if (_health == null) _health = GetComponent<Health>();
			return _health;
		}
	}

	public Attack attack
	{
		get
		{
			if (_attack == null) _attack = GetComponent<Attack>();
			return _attack;
		}
	}

	public Movement movement
	{
		get
		{
			if (_movement == null) _movement = GetComponent<Movement>();
			return _movement;
		}
	}

	/// <summary>
	/// Places the object in a room at a grid position and tells the listeners.
	/// </summary>
	public void Initialize(Room room, IntVector2 gridPos)
	{
		this.room = room;
		this.gridPos = gridPos;

		if (OnInitialized != null)
		{
			OnInitialized(this);
		}
	}

	/// <summary>
	/// A pooled object leaves its room, so a reused copy never reports the room it was last in.
	/// </summary>
	public override void BecomePoolableAndDisableComponents()
	{
		if (room != null)
		{
			room.RemoveGridObject(this);
		}
		room = null;
		base.BecomePoolableAndDisableComponents();
	}
}
