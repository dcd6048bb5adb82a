using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's current set of quests. A set is drawn for the player's level from the quest data
/// in Resources: the level's row (QuestLevelData) decides the mix of difficulties, the quest data
/// (QuestData) the quests. Events go to every quest of the set and to the save's stats. Once every
/// quest of a set has paid out its keys, a new set comes after a cooldown. The set is kept in the
/// save as QuestSaveDataV2.
/// </summary>
public class QuestsManager : Singleton<QuestsManager>
{
	/// <summary>
	/// The quest save format; a save of another version gets a new set.
	/// </summary>
	const string QuestsVersion = "1.0";

	[Header("Data")]
	/// <summary>
	/// A JSON array of QuestData.
	/// </summary>
	[SerializeField]
	private string questDataResource = "Quests/QuestData";
	/// <summary>
	/// One tab-separated row per level, from level 1 (see QuestLevelData); blank lines and lines
	/// starting with # are skipped.
	/// </summary>
	[SerializeField]
	private string questLevelsResource = "Quests/QuestLevels";

	[Header("Sets")]
	[SerializeField]
	private int questsPerSet = 3;
	[SerializeField]
	private float newQuestsCooldownMinutes = 60f;

	public static Action onNewQuestsGenerated;

	private List<QuestData> questData;
	private List<QuestLevelData> questLevels;

	private List<Quest> quests = new List<Quest>();
	private long endTime;
	private long lastCooldownSkip;
	private bool loaded;

	private List<QuestData> QuestDataList
	{
		get
		{
			if (questData == null)
			{
				LoadData();
			}
			return questData;
		}
	}

	private List<QuestLevelData> QuestLevels
	{
		get
		{
			if (questLevels == null)
			{
				LoadData();
			}
			return questLevels;
		}
	}

	void LoadData()
	{
		questData = new List<QuestData>();
		var dataAsset = Resources.Load<TextAsset>(questDataResource);
		if (dataAsset == null)
		{
			Debug.LogError("Quest data not found: " + questDataResource);
		}
		else
		{
			questData = JsonConvert.DeserializeObject<List<QuestData>>(dataAsset.text) ?? new List<QuestData>();
		}

		questLevels = new List<QuestLevelData>();
		var levelsAsset = Resources.Load<TextAsset>(questLevelsResource);
		if (levelsAsset == null)
		{
			Debug.LogError("Quest levels not found: " + questLevelsResource);
		}
		else
		{
			var rows = levelsAsset.text.Split('\n')
				.Select(x => x.TrimEnd('\r'))
				.Where(x => x.Trim().Length > 0 && !x.StartsWith("#"));
			foreach (var row in rows)
			{
				questLevels.Add(new QuestLevelData(questLevels.Count + 1, row));
			}
		}
	}

	void Update()
	{
		// A due set is drawn as soon as its time comes, while the game runs.
		if (loaded && NewQuestsDue)
		{
			GenerateNewQuests();
		}
	}

	/// <summary>
	/// Whether the cooldown to the next set has started and run out.
	/// </summary>
	bool NewQuestsDue
	{
		get { return endTime != 0L && UnbiasedTime.Instance.Now() >= DateTime.FromBinary(endTime); }
	}

	/// <summary>
	/// The row of the given level. Past the last row, the last row's settings go on, under the
	/// level's own number.
	/// </summary>
	public static QuestLevelData GetQuestLevelData(int level)
	{
		var levels = Instance.QuestLevels;
		if (levels.Count == 0)
		{
			Debug.LogError("No quest level data!");
			return new QuestLevelData(level, string.Empty);
		}

		if (level < 1)
		{
			level = 1;
		}
		if (level <= levels.Count)
		{
			return levels[level - 1];
		}

		var last = levels[levels.Count - 1];
		return new QuestLevelData(level, last.LocalizationId, last);
	}

	public QuestData GetQuestData(Quest quest)
	{
		return QuestDataList.FirstOrDefault(x => x.Id == quest.dataId);
	}

	/// <summary>
	/// The quest of the set that must be completed before this one; null when it has none.
	/// </summary>
	public Quest GetPreQuest(Quest quest)
	{
		if (string.IsNullOrEmpty(quest.preQuestId))
		{
			return null;
		}
		return quests.FirstOrDefault(x => x.id == quest.preQuestId);
	}

