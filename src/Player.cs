using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A hero: the grid object the player plays. Its id is the key of its save data; the
/// localization ids name it, describe it and give its unlock quest text. The flags say how a
/// locked hero can be had: bought, drawn from the prize machine, or found as a secret.
/// </summary>
public class Player : GridObject
{
	[Header("Hero")]
	public string localizationID;
	public string localizationDescID;
	public string localizationQuestID;

	public bool availableForPurchase;
	public bool availableInVendingMachine;
	public bool isSecretUnlockable;
	/// <summary>
	/// A locked hero with this flag is announced on the start screen once.
	/// </summary>
	public bool announceOnRelease;

	/// <summary>
	/// A copy shown in the interface rather than played: it never collects, never counts for
	/// quests. Cleared when the copy is reused from the pool.
	/// </summary>
	public bool isDummy;

	[Header("Levels")]
	/// <summary>
	/// The reward for reaching level 2 is the first entry, level 3 the second, and so on.
	/// </summary>
	[SerializeField]
	private LevelUpRewardType[] levelUpRewards = new LevelUpRewardType[0];

	/// <summary>
	/// Stats by tier, in rising tier order; the last one whose tier the hero's level has reached is
	/// in force.
	/// </summary>
	[SerializeField]
	private List<TieredStats> tieredStats = new List<TieredStats>();

	[Header("Costumes")]
	/// <summary>
	/// Idle figure of each costume, index 0 the starting one; a Costume level-up reward opens the
	/// next.
	/// </summary>
	public Transform[] CostumeIdleDisplays = new Transform[0];

	[Header("Character select")]
	/// <summary>
	/// What the hero shows off toward each direction, in the order of IntVector2.cardinalDirections
	/// (up, right, down, left).
	/// </summary>
	[SerializeField]
	private CharacterSelectDisplay[] characterSelectDisplays = { new CharacterSelectDisplay(), new CharacterSelectDisplay(), new CharacterSelectDisplay(), new CharacterSelectDisplay() };
	/// <summary>
	/// The enemies above and below (left and right) are woken together.
	/// </summary>
	public bool downAndUpDisplaySimultaneous;
	public bool leftAndRightDisplaySimultaneous;
	/// <summary>
	/// Seconds to wait before turning to the next direction; -1 keeps the screen's.
	/// </summary>
	public float turnWaitTimeOverride = -1f;

	[Header("Companions")]
	/// <summary>
	/// The companions that come with the hero into each room it enters.
	/// </summary>
	[SerializeField]
	private CompanionBase[] companions = new CompanionBase[0];

	private static readonly KeyCode[] moveKeys = { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow };

	private Animator _animator;
	private CustomHeroUnlock _customHeroUnlock;
	private bool powersReady;
	private CompanionBase[] companionCopies = new CompanionBase[0];

	public Animator animator
	{
		get
		{
			if (_animator == null) _animator = GetComponent<Animator>();
			return _animator;
		}
	}

	/// <summary>
	/// The hero in a room takes the player's moves (the arrow keys) while gameplay is shown and the
	/// interface lets it move.
	/// </summary>
	void Update()
	{
		InterfaceManager ui = InterfaceManager.Instance;
		if (isDummy || room == null || health.dead || !ui.PlayerCanMove || ui.CurrentScreen == null || ui.CurrentScreen.type != InterfaceScreenType.Gameplay)
		{
			return;
		}
		int key = System.Array.FindIndex(moveKeys, Input.GetKeyDown);
		if (key >= 0)
		{
			Step(IntVector2.cardinalDirections[key]);
		}
	}

