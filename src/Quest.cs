/*
 * Tracks one quest's progress from gameplay events and pays out its key reward. It also parses
 * per-level quest settings that decide which difficulty a new quest slot gets. Events arrive as
 * QuestEvent values in HandleQuestEvent, which filters them by the quest data's event type, an
 * unfinished prerequisite, whether a continue was used, and the target. It then advances progress
 * through SetProgress, so onProgress listeners see each change. On reaching the goal, the quest
 * raises a _CompleteQuest event back through QuestsManager, after which ShouldRewardPlayer hands
 * out keys one per call. QuestLevelData is built from one tab-separated row, and its GetDifficulty
 * weighs the difficulty slots that remain open.
 */
using System;
using System.Collections.Generic;
using GameAnalyticsSDK;
using Newtonsoft.Json;
using UnityEngine;

public struct QuestEvent
{
    /// <summary>
    /// step defaults to 1, so a plain event adds one unit of progress.
    /// </summary>
    public QuestEvent(QuestEventType type, GridObject gridObject = null, int step = 1)
    {
        this.type = type;
        this.gridObject = gridObject;
        this.step = step;
    }

    public QuestEventType type;
    public GridObject gridObject;
    public int step;
}

[Serializable]
public class Quest
{
    /// <summary>
    /// Used when loading saved quests. Data is looked up through QuestsManager.Instance here, so
    /// that manager must exist before any quest is deserialized.
    /// </summary>
    [JsonConstructor]
    public Quest(
        string id, 
        int dataId, 
        bool completed, 
        int keyReward, 
        int currentProgress, 
        int progressGoal, 
        string target = "", 
        string preQuestId = "", 
        int runCount = 0)
    {
        this.id = id;
        this.dataId = dataId;
        this.completed = completed;
        this.keyReward = keyReward;
        this.currentProgress = currentProgress;
        this.progressGoal = progressGoal;
        this.target = target;
        this.preQuestId = preQuestId;
        this.runCount = runCount;
        // The lookup receives this quest, so it runs after every field above has been assigned.
        this.Data = QuestsManager.Instance.GetQuestData(this);
    }
    public string id;
    public int dataId;
    public bool completed;
    public bool rewarded;
    public int keyReward;
    public int currentProgress;
    public int progressGoal;
    public string target;
    public string preQuestId;
    public int runCount;

    /// <summary>
    /// JsonIgnore members are runtime state only and start at their defaults after each load.
    /// </summary>
    [JsonIgnore]
    public bool tutorialQuest;
    [JsonIgnore]
    public int progressAtStartOfRun;
    [JsonIgnore]
    public string overrideLocalizationId;
    [JsonIgnore]
    public Action<Quest> onProgress;
    
    [JsonIgnore]
    public QuestData Data { get; private set; }
    [JsonIgnore]
    public float TotalProgressPercent => currentProgress / (float)progressGoal;
    [JsonIgnore]
    public int FinalRewardAmount => 0;
    
    [JsonIgnore]
    public string LocalizationID
    {
        get
        {
            // An override always wins. Missing data yields the literal "UNKNOWN" rather than null.
            if (!string.IsNullOrEmpty(overrideLocalizationId)) return overrideLocalizationId;
            if (Data == null) return "UNKNOWN"; 
            
            return Data.LocalizationId;
        }
    }
    
    [JsonIgnore]
    public string TargetLocalizationID
    {
        get
        {
            // The raw target is returned unchanged when there is no data, the target is empty, or
            // the player type is anything other than Specify.
            if (Data == null || target == string.Empty || Data.PlayerType != QuestPlayerType.Specify)
                return target;
            
            // Trailing "_boss" (5 chars) or "_enemy" (6 chars) is moved to the front. For example,
            // "Fire Boss" becomes "fire_boss" and then "boss_fire"; "Ice Enemy" becomes
            // "enemy_ice".
            string localizationId = target.Trim().ToLower().Replace(" ", "_");
            if (localizationId.EndsWith("_boss")) {
                localizationId = "boss_" + localizationId.Substring(0, localizationId.Length - 5);
            } else if (localizationId.EndsWith("_enemy")) {
                localizationId = "enemy_" + localizationId.Substring(0, localizationId.Length - 6);
            }
            return localizationId;
        }
    }
    
    public void StartOfRun()
    {
        // Snapshot used to measure how much progress this run added, and one more run with this
        // quest (the skip shows from the third).
        progressAtStartOfRun = currentProgress;
        runCount++;
    }

