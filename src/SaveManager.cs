/*
 * Keeps the player's persistent progress in memory: coins, quest level and keys, per-hero records,
 * options, stats, purchase-package flags and free-form config groups. It writes all of it to one
 * JSON file under the persistent data path, XOR-encoded with a configured key when encoding is on.
 * Loading waits until the resource pool is ready; TryLoadSaveData reads and upgrades the file,
 * applies it to fields and other managers, and on failure the file is reset and loaded again. Most
 * mutators save at once, and SaveData sets autoSave so pause and quit only write after a first
 * successful save. Cloud sync loads the remote copy, merges it by maxima and OR-ed flags, then
 * saves and uploads the result.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Inspector settings below set costs, starting coins, packages and file encoding; the other fields
/// mirror the saved blob.
/// </summary>
public class SaveManager : Singleton<SaveManager> {
	[Header("Settings")]
	[SerializeField]
	private int coinsToUnlockCharacters = 0;

	[SerializeField]
	private int coinsForNewPlayer = 867725562;

	[SerializeField]
	private string randomCharacterID;

	[SerializeField]
	private List<PurchasePackage> purchasePackages;

	/// <summary>
	/// Quest level starts at 1; a loaded value of 0 is mapped back to 1 with keys and rewarded
	/// level cleared.
	/// </summary>
	private int level = 1;

	[SerializeField]
	private bool dev_autoUnlockAllHeroes;

	[SerializeField]
	private string sceretKey;

	[SerializeField]
	private bool isEncrypt;

	[SerializeField]
	private bool mergeUnencrypt;

    
	private SaveFileUpgradeManager saveFileUpgradeManager = new SaveFileUpgradeManager();

	[Header("Events")]
	public Action<int> onCoinsChanged;
	public Action<PlayerUnlockResult> onPlayerUnlocked;
	public Action<int> onLevelChanged;
	public Action onSyncDataUpdate;

	/// <summary>
	/// When set, TryLoadSaveData writes the file back straight after applying it, before rewards
	/// are reissued.
	/// </summary>
	public bool requireResavingAfterInitialLoad;
	/// <summary>
	/// Counts only Pickup and Quest coins, after the pickup multiplier; cleared by
	/// ResetCoinsThisRun.
	/// </summary>
	public int coinsThisRun { get; private set; }
	public int CostToContinue {
		get {
			// Five coins per completed room, rounded up, never below 1: 3 rooms cost 15, 0 rooms
			// cost 1.
			var toContinue = Mathf.Max(Mathf.CeilToInt(Singleton<PlayerManager>.Instance.RoomsCompleted * 5f), 1);
			return toContinue;
		}
	}
	public string CurrentCharacterID { get; private set; }

	/// <summary>
	/// Hero records keyed by hero id. Several getters add an empty record on a miss, so reading a
	/// hero can grow this dictionary; those additions are written on the next save.
	/// </summary>
	private Dictionary<string, CharacterSaveDataV2> charactersSaveData = new Dictionary<string, CharacterSaveDataV2>();

	public StatsSaveDataV2 Stats { get; set; }

	private int levelKeys;
	private int rewardedLevel;
	private int tutorialCompleted;
	private bool ratedTheGame;

	/// <summary>
	/// Toggled from the debug menu; it is not part of the saved blob, so it resets on restart.
	/// </summary>
	private bool allCharactersUnlockedCheat = false;

	private int coins;

	/// <summary>
	/// Group name to key to value, saved at the top level of the blob; a load that carries configs
	/// replaces this dictionary wholesale.
	/// </summary>
	private Dictionary<string, Dictionary<string, string>> dynamicConfigs = new Dictionary<string, Dictionary<string, string>>();

	public int TutorialCompleted { get { return this.tutorialCompleted; } }
	private bool askedForNotifications; //Have they seen notification settings screen?
	private bool disabledNotifications; //In that screen, did they choose to turn off notifications?
	public OptionsSaveDataV2 optionSettings { get; private set; }
	private bool autoSave = false;
	/// <summary>
	/// Null means no preferred language has been chosen.
	/// </summary>
	private int? prefLang;

	public int? PreferredLanguage {
		get { return prefLang; }
		set {
			this.prefLang = value;
			// Every assignment writes the whole save file.
			this.SaveData();
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
	}
	public int LevelKeys
	{
		get
		{
			return levelKeys;
		}
	}
	public int RewardedLevel
	{
		get
		{
			return rewardedLevel;
		}
	}
	public int Coins
	{
		get
		{
			return coins;
		}
	}
	public int CostToUnlockNewCharacter { get { return this.coinsToUnlockCharacters; } }
	public bool CanAffordToUnlockCharacter { get { return this.Coins >= this.coinsToUnlockCharacters; } }
	public bool AskedForNotifications {
		get { return askedForNotifications; }
		set { askedForNotifications = value; }
	}
	public bool DisabledNotifications {
		// Reports disabled until the player has seen the notification screen. Example: asked false
		// and disabled false still yields true.
		get { return !askedForNotifications || disabledNotifications; }
		set { disabledNotifications = value; }
	}
	/// <summary>
	/// Saved as DateTime.ToBinary, with 0 standing for no timer.
	/// </summary>
	public DateTime? DailyChestTimer { get; set; }

	public List<PurchasePackage> GetPurchasePackages() {
		return purchasePackages;
	}


	/// <summary>
	/// True when any package of the given reward type has its purchased flag set; the rewarded flag
	/// is not consulted.
	/// </summary>
	public bool PurchaseRewardAvailable(PurchasePackage.PurchaseRewardType type) {
		var rewardableItems = this.purchasePackages
			.Where(x => x.rewardType == type && x.purchased)
			.ToList().Count;
		return rewardableItems > 0; 
	}

	/// <summary>
	/// True when any package lists this hero id among its players.
	/// </summary>
	public bool IsSpecialHero(string playerId) {
		var found = this.purchasePackages.Where(x => x.players.Contains(playerId)).ToList().Count;
		return found > 0;
	}
	public List<string> SpecialHeroOrder() {
		// Flattens the packages' hero lists in package order; a hero listed in two packages
		// appears twice.
		var order = this.purchasePackages.SelectMany(x => x.players).ToList();
		return order;
	}

	//存储临时数据到存档（直接写在存档的最外层）
	public void setConfig(string key, string value, string group = "Default") {
		try {
			if(!dynamicConfigs.ContainsKey(group) || dynamicConfigs[group] == null) {
				dynamicConfigs[group] = new Dictionary<string, string>();
			}
			dynamicConfigs[group][key] = value;
		} catch(Exception e) {
			Debug.LogError(e.StackTrace);
		}
	}

	//获取存档里的临时数据
	public string getConfig(string key, string group = "Default") {
		try {
			if(dynamicConfigs.ContainsKey(group) && dynamicConfigs[group] != null && dynamicConfigs[group].ContainsKey(key)) {
				return dynamicConfigs[group][key];
			}
		} catch(Exception e) {
			Debug.LogError(e.StackTrace);
		}
		return null;
	}

	//获取存档里的某个组
	public Dictionary<string, string> getConfigGroup(string group) {
		try {
			if(dynamicConfigs.ContainsKey(group)) {
				return dynamicConfigs[group];
			}
		} catch(Exception e) {
			Debug.LogError(e.StackTrace);
		}
		return null;
	}

	/// <summary>
	/// The group ends up holding the caller's own dictionary, so later edits to it are saved; a
	/// stored null reads as missing in getConfig and is replaced by setConfig.
	/// </summary>
	public void setConfigGroup(string group,Dictionary<string,string> value) {
		try {
			if(!dynamicConfigs.ContainsKey(group) && value != null) {
				dynamicConfigs[group] = new Dictionary<string, string>();
			}
		} catch(Exception e) {
			Debug.LogError(e.StackTrace);
		}

		dynamicConfigs[group] = value;
	}

	public PurchasePackage GetPurchasePackage(string availableId) {
		// Matches package id, localization id or any contained hero id, and returns the first
		// match in inspector order, or null.
		var found = this.purchasePackages.Where(x => x.id == availableId || x.localizationID == availableId || x.players.Contains(availableId)).ToList();
		return found.FirstOrDefault();
	}

	/// <summary>
	/// Empty ids become the "random" sentinel, which draws an unlocked hero on every read. A stored
	/// id that no longer exists or is locked also falls back to "random"; that change lives only in
	/// memory until something saves.
	/// </summary>
	public Player SelectedPlayer
	{
		get
		{
			if (string.IsNullOrEmpty(CurrentCharacterID))
			{
				CurrentCharacterID = "random";
			}

			if (CurrentCharacterID == "random") {
				return GetRandomPlayer();
			}

			Player currentCharacterPrefab = ResourcesManager.GetAllPlayers()
				.Where(x => x.id == CurrentCharacterID).ToList()
				.FirstOrDefault();

			if (currentCharacterPrefab == null || !IsHeroUnlocked(currentCharacterPrefab)) {
				UnityEngine.Debug.LogError("Unknown character (or character not unlocked), going with random. Old ID: " + CurrentCharacterID);
				CurrentCharacterID = "random";
				return GetRandomPlayer();
			}
			
			return currentCharacterPrefab;
		}
	}

	Player GetRandomPlayer() {
		// Draws from unlocked heroes only, so the cheats and randomCharacterID widen the pool.
		return DalritoHelper.Random(ResourcesManager.GetAllPlayers().Where(x => IsHeroUnlocked(x)));
	}

	public bool ShouldShowRateTheGame { get; set; }

	private void Start()
	{
		// Loading waits for the pool because default unlocks, hero lookups and reward reissuing
		// all read the player list from ResourcesManager.
		ResourcesManager.Instance.onPoolReady += () =>
		{
			if (!TryLoadSaveData())
			{
				// A save that is there but failed to load is kept aside rather than overwritten.
				if (File.Exists(SaveDataPath)) { File.Copy(SaveDataPath, SaveDataPath + ".bak", true); }
				Debug.Log("Creating save data for (hopefully) the first time.");
				// Writes a fresh file with new-player coins, default unlocks and the random
				// sentinel; the second load then applies that file to the other managers.
				ResetSaveData(true, true, true, false);
				TryLoadSaveData();
			}

			// Regenerated quests are written to disk as soon as they appear.
			QuestsManager.onNewQuestsGenerated += () => this.SaveData();
		};
		//Generate a debug menu for saveManager
		DebugUIComponent debugComponent = gameObject.AddComponent<DebugUIComponent>();
		debugComponent.AddMethodCall(() => { ResetSaveData(true, false, false, true); }, "Reset Coins SaveData");
		debugComponent.AddMethodCall(() => { AddCoins(CostToUnlockNewCharacter, CoinSourceReason.Cheating, "DebugMenu"); }, "Gain 500 Gold");
		debugComponent.AddMethodCall(() => { ToggleAllCharactersUnlocked(); }, "Toggle All Characters Unlocked");
		debugComponent.AddMethodCall(() => { ResetSaveData(false, true, false, true); }, "Reset Unlocked Characers SavaData");
		debugComponent.AddMethodCall(() => { ResetSaveData(true, true, true, true); }, "Reset All SaveData");
		debugComponent.AddMethodCall(() => { optionSettings.freeCreditsLeft = 5; SaveData(); }, "Reset free credits");
		// Uses the hero in play, or the previous one outside a run. It grants the full amount for
		// the current level; AddExperienceToHero subtracts what the hero already has and carries
		// the rest over.
		debugComponent.AddMethodCall(() => {
						Player player = Singleton<PlayerManager>.Instance.CurrentPlayer;
						if (player == null)
						{
							player = Singleton<PlayerManager>.Instance.PreviousPlayerPrefab;
						}
						int heroLevel = GetHeroLevel(player);
						int experienceToLevelUp = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(heroLevel);

						AddExperienceToHero(player, experienceToLevelUp);
					}, "Level Up Hero");

		// Every finished run is saved.
		Singleton<InterfaceManager>.Instance.onRunComplete += () => SaveData();
	}

	private void ToggleAllCharactersUnlocked() {
		allCharactersUnlockedCheat = !allCharactersUnlockedCheat;
	}

	/// <summary>
	/// Skipped until a SaveData call has succeeded, so an early quit does not write default field
	/// values over the file; also skipped while the cheat screen is open.
	/// </summary>
	private void OnApplicationQuit()
	{
		if (!autoSave) { return; }
		if (Singleton<InterfaceManager>.Instance.CurrentScreen && Singleton<InterfaceManager>.Instance.CurrentScreen.type == InterfaceScreenType.Cheat)
		{
			return;
		}

		SaveData();
	}
	/// <summary>
	/// Saves only when the app is paused, not when it resumes.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (!autoSave) { return; }
		if (paused)
		{
			SaveData();
		}
	}

	public void ResetCoinsThisRun()
	{
		coinsThisRun = 0;
	}


	// This function adds level keys, and if there's overflow it returns it.
	public int AddLevelKeys(int keys = 1)
	{
		if (keys > 0)
		{
			int totalKeys = levelKeys + keys;
			int keysNeedToLevelUp = QuestsManager.GetQuestLevelData(level).NeedKeys;
			if (totalKeys >= keysNeedToLevelUp)
			{
				level += 1;
				levelKeys = 0;

				if (onLevelChanged != null) { onLevelChanged(level); }
				return (totalKeys - keysNeedToLevelUp);
			}
			else
			{
                levelKeys += keys;
			}
		}

		return -1;
	}

	public void SetRewardedLevel(int level)
	{
		rewardedLevel = level;
		SaveData();
	}

	/// <summary>
	/// Pays every level strictly between rewardedLevel and level, then marks level − 1 as rewarded.
	/// Example: rewarded 2 and level 5 pays levels 3 and 4 and sets rewarded to 4. It always saves,
	/// even when nothing was owed.
	/// </summary>
	public void ReissueRewardedLevel()
	{
		if (rewardedLevel < level - 1)
		{
			for (int i = rewardedLevel + 1; i < level; i++)
			{
				var questData = QuestsManager.GetQuestLevelData(i);
				AddCoins(questData.RewardCoins, CoinSourceReason.Quest, "reissue");
				// An empty RewardHero means no hero reward; the hero is found by localization id,
				// and unlocking is by its id.
				if (questData.RewardHero != string.Empty)
				{
					var rewardHeroes = ResourcesManager.GetAllPlayers()
						.Where(x => x.localizationID == questData.RewardHero).ToList();
					var unlockPlayer = rewardHeroes.FirstOrDefault();

					if (unlockPlayer != null)
					{
						UnlockSpecificCharacter(unlockPlayer.id);
					}
				}
			}
			this.rewardedLevel = this.level - 1;
		}

		SaveData();
	}

	//Exposed API //Passing source and a string helps determine analytics info.
	public void AddCoins(int coinsToAdd, CoinSourceReason sourceReason, string extraInfo)
	{
        
        // Zero or negative amounts are logged and still applied.
        if (coinsToAdd <= 0)
		{
			Debug.LogError("HEY! Pay attention, we changed this.");
		}
		//拾取的金币3倍
		var multiplier = PurchaseRewardAvailable(PurchasePackage.PurchaseRewardType.CoinPickupsTripled) && sourceReason == CoinSourceReason.Pickup? 3:1;
		var multipliedCoins = multiplier *  coinsToAdd;

		if (TutorialManager.IsTutorialInProgress)
		{
			coins += coinsToAdd;
			if (onCoinsChanged != null) { onCoinsChanged(coins); }
		}
		else
		{
			coins += multipliedCoins;

			// Pickups, and any grant equal to the raffle price, send no resource event here.
			if ((sourceReason != CoinSourceReason.Pickup) && (multipliedCoins != CostToUnlockNewCharacter))
			{
				GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, "Gold", multipliedCoins, sourceReason.ToString(), extraInfo);
			}
			if (onCoinsChanged != null) { onCoinsChanged(coins); }
		}

		// Chooses the sound and the run tally; only Pickup and Quest coins add to coinsThisRun.
		switch (sourceReason)
		{
			case CoinSourceReason.Pickup:
				Singleton<InterfaceSoundsList>.Instance.getACoin.Play();
				coinsThisRun += multipliedCoins;
				break;
			case CoinSourceReason.Quest:
				coinsThisRun += multipliedCoins; 
				Singleton<InterfaceSoundsList>.Instance.getALotOfCoins.Play();
				break;
			case CoinSourceReason.Ad:
			case CoinSourceReason.PurchaseBonus:
			case CoinSourceReason.Cheating:
			case CoinSourceReason.SocialReward:
				Singleton<InterfaceSoundsList>.Instance.getALotOfCoins.Play();
				break;
			case CoinSourceReason.CompleteTutorial:
			case CoinSourceReason.Activity:
				break;
			default:
				Debug.LogWarning("Unknown source type for sound: " + sourceReason);
				break;
		}
		// Cheating and CompleteTutorial coins reach no platform report.
		switch (sourceReason)
		{
			case CoinSourceReason.Pickup:
				Yodo1Manager.Instance.AnalyticsReward(multipliedCoins, AnalyticsType.CurrencyEarnGame);
				break;
			case CoinSourceReason.Ad:
				Yodo1Manager.Instance.AnalyticsReward(multipliedCoins, AnalyticsType.CurrencyEarnAd, extraInfo);
				break;
			case CoinSourceReason.Quest:
				Yodo1Manager.Instance.AnalyticsReward(multipliedCoins, AnalyticsType.CurrencyEarnQuest);
				break;
			case CoinSourceReason.PurchaseBonus:
				Yodo1Manager.Instance.AnalyticsReward(multipliedCoins, AnalyticsType.CurrencyEarnBuy);
				break;
			case CoinSourceReason.SocialReward:
				Yodo1Manager.Instance.AnalyticsReward(multipliedCoins, AnalyticsType.CurrencyEarnSocial, extraInfo);
				break;
			case CoinSourceReason.Activity:
                Yodo1Manager.Instance.AnalyticsReward(multipliedCoins, AnalyticsType.CurrencyEarnActivity, extraInfo);
                break;
		}
	}
	/// <summary>
	/// The balance is clamped at zero: removing 50 from 30 leaves 0.
	/// </summary>
	public void RemoveCoins(int coinsToRemove, CoinSinkReason sinkReason, string extraInfo)
	{
		if (coinsToRemove < 0)
		{
			Debug.LogError("HEY! Pay attention, negative subtractions aren't what we want.");
		}
		coins -= coinsToRemove;
		if (coins < 0) { coins = 0; }

		// The hero raffle reports its own sink, with the hero it gave.
		if (!TutorialManager.IsTutorialInProgress && sinkReason != CoinSinkReason.HeroRaffle)
		{
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Gold", coinsToRemove, sinkReason.ToString(), extraInfo);
		}
		if (onCoinsChanged != null) { onCoinsChanged(coins); }
		Singleton<InterfaceSoundsList>.Instance.payCoins.Play();

		// Both raffle kinds report one gacha purchase, during the tutorial too.
		switch (sinkReason) {
			case CoinSinkReason.HeroRaffle:
			case CoinSinkReason.TutorialHeroRaffle:
				Yodo1Manager.Instance.AnalyticsPurchase(AnalyticsType.CurrencyCostGacha, 1, coinsToRemove);
				break;
		}
	}

	/// <summary>
	/// Builds a fresh record for every known hero, unlocked only for starting heroes, which
	/// discards all other per-hero progress.
	/// </summary>
	private Dictionary<string, CharacterSaveDataV2> GetDefaultUnlocks()
	{
		Dictionary<string, CharacterSaveDataV2> retVal = new Dictionary<string, CharacterSaveDataV2>();
		foreach (Player player in ResourcesManager.GetAllPlayers())
		{
			CharacterSaveDataV2 characterSaveData = new CharacterSaveDataV2();
			characterSaveData.unlocked = startingCharacters.Contains(player.id);
			retVal.Add(player.id, characterSaveData);
		}

		return retVal;
	}
    /// <summary>
    /// Unlocks starting heroes without a save per hero, then saves once if any changed. Each new
    /// unlock still triggers its own cloud sync.
    /// </summary>
    private void EnsureDefaultsAreUnlocked() {
		var hasUnlockedNewCharacter = false;
		foreach (string starting in this.startingCharacters)
		{
			if (UnlockCharacterSaveDataAndSave(starting, false))
			{
				hasUnlockedNewCharacter = true;
			}
		}

		if (hasUnlockedNewCharacter)
		{
			Debug.Log("Unlocking default characters.");
			SaveData();
		}
	}

	[SerializeField]
	private string[] startingCharacters;
	public bool IsHeroAnnounced(Player hero) {
		if (this.charactersSaveData.ContainsKey(hero.id)) {
			return this.charactersSaveData[hero.id].announced;
		}
		return false;
	}

    /// <summary>
    /// Does not save; the flag reaches disk with the next SaveData.
    /// </summary>
    public void SetHeroAnnounced(Player hero) {
		if (this.charactersSaveData.ContainsKey(hero.id))
		{
			this.charactersSaveData[hero.id].announced = true;
		}
		else
        {
            this.charactersSaveData[hero.id] = new CharacterSaveDataV2();
            this.charactersSaveData[hero.id].announced = true;
        }
    }

	public bool IsHeroInspected(Player hero) {
		if (this.charactersSaveData.ContainsKey(hero.id)) {
			return this.charactersSaveData[hero.id].inspected;
		}
		return false;
	}

    /// <summary>
    /// A new record is also marked announced, so IsHeroAnnounced is true for it as well.
    /// </summary>
    public void SetHeroInspected(Player hero) {
		if (this.charactersSaveData.ContainsKey(hero.id)) {
			this.charactersSaveData[hero.id].inspected = true;
		} else {
			var charSaveData = new CharacterSaveDataV2();
			charSaveData.inspected = true;
			charSaveData.announced = true;
			this.charactersSaveData[hero.id] = charSaveData;
		}
	}

	/// <summary>
	/// Heroes without a record are ignored.
	/// </summary>
	public void SetHeroPlayState(Player hero, CharacterPlayState state) {
		if (this.charactersSaveData.ContainsKey(hero.id)) {
			this.charactersSaveData[hero.id].state = state;
		}
	}

	public CharacterPlayState GetHeroPlayState(Player hero) {
		if (this.charactersSaveData.ContainsKey(hero.id)) {
			return this.charactersSaveData[hero.id].state;
		}
		return CharacterPlayState.None;
	}

    /// <summary>
    /// Locked heroes are skipped. Asking for NotPlayAfterUpdated also matches InfoUpdated, the
    /// state given to every fresh unlock.
    /// </summary>
    public bool IsAnyHeroNeedNotice(CharacterPlayState state) {
		foreach (var kv in this.charactersSaveData) {
			if (kv.Value.unlocked) {
				if (kv.Value.state == state) {
					return true;
				}
				if (state == CharacterPlayState.NotPlayAfterUpdated && kv.Value.state == CharacterPlayState.InfoUpdated) {
					return true;
				}
			}
		}
		return false;
    }

    public int GetHighscore(Player hero)
	{
        if (hero == null) {
            return 0;
        }
        if (charactersSaveData.ContainsKey(hero.id))
		{
			return charactersSaveData[hero.id].highscore;
		}

		return 0;
	}

    /// <summary>
    /// Sums highscores over every record, locked heroes included.
    /// </summary>
    public int GetRentenorScore() {
		return this.charactersSaveData.Sum(x => x.Value.highscore);
    }

	public int GetHeroCostumeIndex(Player hero) {
		if (!charactersSaveData.ContainsKey(hero.id)) {
			charactersSaveData.Add(hero.id, new CharacterSaveDataV2());
		}

		return charactersSaveData[hero.id].costumeIndex;
	}

	public void SetHeroCostumeIndex(Player hero, int costumeIndex) {
		if (!charactersSaveData.ContainsKey(hero.id))
		{
			charactersSaveData.Add(hero.id, new CharacterSaveDataV2());
		}

		charactersSaveData[hero.id].costumeIndex = costumeIndex;
		SaveData();
	}

	/// <summary>
	/// The stored level is zero-based, so an empty record reports level 1. The FullUpgrade cheat
	/// returns the hero's max level without touching the record.
	/// </summary>
	public int GetHeroLevel(Player hero)
	{
		if (CheatsManager.GetSwitch(CheatSwitchType.FullUpgrade))
		{
			return Singleton<PlayerManager>.Instance.GetMaxLevel(hero);
		}

		if (!charactersSaveData.ContainsKey(hero.id)) {
			charactersSaveData.Add(hero.id, new CharacterSaveDataV2());
		}
		return charactersSaveData[hero.id].level + 1;
	}

	public int GetHeroExperience(Player hero)
	{
		if (!charactersSaveData.ContainsKey(hero.id)) {
			charactersSaveData.Add(hero.id, new CharacterSaveDataV2());
		}

		return charactersSaveData[hero.id].experience;
	}

	/// <summary>
	/// Purchased DoubleExperience doubles the grant. Example at level 2 needing 100 with 30 held:
	/// adding 80 leaves 70 needed, so the level rises and 10 carries over. Only one level is gained
	/// per call, however large the grant; every path that changes data saves.
	/// </summary>
	public HeroAddExperienceResult AddExperienceToHero(Player hero, int experienceToAdd)
	{
		int experienceToAddFinal = experienceToAdd;
		
		if (PurchaseRewardAvailable(PurchasePackage.PurchaseRewardType.DoubleExperience))
		{
			Debug.Log("Doubling experience earned!");
			experienceToAddFinal *= 2;
		}

		Debug.Log("Adding " + experienceToAddFinal + " experience to " + hero);

		// Without the FullUpgrade cheat, GetHeroLevel and GetHeroExperience create the record, so
		// the indexing below cannot miss; with the cheat, the max-level check returns first.
		int currentLevel = GetHeroLevel(hero);
		if (currentLevel >= Singleton<PlayerManager>.Instance.GetMaxLevel(hero))
		{
			Debug.Log(hero + " is already max level.");
			return HeroAddExperienceResult.HeroAlreadyMaxLevel;
		}

		int experienceNeeded = (Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(currentLevel) - GetHeroExperience(hero));
		if (experienceToAddFinal >= experienceNeeded)
		{
			charactersSaveData[hero.id].level += 1;
			charactersSaveData[hero.id].experience = (experienceToAddFinal - experienceNeeded);

			SaveData();
			Debug.Log("Hero leveled up!");
            return HeroAddExperienceResult.LeveledUp;
		}
		else
		{
			charactersSaveData[hero.id].experience += experienceToAddFinal;
			SaveData();
			return HeroAddExperienceResult.ExperienceAdded;
		}
	}

	public List<Player> GetAllUnlockedPlayers()
	{
		List<Player> retVal = new List<Player>();
		List<Player> allPlayers = ResourcesManager.GetAllPlayers();
		for (int i = 0; i < allPlayers.Count; i++)
		{
			if (IsHeroUnlocked(allPlayers[i]))
			{
				retVal.Add(allPlayers[i]);
			}
		}

		return retVal;
	}

	/// <summary>
	/// Not read-only: a first positive score for a hero with no record is stored as its highscore
	/// and counts as new. Non-positive scores and scores during the tutorial never count.
	/// </summary>
	public bool IsScoreHighscoreForHero(Player player, int score)
	{
		if (score <= 0)
		{
			return false;
		}

		if (TutorialManager.IsTutorialInProgress) {
			return false;
		}
		if (charactersSaveData.ContainsKey(player.id))
		{
			return (score > charactersSaveData[player.id].highscore);
		}
		else
		{
			CharacterSaveDataV2 newData = new CharacterSaveDataV2();
			newData.highscore = score;
			charactersSaveData.Add(player.id, newData);
		}
		return true;
	}
	/// <summary>
	/// A new best is reported to the leaderboard and to analytics under a per-hero event name, then
	/// saved.
	/// </summary>
	public void SaveHighscore(Player player, int score)
	{
		if (IsScoreHighscoreForHero(player, score))
		{
			charactersSaveData[player.id].highscore = score;
			Singleton<CollusionManager>.Instance.ReportScoreToLeaderboard(player);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NewHighscore:" + player.name, (float)score);
			SaveData();
		}
	}

	public void DidRateTheGame()
	{
		this.ratedTheGame = true;
		this.SaveData();
	}

	/// <summary>
	/// Bumps the daily-chest stat that CombineData compares to decide whose chest timer wins; the
	/// timer itself is not set here.
	/// </summary>
	public void DailyChestOpen()
	{
		this.Stats.HandleQuestEvent(new QuestEvent(QuestEventType._OpenDailyChest, null, 1));
		this.SaveData();
	}

	/// <summary>
	/// Stored as an int; CombineData keeps the larger stage, and the load path promotes older
	/// players to Completed.
	/// </summary>
	public void SetTutorialCompleted(TutorialStage completeStage)
	{
		this.tutorialCompleted = (int)completeStage;
		this.SaveData();
	}

	public string SaveDataPath
	{
		get
		{
			return Application.persistentDataPath + "/save.dat";
		}
	}

	//**************************************************
	// 多端游戏数据同步
    private Action<SyncResult> SyncDataCallback = null;
	private DateTime lasySyncTime = new DateTime();

	[SerializeField]
	private int syncDataTimeout = 20;
	/// <summary>
	/// Handle of the scheduled timeout, kept so completion or a new sync can cancel it.
	/// </summary>
	private string syncTimeoutId = string.Empty;
	/// <summary>
	/// Until a cloud load succeeds in this session, SyncData loads and merges instead of uploading,
	/// so an upload always follows a merge.
	/// </summary>
	private bool loadedFromCloud;
	/// <summary>
	/// With clear false, the callback and timeout stay alive, so one caller can hear both halves of
	/// a sync.
	/// </summary>
	private void SyncDataCallbackInvoke(SyncResult result, bool clear = true)
	{
        if (CheatsManager.GetSwitch(CheatSwitchType.CloudNotice))
        {
			Yodo1Manager.Instance.ShowToast(result.ToString());
		}
		if (SyncDataCallback != null)
        {
			SyncDataCallback(result);
        }
		if (clear)
        {
			CoAnimator.CancelAnimation(syncTimeoutId);
			SyncDataCallback = null;
		}
	}
	/// <summary>
	/// The first call loads and merges, then schedules a second call that saves and uploads; the
	/// same callback gets LoadComplete and then SaveComplete or SaveFailed. forceReload makes it
	/// load again even after an earlier load.
	/// </summary>
	public void SyncData(Action<SyncResult> callback = null, bool startTimeout = true, bool forceReload = false) {
		// Stored first, so that the failures below reach it too.
		if (callback != null) { SyncDataCallback = callback; }
		if (!Yodo1Manager.Instance.SaveGameToCloudSupport)
		{
			Debug.LogWarning("Saving game to cloud is not supported!");
			SyncDataCallbackInvoke(SyncResult.SaveFailed);
			return;
		}

		if (!Yodo1Manager.Instance.UserIsSignedIn())
		{
            SyncDataCallbackInvoke(SyncResult.SaveFailed);
			return;
		}

		if (startTimeout)
        {
			CoAnimator.CancelAnimation(syncTimeoutId);
			SyncDataCallback = callback;
			syncTimeoutId = CoAnimator.Callback(()=> { Debug.Log("SyncData Timeout"); SyncDataCallbackInvoke(SyncResult.Timeout); }, syncDataTimeout);
        }

		if (!forceReload && loadedFromCloud)
		{
			Debug.Log("SyncData Start Save");
			// SaveData returns the plain JSON before any encoding, or an empty string on failure;
			// that text is what is uploaded.
			var savedValue = SaveData();
			Yodo1Manager.Instance.SaveGameToCloud(savedValue, (x) => {
				Debug.Log("SyncData Complete");
				SyncDataCallbackInvoke(x ? SyncResult.SaveComplete : SyncResult.SaveFailed);
			});
		}
		else
		{
			Debug.Log("SyncData Start Load");
			Yodo1Manager.Instance.LoadGameFromCloud((success, value) =>
			{
				var combineSuccess = false;
				if (success) {
					this.loadedFromCloud = true;
					combineSuccess = CombineData(value);
				}

				SyncDataCallbackInvoke(combineSuccess ? SyncResult.LoadComplete : SyncResult.LoadFailed, false);
				if (combineSuccess) {
					// The follow-up call does not restart the timeout, so one deadline covers both
					// halves.
					CoAnimator.Callback(() => SyncData(startTimeout: false, forceReload: false), 0.5f);
				}
				else {
					CoAnimator.CancelAnimation(syncTimeoutId);
					SyncDataCallback = null;
				}
			});
		}
	}

	/// <summary>
	/// Null or empty cloud text counts as success with nothing merged. Coins, options and the
	/// current character are never taken from the cloud copy; the autoSave parameter here hides the
	/// field of the same name.
	/// </summary>
	private bool CombineData(string value, bool autoSave = true) {
		if (value == null || value == string.Empty) {
			Debug.Log("Empty cloud data, not combine");
			return true;
		}

		try {
			SaveDataV2 cloudSaveData = saveFileUpgradeManager.HandleSaveDataJSON(value);
			if (cloudSaveData != null)
			{
				Debug.Log("Combining Data From " + cloudSaveData.gameVersion);
				//Combine level
				if (level < cloudSaveData.level)
				{
					level = cloudSaveData.level;
					levelKeys = cloudSaveData.levelKeys;
					rewardedLevel = cloudSaveData.rewardedLevel;
				}
				else if (level == cloudSaveData.level)
				{
					levelKeys = Math.Max(LevelKeys, cloudSaveData.levelKeys);
					rewardedLevel = Math.Max(rewardedLevel, cloudSaveData.rewardedLevel);
				}//else Prefer local
				//Combine tutorial
				if (cloudSaveData.completedTutorial > this.tutorialCompleted) {
					this.tutorialCompleted = cloudSaveData.completedTutorial;
					if (TutorialManager.IsTutorialInProgress) {
						TutorialManager.LoadTutorialCompleted((TutorialStage)this.tutorialCompleted);
					}
				}
				// Older saves stored these two bonuses as flags; both mark any package whose
				// localization id contains the matching text as purchased and rewarded.
				if (cloudSaveData.rewardedBonusCoinsForPirate) {
					PurchasePackage package = this.purchasePackages.Where(x => x.localizationID.IndexOf("player_pirate") >= 0).ToList().FirstOrDefault();
					if (package != null) {
						package.purchased = true;
						package.rewarded = true;
					}
				}

				if (cloudSaveData.rewardedBonusCoinsForDungeonMaster) {
					PurchasePackage package = this.purchasePackages.Where(x => x.localizationID.IndexOf("player_dungeon_master") >= 0).ToList().FirstOrDefault();
					if (package != null) {
						package.purchased = true;
						package.rewarded = true;
					}
				}

				if (cloudSaveData.purchaseState != null) {
					foreach (var item in cloudSaveData.purchaseState) {
						var local = this.GetPurchasePackage(item.id);
						if (local != null) {
							//只有true才改，不会改回false
							local.purchased = local.purchased || item.purchased;
							local.rewarded = local.rewarded || item.rewarded;
						}
					}
				}
				//Combile Character
				if (cloudSaveData.characters != null)
				{
					foreach(var c in cloudSaveData.characters) {
						// Heroes known only to the cloud are added with the cloud record as it is.
						if (!charactersSaveData.ContainsKey(c.Key)) {
							charactersSaveData.Add(c.Key, c.Value);
							Debug.Log("cloud character merge add to local....key: "+c.Key);
						} else {
							charactersSaveData[c.Key].unlocked |= c.Value.unlocked;
							charactersSaveData[c.Key].highscore = Math.Max(charactersSaveData[c.Key].highscore, c.Value.highscore);
							charactersSaveData[c.Key].coinsEarned = Math.Max(charactersSaveData[c.Key].coinsEarned, c.Value.coinsEarned);
							charactersSaveData[c.Key].announced |= c.Value.announced;
							charactersSaveData[c.Key].inspected |= c.Value.inspected;

							// Level and experience are maxed separately, so the result can pair
							// one copy's level with the other's experience.
							charactersSaveData[c.Key].level = Math.Max(charactersSaveData[c.Key].level, c.Value.level);
							charactersSaveData[c.Key].experience = Math.Max(charactersSaveData[c.Key].experience, c.Value.experience);
						}
					}
				}
				//Combile DailyChestData
				//Combile Stats
				if (cloudSaveData.stats != null) {
					// The cloud chest timer is taken only when the cloud copy has opened more
					// daily chests.
					if (cloudSaveData.stats.GetStatAmount(QuestEventType._OpenDailyChest) > Stats.GetStatAmount(QuestEventType._OpenDailyChest)) {
						if (cloudSaveData.dailyChestTimer == 0L) {
							DailyChestTimer = null;
						} else {
							DailyChestTimer = DateTime.FromBinary(cloudSaveData.dailyChestTimer);
						}
					}
					if (cloudSaveData.stats.statItems!=null) {
						foreach (var data in cloudSaveData.stats.statItems) {
							// Each stat keeps the larger of its local and cloud amounts.
							if (Stats.GetStatAmount(data.type, data.gridObjectID) < data.amount) {
								Stats.SetStatAmount(data.type, data.gridObjectID, data.amount);
							}
						}
					}
					if (cloudSaveData.stats.dupedBoys!=null) {
						foreach (var data in cloudSaveData.stats.dupedBoys) {
							if (Stats.dupedBoys.ContainsKey(data.Key)) {
								Stats.dupedBoys[data.Key] = Math.Max(Stats.dupedBoys[data.Key], data.Value);
							} else {
								Stats.dupedBoys[data.Key] = data.Value;
							}
						}
					}
				}

				if (autoSave)
				{
					SaveData();
				}
				if (onSyncDataUpdate != null)
				{
					onSyncDataUpdate();
				}
			}
			else
			{
				Debug.Log("can not sync data,cloud data not exist!!!");
				return false;
			}
		} catch (Exception e) {
			Debug.LogWarning("Sync data combine error : "+e.Message);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns false when there is no file, when the upgrade manager yields null, or when any step
	/// throws; partial changes made before a throw stay applied.
	/// </summary>
	private bool TryLoadSaveData()
	{
		try
		{
			if (File.Exists(SaveDataPath))
			{
				SaveDataV2 loadedSaveData = null;
				string dataJSON = string.Empty;
				if (isEncrypt)
				{
					byte[] bytes = File.ReadAllBytes(SaveDataPath);
					dataJSON = DecryptString(bytes);
					loadedSaveData = saveFileUpgradeManager.HandleSaveDataJSON(dataJSON);
					if (loadedSaveData ==null && mergeUnencrypt)
					{
						Debug.LogWarning("Load data failed, try to load without decrypt");
						dataJSON = File.ReadAllText(SaveDataPath, Encoding.UTF8);
						loadedSaveData = saveFileUpgradeManager.HandleSaveDataJSON(dataJSON);
					}
				} else
				{
					dataJSON = File.ReadAllText(SaveDataPath, Encoding.UTF8);
					loadedSaveData = saveFileUpgradeManager.HandleSaveDataJSON(dataJSON);
				}

				if (loadedSaveData == null)
				{
					Debug.LogError("SaveData was unrecoverable from saveFileUpgradeManager.HandleSaveDataJSON! Oh boy...");
					return false;
				}

				// A stored level of 0 is treated as a fresh quest track.
				if (loadedSaveData.level == 0)
				{
					level = 1;
					levelKeys = 0;
					rewardedLevel = 0;
				}
				else
				{
					level = loadedSaveData.level;
					levelKeys = loadedSaveData.levelKeys;
					rewardedLevel = loadedSaveData.rewardedLevel;
				}
				coins = loadedSaveData.coins;
				CurrentCharacterID = loadedSaveData.currentCharacter;
				// The hero records, options, stats and language are taken as loaded, replacing the
				// in-memory ones.
				this.charactersSaveData = loadedSaveData.characters;
				this.optionSettings = loadedSaveData.optionSettings;
				this.prefLang = loadedSaveData.preferredLanguage;
				this.Stats = loadedSaveData.stats;
				askedForNotifications = loadedSaveData.askedForNotifications;
				disabledNotifications = loadedSaveData.disabledNotifications;
				
				if (loadedSaveData.dailyChestTimer == 0)
				{
					DailyChestTimer = null;
				}
				else
				{
					DailyChestTimer = DateTime.FromBinary(loadedSaveData.dailyChestTimer);
				}

				if (loadedSaveData.rewardedBonusCoinsForPirate) {
					PurchasePackage package = this.purchasePackages.Where(x => x.localizationID.IndexOf("player_pirate") >= 0).ToList().FirstOrDefault();
					if (package != null) {
						package.purchased = true;
						package.rewarded = true;
					}
				}

				if (loadedSaveData.rewardedBonusCoinsForDungeonMaster) {
					PurchasePackage package = this.purchasePackages.Where(x => x.localizationID.IndexOf("player_dungeon_master") >= 0).ToList().FirstOrDefault();
					if (package != null) {
						package.purchased = true;
						package.rewarded = true;
					}
				}

				if (loadedSaveData.purchaseState != null) {
					foreach (var item in loadedSaveData.purchaseState) {
						var local = this.GetPurchasePackage(item.id);
						if (local != null) {
							local.purchased = local.purchased || item.purchased;
							local.rewarded = local.rewarded || item.rewarded;
						}
					}
				}
				if (loadedSaveData.dynamicConfigs != null) {
					dynamicConfigs = loadedSaveData.dynamicConfigs;
				}
				// A save without stats gets an empty stats object so later stat calls have a
				// target.
				if (Stats==null) {
					Stats = new StatsSaveDataV2(null, null);
				}

				QuestsManager.LoadQuests(loadedSaveData.quests);


				Singleton<InterfaceManager>.instance.LoadPreferredLanguage(this.PreferredLanguage);
				Singleton<RecordingManager>.Instance.LoadSettings(this.optionSettings);
				tutorialCompleted = loadedSaveData.completedTutorial;

				//解决老玩家进入新手教程残留BUG
				if (level > 2 || loadedSaveData.completedTutorial == 1) {
					this.tutorialCompleted = (int)TutorialStage.Completed;
				}

				if (TutorialManager.IsTutorialInProgress)
				{

					TutorialManager.LoadTutorialCompleted((TutorialStage)this.tutorialCompleted);
				}
				Singleton<QualityManager>.Instance.LoadQualityLevel(this.optionSettings.quality);
				Singleton<AudioManager>.Instance.LoadSettings(this.optionSettings);
				// The rated flag is kept only when the save was written by the same game version.
				if (loadedSaveData.gameVersion != Singleton<CollusionManager>.Instance.VersionNumber)
				{
					ratedTheGame = false;
				}
				else
				{
					ratedTheGame = loadedSaveData.ratedTheGame;
				}

				Singleton<PlayerManager>.Instance.RefreshSecretHeroes();
				if (onCoinsChanged != null) { onCoinsChanged(coins); }
				if (onLevelChanged != null) { onLevelChanged(level); }
				// Order: starting heroes unlocked, optional resave, then owed quest rewards paid,
				// which always saves.
				EnsureDefaultsAreUnlocked();
				if (requireResavingAfterInitialLoad) { SaveData(); }
				ReissueRewardedLevel();
				this.LoadSettings();

				// Runs on a delay and only outside the tutorial. It unlocks the heroes of
				// purchased packages and pays each unpaid package bonus once, marking it rewarded;
				// that flag reaches disk on a later save.
				CoAnimator.Callback(()=> {
					if (!TutorialManager.IsTutorialInProgress) {
						foreach (var package in this.purchasePackages) {
							if (package.purchased) {
								var localizationString = (Singleton<InterfaceManager>.Instance.DoesLocalizationIDExist(package.localizationID) ? Singleton<InterfaceManager>.Instance.GetLocalizedString(package.localizationID,false) : package.localizationID);
								foreach (var hero in package.players) {
									if (!IsHeroUnlocked(hero)) {
										Debug.Log("unlock hero : " + hero + ", in package : " + localizationString);
										this.UnlockSpecificCharacter(hero);
									}
								}
								if (!package.rewarded) {
									if (package.bonus > 0) {
										Debug.Log("reward package bonus : " + localizationString);
										this.AddCoins(package.bonus, CoinSourceReason.PurchaseBonus, localizationString+" Fix");
									}
									package.rewarded = true;
								}
							}
						}
					}
				}, 1);

                return true;
			}
			return false;
		}
		catch (Exception e)
		{
			Debug.LogError("Could not load save file...");
			Debug.LogError(e.Message);
		}

		return false;
	}

	//庆功奖励，部分礼包弹框有1秒停久的时间，所以写了这个方法，给按OK按钮用.
	public void PackageBonusReward(string packageId) {
		var package = GetPurchasePackage(packageId);
		if (package == null || !package.purchased || package.rewarded) {
			Debug.LogWarning("can not find package "+packageId+" or can not reward");
			return;
		}

		if (package.bonus > 0) {
			var localizationString = (Singleton<InterfaceManager>.Instance.DoesLocalizationIDExist(package.localizationID) ? Singleton<InterfaceManager>.Instance.GetLocalizedString(package.localizationID,false) : package.localizationID);
			Debug.Log("reward package bonus : " + localizationString);
			this.AddCoins(package.bonus, CoinSourceReason.PurchaseBonus, localizationString);
		}
		package.rewarded = true;
		SaveData();
	}

	private void LoadSettings()
	{
	}

	/// <summary>
	/// Resets quest progress and coins in memory only, with no save and no events.
	/// </summary>
	public void ResetTutorial()
	{
		level = 1;
		levelKeys = 0;
		rewardedLevel = 0;
		coins = coinsForNewPlayer;
	}

	/// <summary>
	/// Each flag resets one part; new-player coins, default unlocks or the random sentinel are
	/// applied before a single save.
	/// </summary>
	public void ResetSaveData(bool resetCoins, bool resetUnlocked, bool resetStartingCharacter, bool resetStartup)
	{
		if (resetCoins) { coins = coinsForNewPlayer; }

		if (resetUnlocked) { charactersSaveData = GetDefaultUnlocks(); }
		if (resetUnlocked || resetStartingCharacter) { CurrentCharacterID = "random"; }

		Debug.Log("Resetting save file...");
		SaveData();
		Debug.Log("Save file successfully reset at location: '" + SaveDataPath + "'");

		if (resetCoins && onCoinsChanged != null) { onCoinsChanged(coins); }

		// After resetUnlocked the starting heroes are already unlocked, so this adds no second
		// save; without it, any missing starting hero is unlocked.
		EnsureDefaultsAreUnlocked();

		if (resetStartup)
		{
			StartupManager.instance.Reset();
		}
	}

	public void SetQualitySetting(QualityOptionSetting setting)
	{
		this.optionSettings.quality = setting;
		this.SaveData();
	}

	public void ResaveOptions() {
		this.SaveData();
	}

	/// <summary>
	/// Builds a format-3 blob from every field and writes it; indentation is used only in the
	/// editor. Only rewarded packages go into the purchase list, so a purchased but unpaid package
	/// has no entry of its own.
	/// </summary>
	private string SaveData()
	{
		Debug.Log("Data Saving...");
		Formatting formatting = Application.isEditor? Formatting.Indented : Formatting.None;
		try
		{
			SaveDataV2 saveBlob = new SaveDataV2(
				3,
				Singleton<CollusionManager>.Instance.VersionNumber,
				level,
				levelKeys,
				rewardedLevel,
				coins,
				tutorialCompleted,
				ratedTheGame,
				CurrentCharacterID,
				charactersSaveData,
				optionSettings,
				QuestsManager.GetQuestsSaveData(),
				Stats,
				PreferredLanguage,
				askedForNotifications,
				disabledNotifications,
				DailyChestTimer == null ? 0 : DailyChestTimer.Value.ToBinary(),
				this.purchasePackages.Where(x => x.rewarded).Select(x => {
					return new PackagePurchaseState(x.id, x.purchased, x.rewarded);
				}).ToList(),
				dynamicConfigs);

			string dataJSON = JsonConvert.SerializeObject(saveBlob, formatting);
			if (isEncrypt)
			{
				File.WriteAllBytes(SaveDataPath, EncryptString(dataJSON));
				// In the editor a readable copy is written beside the encoded file.
				if(Application.isEditor)File.WriteAllText(SaveDataPath + ".txt", dataJSON, Encoding.UTF8);
			}
			else
			{
				File.WriteAllText(SaveDataPath, dataJSON, Encoding.UTF8);
			}
			// Marks that a save has succeeded, which enables the pause and quit saves.
			autoSave = true;
			return dataJSON;
		}
		catch (Exception e)
		{
			Debug.LogError("Coud not create save file...");
			Debug.LogError(e.Message);
		}
		return string.Empty;
	}

	#region ENCRYPT
	/// <summary>
	/// Converts the text to UTF-8 and XORs it cyclically with the key bytes.
	/// </summary>
	public byte[] EncryptString(string str)
	{
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        var bytes = encoding.GetBytes(str);
        var key = encoding.GetBytes(sceretKey);

		return EncryptBytes(bytes, key);
	}

	public string DecryptString(byte[] bytes)
	{
		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
        var key = encoding.GetBytes(sceretKey);

		byte[] decrypted = DecryptBytes(bytes, key);
		return encoding.GetString(decrypted);
	}

	/// <summary>
	/// Byte i is XOR-ed with key[i mod key length]; for a 3-byte key, bytes 0, 3 and 6 share
	/// key[0]. The input array is overwritten and returned.
	/// </summary>
	public byte[] EncryptBytes(byte[] src, byte[] key)
	{
		int j = 0;
		for (int i = 0; i < src.Length; i++)
		{
			if (j >= key.Length)
			{
				j = 0;
			}

			src[i] = Convert.ToByte(src[i] ^ key[j]);
			j++;
		}

		return src;
	}

	/// <summary>
	/// XOR with the same key twice restores the input, so decoding repeats encoding.
	/// </summary>
	public byte[] DecryptBytes(byte[] src, byte[] key)
	{
		return EncryptBytes(src, key);
	}
	#endregion

	#region Characters
	/// <summary>
	/// Coins are taken before the draw. The SameGacha cheat re-unlocks the current hero when that
	/// id exists. Otherwise the pool is vending-machine heroes plus already unlocked ones, and a
	/// repeat gives OldCharacterUnlocked with no refund.
	/// </summary>
	public PlayerUnlockResult UnlockNewRandomCharacter(bool useCoins = true)
	{
		if (useCoins)
		{
			if (!CanAffordToUnlockCharacter)
			{
				return new PlayerUnlockResult(PlayerUnlockResultType.CannotAfford, null);
			}

			RemoveCoins(coinsToUnlockCharacters, CoinSinkReason.HeroRaffle, null);
		}
		if(CheatsManager.GetSwitch(CheatSwitchType.SameGacha)) {
			Player player = ResourcesManager.GetAllPlayers()
				.Where(x => x.id == CurrentCharacterID).ToList()
				.FirstOrDefault();

			if (player != null) {
				return UnlockSpecificCharacter(CurrentCharacterID);
			}
		}
		Player newPlayer = DalritoHelper.Random(ResourcesManager.GetAllPlayers().Where(x =>
		x.availableInVendingMachine || IsHeroUnlocked(x)
		));

		bool alreadyUnlocked = IsHeroUnlocked(newPlayer);
		if (useCoins)
		{
			// The raffle's sink is reported here with the draw's outcome, since RemoveCoins skips
			// HeroRaffle.
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "Gold",
				coinsToUnlockCharacters, "HeroRaffle", (alreadyUnlocked ? "OldHero" : "NewHero"));
		}

		PlayerUnlockResult newUnlockResults;
		if (alreadyUnlocked)
		{
			newUnlockResults = new PlayerUnlockResult(PlayerUnlockResultType.OldCharacterUnlocked, newPlayer);
		}
		else
		{
			List<Player> all = ResourcesManager.GetAllPlayers();
			IEnumerable<Player> unlocked = all.Where(x => IsHeroUnlocked(x));
			// Reports the share of heroes unlocked before this new unlock is recorded.
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UnlockedHeroes",
				(float)unlocked.Count() / (float)all.Count());

			UnlockCharacterSaveDataAndSave(newPlayer.id);
			newUnlockResults = new PlayerUnlockResult(PlayerUnlockResultType.NewCharacterUnlocked, newPlayer);
		}

		if (onPlayerUnlocked != null) { onPlayerUnlocked(newUnlockResults); }
		SyncData(forceReload: false);
		return newUnlockResults;
	}
	/// <summary>
	/// An unknown id logs an error and returns CannotAfford with a null player.
	/// </summary>
	public PlayerUnlockResult UnlockSpecificCharacter(string id)
	{
		List<Player> playerList = ResourcesManager.GetAllPlayers().Where(x => x.id == id).ToList();
		if (playerList.Count > 0)
		{
			Player player = playerList[0];
			PlayerUnlockResult newUnlockResults;
			if (IsHeroUnlocked(id))
			{
				newUnlockResults = new PlayerUnlockResult(PlayerUnlockResultType.OldCharacterUnlocked, player);
			}
			else
			{
                UnlockCharacterSaveDataAndSave(id);
				newUnlockResults = new PlayerUnlockResult(PlayerUnlockResultType.NewCharacterUnlocked, player);
			}

			SyncData(forceReload: false);
            return newUnlockResults;
		}
		Debug.LogError("Attempted to buy unknown character with id: " + id);
		return new PlayerUnlockResult(PlayerUnlockResultType.CannotAfford, null);
	}

	/// <summary>
	/// Returns true only when a record went from locked or missing to unlocked; with save true it
	/// writes even when nothing changed.
	/// </summary>
	private bool UnlockCharacterSaveDataAndSave(string id, bool save=true)
	{
		bool retVal = false;
		if (charactersSaveData.ContainsKey(id) && !charactersSaveData[id].unlocked)
		{
			CharacterSaveDataV2 data = charactersSaveData[id];
			data.unlocked = true;
			data.state = CharacterPlayState.InfoUpdated;
			charactersSaveData[id] = data;
			retVal = true;
		}
		else if (!charactersSaveData.ContainsKey(id))
		{
			CharacterSaveDataV2 newGuy = new CharacterSaveDataV2();
			newGuy.unlocked = true;
			newGuy.announced = true;

			newGuy.state = CharacterPlayState.InfoUpdated;
			charactersSaveData.Add(id, newGuy);
			retVal = true;
		}

		if (save)
		{
			SaveData();
		}

		if (retVal)
		{
			int unlockNum = GetAllUnlockedPlayers().Count;
			// Each total divisible by three, such as 3, 6 or 9, flags the rate prompt unless the
			// game is already rated.
			if (unlockNum % 3 == 0)
			{
				ShouldShowRateTheGame = !ratedTheGame;
			}

			// Every unlock at five or more heroes reports an achievement step.
			if (GetAllUnlockedPlayers().Count >= 5)
			{
				Yodo1Manager.Instance.UnlockAchievementStep(AchievementType.BigFamily);
			}

			SyncData(forceReload: false);
		}
		return retVal;
	}

	public void SetSelectedPlayer(string id)
	{
		CurrentCharacterID = id;
		SaveData();
	}
	public bool IsHeroUnlocked(Player player)
	{
		return IsHeroUnlocked(player.id);
	}

	/// <summary>
	/// Cheats are checked first, then the record, then randomCharacterID.
	/// </summary>
	public bool IsHeroUnlocked(string playerId)
	{
		if (allCharactersUnlockedCheat) { return true; }

		if (CheatsManager.GetSwitch(CheatSwitchType.UnlockAllHeros))
		{
			return true;
		}

		bool retVal = charactersSaveData.ContainsKey(playerId) ? charactersSaveData[playerId].unlocked : false;

		if (!retVal && playerId == randomCharacterID)
		{
			return true;
		}
		return retVal;
	}
	#endregion

	/// <summary>
	/// Decrements the free credits and saves at once.
	/// </summary>
	public void UseFreeCredit() {
		optionSettings.freeCreditsLeft--;
		SaveData();
	}
}
