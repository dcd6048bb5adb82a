using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon's objects in a run: the daily chest and the mailbox of the starting room, the
/// pressure pad's touch hint, the duck and parrot companions, the crate, a secret hero's blocker
/// and an object timed to go.
/// </summary>
public class DungeonObjectsTests : GameTestBase
{
	static readonly string[] UpToTheCorridor = { "0 StartOfRun Screen StartClick", "1 key UpArrow", "1.5 key UpArrow", "2 key UpArrow", "2.5 key UpArrow", "3 key UpArrow", "4 key UpArrow" };

	Player Hero { get { return PlayerManager.Instance.CurrentPlayer; } }

	/// <summary>Past the tutorial, on a new run with the hero (and his companion).</summary>
	void BootWithHero(string id)
	{
		BootAfterTutorial();
		SaveManager.Instance.UnlockSpecificCharacter(id);
		SaveManager.Instance.SetSelectedPlayer(id);
		Singleton<LevelDirector>.Instance.Reset(false);
	}

	[Fact]
	public void TheDailyChestOpensOnceAndAgainOnlyWhenItsCountdownHasRunOut()
	{
		Boot();
		SaveManager save = SaveManager.Instance;

		// Up beside the chest and into it; back from the unlocked hero, into it again.
		Taps.Run(new[] { "0 StartOfRun Screen StartClick", "1 key UpArrow", "2 key LeftArrow", "9 Interface TransitionToScreenType Gameplay", "10 key LeftArrow" }, 11);
		Assert.Equal(1, save.Stats.GetStatAmount(QuestEventType._OpenDailyChest));
		Assert.True(save.DailyChestTimer > UnbiasedTime.Instance.Now().AddMinutes(2));

		// The wait is over: the chest of a new starting room counts down to the save's time.
		save.DailyChestTimer = UnbiasedTime.Instance.Now();
		int coins = save.Coins;
		Singleton<LevelDirector>.Instance.Reset(false);
		Taps.Run(new[] { "1 key UpArrow", "2 key LeftArrow" }, 5);
		Assert.Equal(2, save.Stats.GetStatAmount(QuestEventType._OpenDailyChest));
		Assert.True(save.Coins >= coins + 500);
	}

	[Fact]
	public void TheMailboxStaysHiddenAndOutOfTheWayWhileItsRemoteSwitchIsOff()
	{
		Boot();
		Assert.False(Hero.room.gridObjects.Single(x => x.id == "mailbox").gameObject.activeSelf);

		Taps.Run(new[] { "0 StartOfRun Screen StartClick", "1 key UpArrow", "2 key RightArrow" }, 3);

		Assert.Equal(new IntVector2(3, 0), Hero.gridPos);
		Assert.Equal(0, SaveManager.Instance.Stats.GetStatAmount(QuestEventType._OpenMailBox));
	}

	[Fact]
	public void ThePressurePadHintsTheTouchControlsAfterItsDelay()
	{
		Boot();
		Animator hand = Singleton<TouchHinter>.Instance.GetComponent<Animator>();

		Taps.Run(new[] { "0 StartOfRun Screen StartClick", "1 key UpArrow", "1.5 key UpArrow" }, 4);
		Assert.False(hand.IsTriggerSet("TAP"));
		Taps.Run(new string[0], 1);
		Assert.True(hand.IsTriggerSet("TAP"));
	}

	[Fact]
	public void TheTouchHintsHandStopsPulsingWhileItsPulseIsDisabled()
	{
		Boot();
		PulseImage pulse = Singleton<TouchHinter>.Instance.GetComponent<PulseImage>();
		pulse.image.enabled = true;
		EngineLoop.RunFrames(10);

		pulse.enabled = false;
		EngineLoop.RunFrames(10);
		Assert.Equal(Color.white, pulse.image.color);

		// Enabled again it pulses anew, and stops with the hand hidden.
		pulse.enabled = true;
		EngineLoop.RunFrames(10);
		pulse.image.enabled = false;
		EngineLoop.RunFrames(10);
		Assert.Equal(Color.white, pulse.image.color);
	}