    public void HandleQuestEvent(QuestEvent questEvent, Player player)
    {
        // A completed quest ignores all further events, so progress never moves past completion.
        if (completed) return;
        if (Data.Type != questEvent.type) return;
        
        // A quest with no prerequisite is not gated. Otherwise the prerequisite must be completed
        // before any event counts.
        var pre = QuestsManager.Instance.GetPreQuest(this);
        if (pre != null && !pre.completed)
        {
            return;
        }

        // NeedRevive quests count only after a continue was used; NoRevive quests count only
        // without one. Any other revive type passes both checks.
        if (Data.ReviveType == QuestReviveType.NeedRevive && !InterfaceManager.Instance.ContinueUsed)
            return;
        if (Data.ReviveType == QuestReviveType.NoRevive && InterfaceManager.Instance.ContinueUsed)
            return;

        // An empty target accepts every source. Specify and SpecifyOwn match the player's
        // localizationID and never count dummy players. Other types match the grid object's name,
        // so events without a gridObject are dropped.
        if (target != string.Empty)
        {
            if (Data.PlayerType == QuestPlayerType.Specify || Data.PlayerType == QuestPlayerType.SpecifyOwn)
            {
                if (player == null || player.localizationID != target || player.isDummy) return;
            }
            else
            {
                if (questEvent.gridObject == null || questEvent.gridObject.name != target) return;
            }
        }

        if (CheatsManager.GetSwitch(CheatSwitchType.QuickQuest))
        {
            // The QuickQuest cheat halves the remaining gap, using integer division, when more
            // than 3 remain. For example, with goal 10 and progress 0, progress jumps to 5 and the
            // step then makes it 6.
            if (progressGoal - currentProgress > 3)
            {
                currentProgress += (progressGoal - currentProgress) / 2;
            }
        }
        
        // Goes through SetProgress so the value is clamped and onProgress fires on every accepted
        // event.
        SetProgress(currentProgress + questEvent.step);
        
        if (currentProgress >= progressGoal)
        {
            completed = true;
            // Re-enters QuestsManager with no gridObject, so quests whose type is _CompleteQuest
            // advance when another quest finishes.
            QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType._CompleteQuest));
        }
        //guid 本地引导中的埋点
        if (TutorialManager.IsTutorialInProgress)
        {

            // Tutorial analytics fire only on reaching progress 1 or 2 for these two event types.
            switch (Data.Type)
            {
                case QuestEventType.SpecialRoleResistAttack:
                    if (currentProgress == 1)
                    {
                        Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialDefence1);
                    }
                    else if (currentProgress == 2)
                    {
                        Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialDefence2);
                    }
                    break;
                case QuestEventType.DefeatMonster:
                    // DefeatMonster progress is logged only during the archer tutorial stage.
                    if (TutorialManager.CurrentStage == TutorialStage.ArcherTutorial)
                    {
                        if (currentProgress == 1)
                        {
                            Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialShot1);
                        }
                        else if (currentProgress == 2)
                        {
                            Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialShot2);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns true while a key is still due. With awardKeys false, it only asks and changes
    /// nothing. ForceNewQuests lets an unfinished quest pay out as well.
    /// </summary>
    public bool ShouldRewardPlayer(bool awardKeys)
    {
        if (rewarded) return false;
        if (keyReward <= 0) return false;
        if (!completed && !InterfaceManager.Instance.ForceNewQuests)
            return false;
        
        if (awardKeys)
        {
            // Each awarding call moves exactly one key from keyReward into level keys. For
            // example, keyReward 3 needs three calls, and only the third sets rewarded.
            keyReward--;
            SaveManager.Instance.AddLevelKeys(1);
            if (keyReward <= 0)
            {
                rewarded = true;
                // Runs once, when the last key has been paid.
                QuestsManager.UpdateNewQuestsTime();
            }

            // Tutorial quests send nothing. Other quests send one progression event per key
            // awarded, marked Fail if the quest was unfinished, with progressGoal as the score.
            if (!tutorialQuest)
            {
                GameAnalytics.NewProgressionEvent(
                    completed ? GAProgressionStatus.Complete : GAProgressionStatus.Fail,
                    "Quest",
                    Data.Type.ToString(),
                    progressGoal
                );
            }
        }
        
        return true;
    }

    public void SetProgress(int progress)
    {
        // For example, with goal 5, a value of 7 becomes 5 and -1 becomes 0.
        currentProgress = Mathf.Clamp(progress, 0, progressGoal);
        onProgress?.Invoke(this);
    }
}

public class QuestLevelData
{
    /// <summary>
    /// Row fields in order: needed keys, difficulty level, rewards as "coins;hero", and
    /// localization id. A row with fewer than 4 fields sets Level to 0 and leaves every other field
    /// at its default.
    /// </summary>
    public QuestLevelData(int level, string dataString)
    {
        Level = level;
        string[] splits = dataString.Split('\t');
        if (splits.Length < 4)
        {
            Level = 0;
            Debug.LogWarning("QuestLevelData error data " + level);
            return;
        }

        int index = 0;
        NeedKeys = Convert.ToInt32(splits[index]); ++index;
        DifficultyLevel = Convert.ToInt32(splits[index]); ++index;
        // "120;Archer" gives 120 coins and hero "Archer". Without a semicolon the hero is empty.
        string[] rewardSplits = splits[index].Split(';');
        RewardCoins = Convert.ToInt32(rewardSplits[0]);
        if (rewardSplits.Length > 1) RewardHero = rewardSplits[1];
        else RewardHero = string.Empty;
        ++index;
        LocalizationId = splits[index];
    }

