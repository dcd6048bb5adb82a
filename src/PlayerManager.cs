using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The hero of the run and the run's figures (its score by experience type, the monsters defeated,
/// the rooms completed), and the hero levelling rules: the experience each level needs and the
/// highest level.
/// </summary>
public class PlayerManager : Singleton<PlayerManager>
{
	[Header("Levels")]
	/// <summary>
	/// Experience to go from level 1 to 2 is the first entry, from 2 to 3 the second, and so on;
	/// the highest level is one more than the number of entries.
	/// </summary>
	[SerializeField]
	private int[] experienceToLevelUp = new int[] { 100, 200, 350, 500, 700, 950, 1250, 1600, 2000 };
	/// <summary>
	/// A hero won again from the prize machine brings this share of the experience its level needs.
	/// </summary>
	[SerializeField]
	private float duplicateExperienceShare = 0.5f;

	/// <summary>
	/// The hero in play; null outside a run.
	/// </summary>
	public Player CurrentPlayer { get; private set; }
	/// <summary>
	/// The prefab of the hero of the latest run, kept after the run ends for the results.
	/// </summary>
	public Player PreviousPlayerPrefab { get; private set; }
	public int RoomsCompleted { get; private set; }
	/// <summary>
	/// The monsters and bosses the hero defeated in the run.
	/// </summary>
	public List<GridObject> MonstersDefeated { get; private set; } = new List<GridObject>();

	/// <summary>
	/// Raised each time the current hero is placed in a room.
	/// </summary>
	public event Action<Player> onPlayerSpawned;

	/// <summary>
	/// Raised when a run starts and when its score, its rooms completed or its hero's hearts change.
	/// </summary>
	public Action onRunChanged;

	private Dictionary<ExperienceRewardType, int> scores = new Dictionary<ExperienceRewardType, int>();

	/// <summary>
	/// The hero being looked at on character select (not yet chosen); null elsewhere.
	/// </summary>
	public Player TemporarySelectedPlayer
	{
		get { return temporarySelectedPlayer; }
		set
		{
			temporarySelectedPlayer = value;
			if (value != null)
			{
				Debug.Log("Character select shows " + value.id);
			}
		}
	}
	private Player temporarySelectedPlayer;

	/// <summary>
	/// The secret heroes still locked, which the dungeon may hide behind a blocker.
	/// </summary>
	public List<Player> SecretHeroes { get; private set; } = new List<Player>();

	/// <summary>
	/// The chance that a tile that can hide a secret hero's blocker does, while one may appear.
	/// </summary>
	public float secretBlockerSpawnChance = 0.1f;

	/// <summary>
	/// Set once a secret hero's blocker is in the run; a run holds one at most.
	/// </summary>
	public bool SecretHeroBlockerSpawnedThisRun { get; set; }

	/// <summary>
	/// The secret heroes still locked that have a blocker (their SecretHeroBlocker), with it.
	/// </summary>
	public Dictionary<Player, SecretHeroBlocker> SecretHeroBlockers
	{
		get { return SecretHeroes.Where(x => x.GetComponent<SecretHeroBlocker>() != null).ToDictionary(x => x, x => x.GetComponent<SecretHeroBlocker>()); }
	}

	/// <summary>
	/// A secret hero's blocker may appear: none has this run and a locked secret hero has one.
	/// </summary>
	public bool CanSpawnSecretHeroBlocker
	{
		get { return !SecretHeroBlockerSpawnedThisRun && SecretHeroBlockers.Count > 0; }
	}