	[Fact]
	public void TheMonksDuckDefeatsTheCorridorsMonsterAndLeavesTheCrateAlone()
	{
		BootWithHero("monk");

		// The hero waits below the slime; it never attacks.
		Taps.Run(UpToTheCorridor, 8);

		Assert.Equal(1, Hero.room.roomNumber);
		Assert.Equal("slime", PlayerManager.Instance.MonstersDefeated.Single().id);
		Health crate = Hero.room.gridObjects.Single(x => x.id == "crate").health;
		Assert.Equal(crate.MaxHearts, crate.hearts);
	}

	[Fact]
	public void TheMonksDuckBackWithTheHeroBeforeItFlewOffAttacksOnceInTheNextRoomAndLeaves()
	{
		BootWithHero("monk");
		var duck = Object.FindObjectOfType<DuckCompanion>();

		// Its attack on the corridor's slime done, the hero walks into the next room as it flies off.
		Taps.Run(UpToTheCorridor.Concat(new[] { "6.5 key UpArrow", "7 key UpArrow", "7.5 key UpArrow", "8.5 key UpArrow" }), 13);

		Assert.Equal(2, Hero.room.roomNumber);
		Assert.Equal(2, PlayerManager.Instance.MonstersDefeated.Count);
		Assert.True(duck.poolable);
	}

	[Fact]
	public void ThePiratesParrotLeavesACoinAloneWhileTheRunIsPaused()
	{
		BootWithHero("pirate");
		var coin = ResourcesManager.InstantiatePoolable(ResourcesManager.GetAllGridObjects().Single(x => x.id == "coin"));
		Hero.room.AddGridObject(coin, new IntVector2(4, 3), false);

		// The parrot is on its way to the coin when the back key pauses the run.
		Taps.Run(new[] { "0 StartOfRun Screen StartClick", "2.4 key Escape" }, 3);

		Assert.Equal(0, Time.timeScale);
		Assert.False(coin.GetComponent<Pickup>().PickedUp);
	}

	[Fact]
	public void TheHeroBreaksTheCorridorsCrateAsADestroyedBox()
	{
		BootAfterTutorial();

		Taps.Run(UpToTheCorridor.Append("5 key RightArrow"), 6);

		Assert.DoesNotContain(Hero.room.gridObjects, x => x.id == "crate");
		Assert.Equal(new[] { 1, 0 }, new[] { QuestEventType.DestroyBox, QuestEventType.DefeatMonster }.Select(t => SaveManager.Instance.Stats.GetStatAmount(t)));
	}

	[Fact]
	public void ASecretHerosBlockerTakesACratesPlaceOncePerRunAndTheRoomStillGetsReady()
	{
		Boot();
		var director = Singleton<LevelDirector>.Instance;
		var made = new List<Room>();
		director.OnCreateRoom += made.Add;
		PlayerManager.Instance.secretBlockerSpawnChance = 1;

		director.Reset(false);
		EngineLoop.RunFrames(2);
		made.Last().roomActive = true;
		EngineLoop.RunFrames(2);

		Assert.Equal(new[] { "secret_rogue_blocker", "crate" }, made.Skip(1).Select(r => r.gridObjects.Single(x => x.gridPos == new IntVector2(3, 0)).id));
		Assert.True(PlayerManager.Instance.SecretHeroBlockerSpawnedThisRun);
		// The swapped-out crate's setup does not cut off the making of its room.
		Assert.True(made[0].nextRoomReady);
	}

	[Fact]
	public void AnObjectBackFromThePoolWaitsItsWholeTimeAgainBeforeItGoes()
	{
		var timed = new GameObject("Timed").AddComponent<DestroyAfter>();
		timed.destroyAfter = 1;
		EngineLoop.Run(0.5f);

		// Back to the pool and out again, as the pool does.
		timed.BecomePoolableAndDisable();
		timed.BecomeActiveFromPool();
		EngineLoop.Run(0.7f);
		Assert.True(timed != null);
		EngineLoop.Run(0.5f);
		Assert.True(timed == null);
	}
}
