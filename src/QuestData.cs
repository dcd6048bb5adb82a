using System;
using System.Collections.Generic;

/// <summary>
/// One kind of quest, a row of the quest data in Resources. A Quest keeps only its Id (dataId) and
/// looks the rest up through QuestsManager.
/// </summary>
[Serializable]
public class QuestData
{
	public int Id;
	/// <summary>
	/// The event that moves the quest on.
	/// </summary>
	public QuestEventType Type;
	public QuestDifficulty Difficulty;
	public string LocalizationId;
	/// <summary>
	/// Specify: the target is any hero's localizationID; SpecifyOwn: one of the heroes the player
	/// has unlocked; None: the target, if any, is a grid object name from Targets.
	/// </summary>
	public QuestPlayerType PlayerType;
	public QuestReviveType ReviveType;
	/// <summary>
	/// When unfinished progress is lost: after dying (each new run), after each door, or never.
	/// </summary>
	public QuestClearType ClearType;
	public List<string> Targets = new List<string>();
	/// <summary>
	/// The goal is drawn between these, both included.
	/// </summary>
	public int MinGoal = 1;
	public int MaxGoal = 1;
	public int KeyReward = 1;
	/// <summary>
	/// The Id of a quest that must be completed first; 0 for none.
	/// </summary>
	public int PreQuestId;
}