	/// <summary>
	/// One step in the direction: the hero turns that way, then an open door there leads into the
	/// next room (a locked one shows why), something with hearts there (a crate too) is attacked,
	/// a blocker there is interacted with, and otherwise the hero moves there and picks up what
	/// lies there.
	/// </summary>
	private void Step(IntVector2 direction)
	{
		IntVector2 cell = gridPos + direction;
		movement.TryRotateTo(direction);
		List<GridObject> there = room.gridObjects.Where(x => x != null && x != this && x.gridPos == cell).ToList();
		RoomDoor door = there.SelectNotNull(x => x.GetComponent<RoomDoor>()).FirstOrDefault();
		InteractableMovementBlocker blocker = there.SelectNotNull(x => x.GetComponent<InteractableMovementBlocker>()).FirstOrDefault(x => x.blockMovement);
		if (door != null)
		{
			if (door.locked)
			{
				door.ShowLockedFeedback();
			}
			else
			{
				LevelDirector.Instance.EnterNextRoom(door);
			}
		}
		else if (there.Any(x => x.health != null))
		{
			attack.TryAttack(false);
		}
		else if (blocker != null)
		{
			blocker.Interact();
		}
		else if (movement.TryMoveTo(cell))
		{
			if (direction == IntVector2.up)
			{
				QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.MoveForward, this), this);
			}
			room.GetPickups(true).Where(x => x.gridObject.gridPos == cell).ToList().ForEach(x => x.PickedUpBy(this));
		}
	}

	/// <summary>
	/// The hero's own unlock quest; null for heroes unlocked otherwise.
	/// </summary>
	public CustomHeroUnlock CustomHeroUnlock
	{
		get
		{
			if (_customHeroUnlock == null) _customHeroUnlock = GetComponent<CustomHeroUnlock>();
			return _customHeroUnlock;
		}
	}

	public CharacterSelectDisplay GetCharacterSelectDisplayForDirection(IntVector2 direction)
	{
		return characterSelectDisplays[System.Array.IndexOf(IntVector2.cardinalDirections, direction)];
	}

	/// <summary>
	/// Readies the hero's power (its "power ready" animation); ExecutePowers then lets it go and
	/// InterruptPowers calls it off. Both do nothing when no power is ready.
	/// </summary>
	public void ReadyPowers()
	{
		powersReady = true;
		animator.SetTriggerIfExists("power ready");
	}

	public void ExecutePowers()
	{
		EndPowers("power execute");
	}

	public void InterruptPowers()
	{
		EndPowers("power interrupt");
	}

	private void EndPowers(string trigger)
	{
		if (powersReady)
		{
			powersReady = false;
			animator.SetTriggerIfExists(trigger);
		}
	}

	/// <summary>
	/// The highest level the hero's rewards go to: 1 plus one level per reward.
	/// </summary>
	public int MaxLevelFromRewards { get { return levelUpRewards.Length + 1; } }

	/// <summary>
	/// What the hero gets on reaching the given level; Unknown for level 1 and past the last
	/// reward.
	/// </summary>
	public LevelUpRewardType GetLevelUpReward(int level)
	{
		int index = level - 2;
		if (index < 0 || index >= levelUpRewards.Length)
		{
			return LevelUpRewardType.Unknown;
		}
		return levelUpRewards[index];
	}

	/// <summary>
	/// The hero's tier is its saved level. The stats of that tier are handed to the tiered
	/// components (health, attack), so the hero shows and plays with its levelled stats.
	/// </summary>
	public int GetTier()
	{
		int tier = SaveManager.Instance.GetHeroLevel(this);

		TieredStats stats = tieredStats.Where(x => x != null && x.tier <= tier).LastOrDefault();
		if (stats != null)
		{
			foreach (var component in GetComponentsInChildren<ITieredComponent>(true))
			{
				component.SetStats(stats);
			}
		}
		return tier;
	}

	/// <summary>
	/// Shows the costume the save holds for this hero on each of its mesh animators.
	/// </summary>
	public void RefreshMeshAnimators()
	{
		int costumeIndex = SaveManager.Instance.GetHeroCostumeIndex(this);
		foreach (var meshAnimator in GetComponentsInChildren<MeshAnimator>(true))
		{
			meshAnimator.SetSkinIndex(costumeIndex);
		}
	}

	/// <summary>
	/// A pickup the hero walked onto: it counts to the run's score, coins go to the save (and the
	/// CollectCoin quests), hearts to its health. Dummies take nothing.
	/// </summary>
	public void Pickup(Pickup pickup)
	{
		if (isDummy || pickup == null)
		{
			return;
		}
		PlayerManager.Instance.AddScore(pickup.gridObject);

		switch (pickup.effect)
		{
			case PickupEffect.Coin:
				SaveManager.Instance.AddCoins(pickup.value, CoinSourceReason.Pickup, pickup.name);
				QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.CollectCoin, pickup.gridObject, pickup.value), this);
				break;
			case PickupEffect.Heal:
				if (health != null)
				{
					health.Heal(pickup.value);
				}
				break;
		}
	}

	/// <summary>
	/// The hero's companions start at it in the room it entered: a copy from the pool for each,
	/// kept from room to room until it goes back to the pool (its work in a room done).
	/// </summary>
	public void SpawnCompanions()
	{
		if (companionCopies.Length != companions.Length)
		{
			companionCopies = new CompanionBase[companions.Length];
		}
		for (int i = 0; i < companions.Length; i++)
		{
			if (companionCopies[i] == null || companionCopies[i].poolable)
			{
				companionCopies[i] = ResourcesManager.InstantiatePoolable(companions[i]);
			}
			companionCopies[i].SpawnAtOwner(this);
		}
	}

	public override void BecomeActiveFromPool()
	{
		isDummy = false;
		base.BecomeActiveFromPool();
	}

	/// <summary>
	/// The hero's companions go back to the pool with it.
	/// </summary>
	public override void BecomePoolableAndDisableComponents()
	{
		foreach (CompanionBase companion in companionCopies.Where(x => x != null && !x.poolable))
		{
			companion.BecomePoolableAndDisableComponents();
		}
		base.BecomePoolableAndDisableComponents();
	}
}

/// <summary>
/// What a hero does on the character select screen toward one direction: its action, the seconds
/// before it, and the seconds before the enemies of that direction are woken.
/// </summary>
[System.Serializable]
public class CharacterSelectDisplay
{
	public CharacterSelectAction characterAction;
	public float characterActionDelay;
	public float enemyDelay;
	/// <summary>
	/// What stands toward that direction on the preview.
	/// </summary>
	public List<CharacterSelectEnemyDisplay> enemies = new List<CharacterSelectEnemyDisplay>();
}

/// <summary>
/// One enemy (dummy, trap, tile or blocker) of a direction on the preview, range cells from the hero.
/// </summary>
[System.Serializable]
public class CharacterSelectEnemyDisplay
{
	public CharacterSelectEnemy enemy;
	public int range = 1;
}
