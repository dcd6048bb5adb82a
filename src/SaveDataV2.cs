/*
 * Holds one snapshot of the player's saved state as public fields for Json.NET. The single
 * constructor copies every argument, then supplies a default options object, also asking
 * SaveManager for a resave after the initial load, and a default quests object when either is
 * null.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;


[System.Serializable]
public class SaveDataV2
{
    // data parsings
    public int version;
    public string gameVersion;
    public int level;
    public int levelKeys;
    public int rewardedLevel;
    public int coins;
    public int completedTutorial;
    public bool ratedTheGame;
    public string currentCharacter;
    /// <summary>
    /// The initializer is replaced by the constructor argument, so this is null whenever null is
    /// passed.
    /// </summary>
    public Dictionary<string, CharacterSaveDataV2> characters = new Dictionary<string, CharacterSaveDataV2>();
    public OptionsSaveDataV2 optionSettings;
    public QuestSaveDataV2 quests;
    public StatsSaveDataV2 stats;
    public int? preferredLanguage;
    public bool askedForNotifications;
    public bool disabledNotifications;
    public long dailyChestTimer;
    public List<PackagePurchaseState> purchaseState;
    public Dictionary<string, Dictionary<string, string>> dynamicConfigs;
    public bool rewardedBonusCoinsForPirate;
    public bool rewardedBonusCoinsForDungeonMaster;

    /// <summary>
    /// As the only constructor it is also what Json.NET calls when deserializing, matching
    /// parameters to JSON properties by name; the two trailing flags become false when absent.
    /// </summary>
    public SaveDataV2(
            int version, string gameVersion, int level, int levelKeys, int rewardedLevel, int coins, int completedTutorial, bool ratedTheGame, string currentCharacter,
            Dictionary<string, CharacterSaveDataV2> characters, OptionsSaveDataV2 optionSettings, QuestSaveDataV2 quests, StatsSaveDataV2 stats, int? preferredLanguage, 
            bool askedForNotifications, bool disabledNotifications, long dailyChestTimer, List<PackagePurchaseState> purchaseState, Dictionary<string, Dictionary<string,string>> dynamicConfigs,
            bool rewardedBonusCoinsForPirate = false, bool rewardedBonusCoinsForDungeonMaster = false
    ) {
        this.version = version;
        this.gameVersion = gameVersion;
        this.level = level;
        this.levelKeys = levelKeys;
        this.rewardedLevel = rewardedLevel;
        this.coins = coins;
        this.completedTutorial = completedTutorial;
        this.ratedTheGame = ratedTheGame;
        this.currentCharacter = currentCharacter;
        this.characters = characters;
        this.optionSettings = optionSettings;
        this.quests = quests;
        this.stats = stats;
        this.preferredLanguage = preferredLanguage;
        this.askedForNotifications = askedForNotifications;
        this.disabledNotifications = disabledNotifications;
        this.dailyChestTimer = dailyChestTimer;
        this.purchaseState = purchaseState;
        this.dynamicConfigs = dynamicConfigs;
        this.rewardedBonusCoinsForPirate = rewardedBonusCoinsForPirate;
        this.rewardedBonusCoinsForDungeonMaster = rewardedBonusCoinsForDungeonMaster;

        // A null optionSettings, as when saved data has none, gets defaults with Unspecified
        // quality.
        if (this.optionSettings == null) {
            this.optionSettings = new OptionsSaveDataV2(QualityOptionSetting.Unspecified, 3, true, false, false);   
            // also require resave after load so this is saved after init (so we're not hitting disk so often throughout the app lifecycle)
            SaveManager.Instance.requireResavingAfterInitialLoad = true;
        }

        // Unlike the options default, this one leaves requireResavingAfterInitialLoad unchanged;
        // the default passes "1.0", null and two zeros.
        if (this.quests == null) {
            this.quests = new QuestSaveDataV2("1.0", null, 0, 0);
        }
    }
}