	/// <summary>
	/// Starts a run with the tutorial's hero, else the hero chosen in the save: a copy from the
	/// pool becomes the current hero and the run's figures start again.
	/// </summary>
	public Player SpawnPlayer(Transform container)
	{
		Player prefab = TutorialManager.Hero ?? SaveManager.Instance.SelectedPlayer;
		if (prefab == null)
		{
			Debug.LogError("No hero to spawn!");
			return null;
		}

		if (CurrentPlayer != null)
		{
			CurrentPlayer.BecomePoolableAndDisableComponents();
		}

		PreviousPlayerPrefab = prefab;
		RoomsCompleted = 0;
		MonstersDefeated = new List<GridObject>();
		SecretHeroBlockerSpawnedThisRun = false;
		scores.Clear();

		CurrentPlayer = ResourcesManager.InstantiatePoolable(prefab, container, true, true, true);
		CurrentPlayer.OnInitialized -= OnPlayerPlaced;
		CurrentPlayer.OnInitialized += OnPlayerPlaced;
		CurrentPlayer.GetTier();
		CurrentPlayer.RefreshMeshAnimators();
		CurrentPlayer.health.onHeartsChanged -= RunChanged;
		CurrentPlayer.health.onHeartsChanged += RunChanged;
		RunChanged();
		return CurrentPlayer;
	}

	private void RunChanged()
	{
		if (onRunChanged != null)
		{
			onRunChanged();
		}
	}

	/// <summary>
	/// The hero entered a room: its companions join it there.
	/// </summary>
	private void OnPlayerPlaced(GridObject hero)
	{
		if (hero != CurrentPlayer)
		{
			return;
		}
		CurrentPlayer.SpawnCompanions();
		if (onPlayerSpawned != null)
		{
			onPlayerSpawned(CurrentPlayer);
		}
	}

	/// <summary>
	/// Counts what the object is worth to the run's score under its experience type (and to the
	/// RunScore quests). A defeated monster or boss also joins MonstersDefeated; the door of a
	/// cleared room (RoomCleared) counts a completed room.
	/// </summary>
	public void AddScore(GridObject source)
	{
		ExperienceRewardType type = source.ExperienceType;
		scores[type] = GetTotalScore(type) + source.experience.Value;
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.RunScore, source, source.experience.Value));
		if (source.type == GridObjectType.Monster || source.type == GridObjectType.Boss)
		{
			MonstersDefeated.Add(source);
		}
		if (type == ExperienceRewardType.RoomCleared)
		{
			RoomsCompleted++;
		}
		RunChanged();
	}

	/// <summary>
	/// The run's score of one experience type.
	/// </summary>
	public int GetTotalScore(ExperienceRewardType type)
	{
		int score;
		scores.TryGetValue(type, out score);
		return score;
	}

	public int GetTotalScoreForAllTypes()
	{
		return scores.Values.Sum();
	}

	/// <summary>
	/// Experience to go from the given level to the next. Levels below 1 count as 1; at and past
	/// the highest level it is the last step's, so a bar always has a size.
	/// </summary>
	public int GetExperienceToLevelUp(int level)
	{
		int index = Mathf.Clamp(level - 1, 0, experienceToLevelUp.Length - 1);
		return experienceToLevelUp[index];
	}

	/// <summary>
	/// Experience a duplicate of a hero at the given level brings: duplicateExperienceShare of the
	/// experience that level needs, so a duplicate moves a hero on as far at every level.
	/// </summary>
	public int GetExperienceToAddFromDuplicate(int level)
	{
		return Mathf.CeilToInt(GetExperienceToLevelUp(level) * duplicateExperienceShare);
	}

	/// <summary>
	/// The hero's highest level: its level-up rewards run out there, or the experience table does,
	/// whichever is first. Without a hero, the table's.
	/// </summary>
	public int GetMaxLevel(Player hero = null)
	{
		int maxLevel = experienceToLevelUp.Length + 1;
		if (hero != null)
		{
			maxLevel = Mathf.Min(maxLevel, hero.MaxLevelFromRewards);
		}
		return maxLevel;
	}

	/// <summary>
	/// Reads which secret heroes are still locked.
	/// </summary>
	public void RefreshSecretHeroes()
	{
		SecretHeroes = ResourcesManager.GetAllPlayers()
			.Where(x => x.isSecretUnlockable && !SaveManager.Instance.IsHeroUnlocked(x))
			.ToList();
	}
}