	/// <summary>
	/// Takes the set from the save. A save without quests, of another version, or with quests
	/// whose data is gone gets a new set; so does one whose next set is already due.
	/// </summary>
	public static void LoadQuests(QuestSaveDataV2 saveData)
	{
		var instance = Instance;
		instance.loaded = true;
		instance.quests = new List<Quest>();
		instance.endTime = 0L;
		instance.lastCooldownSkip = 0L;

		if (saveData == null || saveData.version != QuestsVersion || saveData.quests == null || saveData.quests.Count == 0
			|| saveData.quests.Any(x => x == null || x.Data == null))
		{
			GenerateNewQuests();
			return;
		}

		instance.quests = saveData.quests;
		instance.endTime = saveData.endTime;
		instance.lastCooldownSkip = saveData.lastCooldownSkip;

		if (instance.NewQuestsDue)
		{
			GenerateNewQuests();
		}
	}

	public static QuestSaveDataV2 GetQuestsSaveData()
	{
		var instance = Instance;
		return new QuestSaveDataV2(QuestsVersion, instance.quests, instance.endTime, instance.lastCooldownSkip);
	}

	/// <summary>
	/// Hands an event to the save's stats, to the heroes' custom unlocks and to each quest of the
	/// set, with the hero of the run unless another is given.
	/// </summary>
	public static void HandleQuestEvent(QuestEvent questEvent, Player player = null)
	{
		var stats = SaveManager.Instance.Stats;
		if (stats != null)
		{
			stats.HandleQuestEvent(questEvent);
		}

		if (player == null)
		{
			player = PlayerManager.Instance.CurrentPlayer;
		}

		foreach (var unlock in ResourcesManager.GetAllPlayers().SelectNotNull(x => x.CustomHeroUnlock))
		{
			unlock.HandleQuestEvent(questEvent);
		}

		// A copy, because a completed quest raises _CompleteQuest back through here.
		foreach (var quest in Instance.quests.ToList())
		{
			quest.HandleQuestEvent(questEvent, player);
		}
	}

	/// <summary>
	/// The current set.
	/// </summary>
	public static List<Quest> CurrentQuests
	{
		get { return Instance.quests; }
	}

	/// <summary>
	/// When the next set comes; null while a quest of the set has not paid out its keys.
	/// </summary>
	public static DateTime? NewQuestsTime
	{
		get { return Instance.endTime == 0L ? (DateTime?)null : DateTime.FromBinary(Instance.endTime); }
	}

	/// <summary>
	/// Swaps a quest of the set for a new one of its difficulty (of any, when none is left), with an
	/// event no quest of the set has, and saves; null when there is none.
	/// </summary>
	public static Quest ReplaceQuest(Quest quest)
	{
		var instance = Instance;
		int index = instance.quests.IndexOf(quest);
		if (index < 0)
		{
			return null;
		}
		var data = instance.PickQuestData(instance.quests, 1, quest.Data.Difficulty) ?? instance.PickQuestData(instance.quests, 1, null);
		if (data == null)
		{
			return null;
		}
		var newQuest = instance.CreateQuest(data, string.Empty);
		instance.quests[index] = newQuest;
		Debug.Log("Quest replaced: " + newQuest.Data.Type + " " + newQuest.progressGoal);
		if (onNewQuestsGenerated != null)
		{
			onNewQuestsGenerated();
		}
		return newQuest;
	}

	/// <summary>
	/// Once every quest of the set has paid out its keys, the next set is due after the cooldown.
	/// </summary>
	public static void UpdateNewQuestsTime()
	{
		var instance = Instance;
		if (instance.quests.Count == 0 || instance.quests.Any(x => !x.rewarded))
		{
			return;
		}
		if (instance.endTime != 0L)
		{
			return;
		}

		instance.endTime = UnbiasedTime.Instance.Now().AddMinutes(instance.newQuestsCooldownMinutes).ToBinary();
		Debug.Log("New quests at " + DateTime.FromBinary(instance.endTime));
	}

	/// <summary>
	/// Unfinished quests whose data clears on the given occasion lose their progress; with an
	/// event type other than Unknown, only quests of that type.
	/// </summary>
	public static void ClearQuestsProgress(QuestClearType clearType, QuestEventType eventType)
	{
		foreach (var quest in Instance.quests)
		{
			if (quest.completed || quest.Data == null)
			{
				continue;
			}
			if (quest.Data.ClearType != clearType)
			{
				continue;
			}
			if (eventType != QuestEventType.Unknown && quest.Data.Type != eventType)
			{
				continue;
			}
			quest.SetProgress(0);
		}
	}

