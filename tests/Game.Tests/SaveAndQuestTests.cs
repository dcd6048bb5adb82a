/*
 * Tests the save manager and the quest system on a booted program, plus stats and the object pool
 * built directly. The save tests pass older save JSON through the upgraders and check truncated,
 * encrypted and cloud saves, reading back level, coins, unlocks and highscores. The quest tests
 * load quests made by MakeQuest, whose data id picks the event type and rule. They raise events
 * through QuestsManager and check progress, prerequisites, the revive rule, the target hero, key
 * payout and level-ups. PlayARun plays real runs so the quests screen can be checked afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Yodo1U3d;

public class SaveAndQuestTests : GameTestBase
{
	static SaveManager Save { get { return SaveManager.Instance; } }

	[Fact]
	public void OldSavesAreUpgradedToVersion3()
	{
		Boot();
		var upgrade = new SaveFileUpgradeManager();
		// Versions 0 and 1 take the same path. Each is checked first through the single step to
		// version 2, then through the whole chain that ends at version 3.
		foreach (var version in new[] { 0, 1 })
		{
			var v1 = JsonConvert.SerializeObject(new SaveDataV1(version, 321, new Dictionary<string, bool> { { "knight", true }, { "monk", false } }, "knight"));
			// The version 0/1 -> 2 step carries the coins and unlocks over.
			var v2Step = JsonConvert.DeserializeObject<SaveDataV2>(new SaveFileUpgraderV2().ConvertJSONToNewFormat(v1));
			Assert.Equal(2, v2Step.version);
			Assert.Equal(321, v2Step.coins);
			Assert.True(v2Step.characters["knight"].unlocked);
			Assert.False(v2Step.characters["monk"].unlocked);

			var upgraded = upgrade.HandleSaveDataJSON(v1);
			Assert.NotNull(upgraded);
			Assert.Equal(3, upgraded.version);
			Assert.Equal(321, upgraded.coins);
		}
		// An old save with no unlock map keeps its coins.
		Assert.Equal(12, upgrade.HandleSaveDataJSON("{\"version\":0,\"coins\":12}").coins);

		// The values 4, 99, 5 and "archer" are read back after the upgrade as level, coins,
		// completed tutorial and current character.
		var v2 = new SaveDataV2(2, "1.0.0", 4, 1, 3, 99, 5, false, "archer", new Dictionary<string, CharacterSaveDataV2>(),
			null, null, new StatsSaveDataV2(null, null), null, false, false, 0L, null, null);
		var fromV2 = upgrade.HandleSaveDataJSON(JsonConvert.SerializeObject(v2));
		Assert.NotNull(fromV2);
		Assert.Equal(3, fromV2.version);
		Assert.Equal(new object[] { 4, 99, 5, "archer" }, new object[] { fromV2.level, fromV2.coins, fromV2.completedTutorial, fromV2.currentCharacter });
	}

	[Fact]
	public void AnUnreadableSaveIsKeptAsideWhenAFreshOneIsMade()
	{
		// The JSON is cut off mid-object, so it cannot be parsed. Boot starts a fresh save at
		// level 1 and keeps the unreadable text unchanged in save.dat.bak.
		const string truncated = "{\"version\":3,\"level\":4,\"coins\":640,\"characters\":{\"knight\":{\"unlocked\":true";
		Directory.CreateDirectory(DataPath);
		File.WriteAllText(DataPath + "/save.dat", truncated);
		Boot();
		Assert.Equal(1, Save.Level);
		Assert.Equal(truncated, File.ReadAllText(DataPath + "/save.dat.bak"));
	}

	[Fact]
	public void EncryptedSaveReadsBackWithItsKey()
	{
		Boot();
		const string json = "{\"coins\":42,\"name\":\"ü\"}";
		var encrypted = Save.EncryptString(json);
		// The encrypted bytes differ from the plain UTF-8 bytes, yet decrypt back exactly,
		// non-ASCII character included.
		Assert.NotEqual(Encoding.UTF8.GetBytes(json), encrypted);
		Assert.Equal(json, Save.DecryptString(encrypted));

		Save.AddCoins(250, CoinSourceReason.Cheating, "test");
		// Resaving writes save.dat in the data folder. Its text holds no readable coins key and
		// does not parse as JSON, so what is on disk is the encrypted form.
		Save.ResaveOptions();
		Assert.Equal(DataPath + "/save.dat", Save.SaveDataPath);
		var text = File.ReadAllText(Save.SaveDataPath);
		Assert.DoesNotContain("\"coins\"", text);
		Assert.ThrowsAny<JsonException>(() => JsonConvert.DeserializeObject<Dictionary<string, object>>(text));
	}

	[Fact]
	public void CloudMergeTakesHigherLevelOrsUnlocksAndKeepsMaxHighscores()
	{
		Boot();
		var knight = ResourcesManager.GetAllPlayers().First(p => p.id == "knight");
		var locked = ResourcesManager.GetAllPlayers().First(p => !Save.IsHeroUnlocked(p));
		Save.SetTutorialCompleted(TutorialStage.Completed);
		TutorialManager.LoadTutorialCompleted(TutorialStage.Completed); // highscores are not kept during the tutorial
		Save.SaveHighscore(knight, 500);
		Assert.Equal(500, Save.GetHighscore(knight));
		Assert.Equal(1, Save.Level);

		var cloudChars = new Dictionary<string, CharacterSaveDataV2>
		{
			{ knight.id, new CharacterSaveDataV2 { unlocked = false, highscore = 200 } },
			{ locked.id, new CharacterSaveDataV2 { unlocked = true, highscore = 700 } },
		};
		// Against a local level of 1, the cloud copy has level 4, 2 level keys and rewarded level
		// 3. It marks the knight locked with a highscore of 200, below the local 500.
		var cloud = new SaveDataV2(3, "1.0.0", 4, 2, 3, 10, 5, false, "knight", cloudChars,
			null, null, new StatsSaveDataV2(null, null), null, false, false, 0L, null, null);
		Yodo1U3diCloud.saveToCloud("DefaultCloudData", JsonConvert.SerializeObject(cloud));

		SyncResult? result = null;
		bool signedIn = false;
		Yodo1Manager.Instance.UserLogin((s, cancelled) => signedIn = s);
		Assert.True(EngineLoop.RunUntil(() => signedIn, 10));
		Assert.True(Yodo1Manager.Instance.UserIsSignedIn());
		// Sync needs a signed-in user, so sign-in is awaited first. The merge then takes the
		// cloud's higher level values, keeps an unlock that either side has, and keeps the larger
		// highscore for each hero.
		Save.SyncData(r => result = r, true, true);
		Assert.True(EngineLoop.RunUntil(() => result != null, 10));
		Assert.Equal(SyncResult.LoadComplete, result);

		Assert.Equal(4, Save.Level);
		Assert.Equal(2, Save.LevelKeys);
		Assert.Equal(3, Save.RewardedLevel);
		Assert.True(Save.IsHeroUnlocked(knight));
		Assert.True(Save.IsHeroUnlocked(locked));
		Assert.Equal(500, Save.GetHighscore(knight));
		Assert.Equal(700, Save.GetHighscore(locked));
	}

	[Fact]
	public void SyncingWhileSignedOutAnswersTheCallback()
	{
		Boot();
		SyncResult? result = null;
		// While signed out, the callback is answered with SaveFailed before any frame runs.
		Save.SyncData(r => result = r);
		Assert.Equal(SyncResult.SaveFailed, result);
	}

	static Quest MakeQuest(string id, int dataId, int goal, int keys = 1, string target = "", string preQuestId = "")
	{
		// Progress is held at the goal. The two unnamed arguments are always false and 0 here.
		return new Quest(id, dataId, false, keys, 0, goal, target, preQuestId);
	}

	static void SetContinueUsed(bool used)
	{
		typeof(InterfaceManager).GetProperty("ContinueUsed").SetValue(InterfaceManager.Instance, used);
	}

	[Fact]
	public void QuestEventsAdvanceMatchingQuestsClampAndComplete()
	{
		Boot();
		var monsters = MakeQuest("a", 1, 3);          // DefeatMonster
		var rooms = MakeQuest("b", 2, 3);             // CompleteRoom
		QuestsManager.LoadQuests(new QuestSaveDataV2("1.0", new List<Quest> { monsters, rooms }, 0, 0));

		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster, null, 1));
		Assert.Equal(1, monsters.currentProgress);
		Assert.Equal(0, rooms.currentProgress);
		Assert.False(monsters.completed);

		// An amount of 10 against a goal of 3 clamps progress at 3 and completes the quest, and a
		// later event leaves it at 3.
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster, null, 10));
		Assert.Equal(3, monsters.currentProgress);
		Assert.True(monsters.completed);

		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster, null, 1));
		Assert.Equal(3, monsters.currentProgress);
	}

	[Fact]
	public void QuestIsBlockedByUnfinishedPreQuestReviveRuleAndWrongHero()
	{
		Boot();
		var boss = MakeQuest("boss", 10, 5);                                  // DefeatBoss
		var shield = MakeQuest("shield", 17, 5, preQuestId: "boss");          // DefeatBossShield after boss
		var noRevive = MakeQuest("drop", 13, 5);                              // DefeatMonsterDrop, NoRevive
		var needRevive = MakeQuest("rev", 15, 5);                             // DefeatBossNoAttack, NeedRevive
		var players = ResourcesManager.GetAllPlayers().Where(p => !p.isDummy).ToList();
		var hero = players[0];
		var other = players.First(p => p.localizationID != hero.localizationID);
		var asHero = MakeQuest("as", 8, 5, target: hero.localizationID);     // CompleteRoomNoBack, Specify
		QuestsManager.LoadQuests(new QuestSaveDataV2("1.0", new List<Quest> { boss, shield, noRevive, needRevive, asHero }, 0, 0));

		// The shield quest ignores its event until its pre-quest "boss" is completed; marking boss
		// completed directly is enough.
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatBossShield), hero);
		Assert.Equal(0, shield.currentProgress);
		boss.completed = true;
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatBossShield), hero);
		Assert.Equal(1, shield.currentProgress);

		// With no continue used, the NoRevive quest advances and the NeedRevive one does not.
		// After a continue is used, the reverse holds.
		SetContinueUsed(false);
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonsterDrop), hero);
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatBossNoAttack), hero);
		Assert.Equal(1, noRevive.currentProgress);
		Assert.Equal(0, needRevive.currentProgress);
		SetContinueUsed(true);
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonsterDrop), hero);
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatBossNoAttack), hero);
		Assert.Equal(1, noRevive.currentProgress);
		Assert.Equal(1, needRevive.currentProgress);

		// The Specify quest counts only events sent with the hero whose localization id is its
		// target.
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.CompleteRoomNoBack), other);
		Assert.Equal(0, asHero.currentProgress);
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.CompleteRoomNoBack), hero);
		Assert.Equal(1, asHero.currentProgress);
	}

	[Fact]
	public void CompletedQuestPaysKeysOneByOneAndLevelsUpWithOverflow()
	{
		Boot();
		Assert.Equal(1, Save.Level);
		var need = QuestsManager.GetQuestLevelData(1).NeedKeys; // 3
		var quest = MakeQuest("k", 1, 1, keys: 2);
		QuestsManager.LoadQuests(new QuestSaveDataV2("1.0", new List<Quest> { quest }, 0, 0));
		// Nothing is paid before completion. After that, each call pays one key: the first leaves
		// keyReward at 1, the second pays the last key and marks the quest rewarded, and a third
		// returns false.
		Assert.False(quest.ShouldRewardPlayer(true));
		QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster));

		Assert.True(quest.ShouldRewardPlayer(true));
		Assert.Equal(1, quest.keyReward);
		Assert.Equal(1, Save.LevelKeys);
		Assert.False(quest.rewarded);
		Assert.True(quest.ShouldRewardPlayer(true));
		Assert.True(quest.rewarded);
		Assert.Equal(2, Save.LevelKeys);
		Assert.False(quest.ShouldRewardPlayer(true));

		int levelSeen = 0;
		Save.onLevelChanged += l => levelSeen = l;
		// With 3 keys needed and 2 held, adding 2 reaches the need. The level goes from 1 to 2,
		// onLevelChanged gets 2, 0 keys remain and the call returns 1. A later key that does not
		// reach the next need returns -1 and is kept.
		Assert.Equal(1, Save.AddLevelKeys(need - 2 + 1)); // 2 held + 2 added = need + 1
		Assert.Equal(2, Save.Level);
		Assert.Equal(2, levelSeen);
		Assert.Equal(0, Save.LevelKeys);
		Assert.Equal(-1, Save.AddLevelKeys(1));
		Assert.Equal(1, Save.LevelKeys);
	}

	[Fact]
	public void ReissuedLevelRewardsPassOverAHeroNoPlayerHas()
	{
		Boot();
		// Level 2's reward hero is set to an id that no player has. Reissuing then grants coins
		// totalling 125 (50 plus 75) and leaves RewardedLevel at 2.
		QuestsManager.GetQuestLevelData(2).RewardHero = "player_gone";
		Save.AddLevelKeys(3);
		Save.AddLevelKeys(4);
		int coins = Save.Coins;
		Save.ReissueRewardedLevel();
		Assert.Equal(2, Save.RewardedLevel);
		Assert.Equal(coins + 50 + 75, Save.Coins);
	}

	/// <summary>A run from the start screen that completes a room and defeats a slime, back to the start.</summary>
	static void PlayARun()
	{
		// The run ends with a death in the second room. Two back-key presses and the interface
		// back button then return to the start screen.
		EndOfRunTests.DieInTheSecondRoom();
		Taps.Run(new[] { "0 key Escape", "1 key Escape", "2 Interface BackButtonClicked" }, 4);
		Assert.Equal(InterfaceScreenType.StartOfRun, InterfaceManager.Instance.CurrentScreen.type);
	}

	/// <summary>
	/// A tap line without its time, so Taps.Tap can use it alone and Taps.Run can use it after a
	/// time prefix.
	/// </summary>
	const string EnterQuests = "Interface TransitionToScreen Quests Screen";

	/// <summary>The progress texts of the quests screen's panels.</summary>
	static string[] ProgressTexts()
	{
		return InterfaceManager.Instance.CurrentScreen.GetComponentsInChildren<QuestPanel>()
			.Select(x => x.transform.Find("progressTitle").GetComponent<RentenorText>().TextMesh.text).ToArray();
	}

	[Fact]
	public void RunsCompleteAQuestWhoseKeysTheQuestsScreenShowsAndPaysOnce()
	{
		BootAfterTutorial();
		var monsters = MakeQuest("m", 1, 10);         // DefeatMonster
		var rooms = MakeQuest("r", 2, 2, keys: 3);    // CompleteRoom; level 1 needs 3 keys
		QuestsManager.LoadQuests(new QuestSaveDataV2("1.0", new List<Quest> { monsters, rooms }, 0, 0));
		PlayARun();
		PlayARun();
		Assert.True(rooms.completed);

		// From the second run's start to now, then the keys paid one after another.
		Taps.Tap(EnterQuests);
		// On entry the panels show progress as it stood at the second run's start. Over 150 frames
		// they move to the current values while the keys are paid, reaching level 2.
		Assert.Equal(new[] { "1 / 10", "1 / 2" }, ProgressTexts());
		EngineLoop.RunFrames(150);
		Assert.Equal(new[] { "2 / 10", "2 / 2" }, ProgressTexts());
		Assert.True(rooms.rewarded);
		Assert.Equal(2, Save.Level);

		// Leaving and reopening the screen pays nothing again: the level stays 2 with no keys
		// held.
		Taps.Run(new[] { "0 key Escape", "1 " + EnterQuests }, 6);
		Assert.Equal(2, Save.Level);
		Assert.Equal(0, Save.LevelKeys);
	}

	[Fact]
	public void TheSkipShowsFromTheThirdRunAndARewardedAdReplacesTheQuestInTheSave()
	{
		BootAfterTutorial();
		// The runs after the first are the knight's rather than a random hero's.
		Save.SetSelectedPlayer("knight");
		var monsters = MakeQuest("m", 1, 10);         // DefeatMonster
		QuestsManager.LoadQuests(new QuestSaveDataV2("1.0", new List<Quest> { monsters }, 0, 0));
		PlayARun();
		PlayARun();
		PlayARun();
		Taps.Run(new[] { "0 " + EnterQuests }, 2);
		var panel = InterfaceManager.Instance.CurrentScreen.GetComponentInChildren<QuestPanel>();
		var skip = panel.transform.Find("skip").GetComponent<RentenorButton>();
		// After three runs the skip button is visible. Skipping with a confirmed ad replaces the
		// quest with the one the panel now shows and hides the button, and the new quest's id
		// survives a restart.
		Assert.False(skip.disabledAndHidden);

		panel.SkipButtonClicked();
		Taps.Run(new[] { "1 Dialog Confirm" }, 3);
		Assert.DoesNotContain(monsters, QuestsManager.CurrentQuests);
		Assert.Same(panel.quest, QuestsManager.CurrentQuests.Single());
		Assert.True(skip.disabledAndHidden);
		string id = panel.quest.id;
		Restart();
		Assert.Equal(id, QuestsManager.CurrentQuests.Single().id);
	}

	[Fact]
	public void StatsAddUpPerTypeAndGridObjectAndSumWithoutId()
	{
		var stats = new StatsSaveDataV2(null, null);
		var slime = new GameObject("Slime").AddComponent<GridObject>();
		slime.id = "slime";
		var bat = new GameObject("Bat").AddComponent<GridObject>();
		bat.id = "bat";

		stats.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster, slime));
		// Counts are kept per type and per object id. A query with no id or an empty id sums every
		// event of that type, including one sent with no object.
		stats.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster, slime));
		stats.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster, bat));
		stats.HandleQuestEvent(new QuestEvent(QuestEventType.DefeatMonster));
		stats.HandleQuestEvent(new QuestEvent(QuestEventType.CompleteRoom));

		Assert.Equal(2, stats.GetStatAmount(QuestEventType.DefeatMonster, "slime"));
		Assert.Equal(1, stats.GetStatAmount(QuestEventType.DefeatMonster, bat));
		Assert.Equal(4, stats.GetStatAmount(QuestEventType.DefeatMonster));
		Assert.Equal(4, stats.GetStatAmount(QuestEventType.DefeatMonster, ""));
		Assert.Equal(1, stats.GetStatAmount(QuestEventType.CompleteRoom));
		Assert.Equal(0, stats.GetStatAmount(QuestEventType.DefeatBoss, "slime"));
	}

	[Fact]
	public void PoolReusesReturnedObjectsAndTrimsExtrasDownToTheCap()
	{
		Boot();
		// The room after the starting one is made a frame after the start screen shows.
		EngineLoop.RunFrames(2);
		var prefab = new GameObject("Crate").AddComponent<PoolableObject>();
		prefab.id = "test_crate";
		var pool = ResourcesManager.Instance;

		var first = ResourcesManager.InstantiatePoolable(prefab);
		first.BecomePoolableAndDisableComponents();
		// Pooling returns the released copy, so the next request hands back the same object. The
		// pooled count rises by one and the created count is unchanged.
		ResourcesManager.PoolAllObjectsAndClearOverload(0);
		int pooled = pool.pooled, created = pool.created;
		var again = ResourcesManager.InstantiatePoolable(prefab);
		Assert.Same(first, again);
		Assert.Equal(pooled + 1, pool.pooled);
		Assert.Equal(created, pool.created);

		var copies = new List<PoolableObject> { again };
		for (int i = 0; i < 5; i++) copies.Add(ResourcesManager.InstantiatePoolable(prefab));
		foreach (var c in copies) c.BecomePoolableAndDisableComponents();
		// clearAlways is set so this pooling also trims the extras, and 5 frames give the trimming
		// time to finish.
		SceneSettings.Set(pool, "clearAlways", true);
		created = pool.created;
		ResourcesManager.PoolAllObjectsAndClearOverload(0);
		EngineLoop.RunFrames(5);

		// No cap configured: the cap becomes a third of the 6 pooled copies.
		Assert.Equal(2, copies.Count(c => c != null));
		Assert.Equal(4, copies.Count(c => c == null));
		// The created count drops by at least the 4 destroyed copies.
		Assert.True(created - pool.created >= 4);
	}
}