    /// <summary>
    /// Copies another level's rewards and requirements under a new level number and localization
    /// id.
    /// </summary>
    public QuestLevelData(int level, string localizationId, QuestLevelData other)
    {
        Level = level;
        LocalizationId = localizationId;
        NeedKeys = other.NeedKeys;
        DifficultyLevel = other.DifficultyLevel;
        RewardCoins = other.RewardCoins;
        RewardHero = other.RewardHero;
    }

    [ReadOnly] public int Level;
    [ReadOnly] public int NeedKeys;
    [ReadOnly] public int DifficultyLevel;
    [ReadOnly] public int RewardCoins;
    [ReadOnly] public string RewardHero;
    [ReadOnly] public string LocalizationId;
    
    /// <summary>
    /// Caps per difficulty come from DifficultyLevel, minus the counts already present. For
    /// example, level 3 with 2 easy and 1 medium leaves one Easy and one Medium slot, weighted 4:2,
    /// so Easy wins about two times in three. Levels outside 1 to 6 have no caps and return Easy.
    /// </summary>
    public QuestDifficulty GetDifficulty(int easyCount, int mediumCount, int hardCount)
    {
        int maxEasy = 0;
        int maxMedium = 0;
        int maxHard = 0;
        
        WeightedDictionary<QuestDifficulty> dictionary = new WeightedDictionary<QuestDifficulty>();

        switch (DifficultyLevel)
        {
            case 1:
            {
                maxEasy = 3;
                maxMedium = 0;
                maxHard = 0;
                
                dictionary.Set(QuestDifficulty.Easy, 6);
                break;
            }
            case 2:
            {
                maxEasy = 3;
                maxMedium = 1;
                maxHard = 0;
                
                dictionary.Set(QuestDifficulty.Easy, 5);
                dictionary.Set(QuestDifficulty.Medium, 1);
                break;
            }
            case 3:
            {
                maxEasy = 3;
                maxMedium = 2;
                maxHard = 0;
                
                dictionary.Set(QuestDifficulty.Easy, 4);
                dictionary.Set(QuestDifficulty.Medium, 2);
                break;
            }
            case 4:
            {
                maxEasy = 3;
                maxMedium = 3;
                maxHard = 0;
                
                dictionary.Set(QuestDifficulty.Easy, 3);
                dictionary.Set(QuestDifficulty.Medium, 3);
                break;
            }
            case 5:
            {
                maxEasy = 2;
                maxMedium = 3;
                maxHard = 1;
                
                dictionary.Set(QuestDifficulty.Easy, 2);
                dictionary.Set(QuestDifficulty.Medium, 3);
                dictionary.Set(QuestDifficulty.Hard, 1);
                break;
            }
            case 6:
            {
                maxEasy = 2;
                maxMedium = 3;
                maxHard = 2;
                
                dictionary.Set(QuestDifficulty.Easy, 2);
                dictionary.Set(QuestDifficulty.Medium, 3);
                dictionary.Set(QuestDifficulty.Hard, 2);
                break;
            }
        }
        
        // A count above its cap makes the value negative, and the loops below then add nothing for
        // that difficulty.
        maxEasy -= easyCount;
        maxMedium -= mediumCount;
        maxHard -= hardCount;
        
        List<QuestDifficulty> openSlots = new List<QuestDifficulty>();
        for (int i = 0; i < maxEasy; ++i) {openSlots.Add(QuestDifficulty.Easy);}
        for (int i = 0; i < maxMedium; ++i) {openSlots.Add(QuestDifficulty.Medium);}
        for (int i = 0; i < maxHard; ++i) {openSlots.Add(QuestDifficulty.Hard);}

        // With no slot left, Easy is returned as a fallback even when Easy is full.
        if (openSlots.Count <= 0)
        {
            return QuestDifficulty.Easy;
        }

        // A single open slot is returned directly, without a draw.
        if (openSlots.Count == 1)
        {
            return openSlots[0];
        }

        // Every case gives a nonzero cap only to difficulties it also weights, so some open slot
        // can always be drawn and the loop ends.
        var random = dictionary.Random();
        // Each entry in openSlots is a remaining slot, so draws repeat until the weighted pick
        // lands on a difficulty that still has room. Weights only bias which open difficulty wins.
        while (!openSlots.Contains(random))
        {
            random = dictionary.Random();
        }
        return random;
    }
}