	/// <summary>
	/// Drops the set and its cooldown; with generateNewQuests a new set is drawn at once.
	/// </summary>
	public static void ResetQuests(bool generateNewQuests)
	{
		var instance = Instance;
		instance.quests = new List<Quest>();
		instance.endTime = 0L;

		if (generateNewQuests)
		{
			GenerateNewQuests();
		}
	}

	/// <summary>
	/// Draws a new set for the player's level. Each slot takes a difficulty from the level's row
	/// and a quest of that difficulty whose event no quest of the set has yet; a quest with a
	/// pre-quest brings the pre-quest along when there is room for both.
	/// </summary>
	static void GenerateNewQuests()
	{
		var instance = Instance;
		var levelData = GetQuestLevelData(SaveManager.Instance.Level);
		var newQuests = new List<Quest>();
		var counts = new Dictionary<QuestDifficulty, int>
		{
			{ QuestDifficulty.Easy, 0 },
			{ QuestDifficulty.Medium, 0 },
			{ QuestDifficulty.Hard, 0 },
		};

		while (newQuests.Count < instance.questsPerSet)
		{
			var difficulty = levelData.GetDifficulty(counts[QuestDifficulty.Easy], counts[QuestDifficulty.Medium], counts[QuestDifficulty.Hard]);
			int room = instance.questsPerSet - newQuests.Count;

			var data = instance.PickQuestData(newQuests, room, difficulty) ?? instance.PickQuestData(newQuests, room, null);
			if (data == null)
			{
				break;
			}

			string preQuestId = string.Empty;
			if (data.PreQuestId != 0)
			{
				var preData = instance.QuestDataList.First(x => x.Id == data.PreQuestId);
				var preQuest = instance.CreateQuest(preData, string.Empty);
				newQuests.Add(preQuest);
				counts[preData.Difficulty]++;
				preQuestId = preQuest.id;
			}

			newQuests.Add(instance.CreateQuest(data, preQuestId));
			counts[data.Difficulty]++;
		}

		if (newQuests.Count == 0)
		{
			Debug.LogError("No quests could be made for level " + levelData.Level);
		}

		instance.quests = newQuests;
		instance.endTime = 0L;
		Debug.Log("New quests: " + string.Join(", ", newQuests.Select(x => x.Data.Type + " " + x.progressGoal + (x.target != string.Empty ? " " + x.target : string.Empty)).ToArray()));

		if (onNewQuestsGenerated != null)
		{
			onNewQuestsGenerated();
		}
	}

	/// <summary>
	/// A random quest data for the next slot: of the difficulty (any when null), with an event the
	/// set does not have yet, and fitting the slots left (with its pre-quest, whose data must
	/// exist and have no pre-quest itself).
	/// </summary>
	QuestData PickQuestData(List<Quest> taken, int slotsLeft, QuestDifficulty? difficulty)
	{
		var takenTypes = taken.Select(x => x.Data.Type).ToList();
		var candidates = QuestDataList.Where(x =>
		{
			if (difficulty.HasValue && x.Difficulty != difficulty.Value) return false;
			if (takenTypes.Contains(x.Type)) return false;
			if (x.PreQuestId == 0) return true;
			var pre = QuestDataList.FirstOrDefault(y => y.Id == x.PreQuestId);
			return slotsLeft >= 2 && pre != null && pre.PreQuestId == 0 && pre.Type != x.Type && !takenTypes.Contains(pre.Type);
		}).ToList();

		return candidates.Random();
	}

	Quest CreateQuest(QuestData data, string preQuestId)
	{
		int goal = UnityEngine.Random.Range(data.MinGoal, Mathf.Max(data.MinGoal, data.MaxGoal) + 1);
		return new Quest(Guid.NewGuid().ToString("N"), data.Id, false, data.KeyReward, 0, goal, PickTarget(data), preQuestId);
	}

	/// <summary>
	/// Specify quests name any hero (from Targets when given), SpecifyOwn quests one the player
	/// has unlocked; other quests a grid object name from Targets, or none.
	/// </summary>
	string PickTarget(QuestData data)
	{
		List<string> candidates;
		switch (data.PlayerType)
		{
			case QuestPlayerType.Specify:
				candidates = data.Targets != null && data.Targets.Count > 0
					? data.Targets
					: ResourcesManager.GetAllPlayers().Where(x => !x.unfinished).Select(x => x.localizationID).ToList();
				break;
			case QuestPlayerType.SpecifyOwn:
				candidates = SaveManager.Instance.GetAllUnlockedPlayers().Select(x => x.localizationID).ToList();
				break;
			default:
				candidates = data.Targets ?? new List<string>();
				break;
		}

		return candidates.Random() ?? string.Empty;
	}
}
