using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A run from the start screen: the hero's moves through the rooms, the monsters, the doors and
/// the end of the run.
/// </summary>
public class RunTests : GameTestBase
{
	/// <summary>
	/// StartClick; up the starting room over its pressure pad and through its door; in the first
	/// room up, attack the slime, left onto the coin, back and up through the door.
	/// </summary>
	internal static readonly string[] ToSecondRoom = { "0 StartOfRun Screen StartClick", "1 key UpArrow", "1.5 key UpArrow", "2 key UpArrow",
		"2.5 key UpArrow", "3 key UpArrow", "4 key UpArrow", "4.5 key UpArrow", "5.5 key LeftArrow", "6 key RightArrow",
		"6.5 key UpArrow", "7 key UpArrow", "7.5 key UpArrow" };

	Player Hero { get { return PlayerManager.Instance.CurrentPlayer; } }

	Transform Hud { get { return Singleton<InterfaceManager>.Instance.transform.Find("Gameplay Interface"); } }

	RoomDoor Door(Room room)
	{
		return room.gridObjects.Select(x => x.GetComponent<RoomDoor>()).Single(x => x != null);
	}

	GridObject Add(string id, IntVector2 cell)
	{
		var go = ResourcesManager.InstantiatePoolable(ResourcesManager.GetAllGridObjects().Single(x => x.id == id));
		Hero.room.AddGridObject(go, cell, false);
		return go;
	}

	[Fact]
	public void TheHeroStepsOnThePadDefeatsAMonsterPicksUpACoinAndWalksIntoTheNextRoom()
	{
		Boot();
		bool padEntered = false;
		Hero.room.gridObjects.Select(x => x.GetComponent<PlayerPressurePad>()).Single(x => x != null).OnPlayerEnter += p => padEntered = true;

		Taps.Run(ToSecondRoom, 8);

		Assert.True(padEntered);
		Assert.Equal(2, Hero.room.roomNumber);
		Assert.Equal(1, PlayerManager.Instance.RoomsCompleted);
		Assert.Equal("slime", PlayerManager.Instance.MonstersDefeated.Single().id);
		Assert.Equal(1, PlayerManager.Instance.GetTotalScore(ExperienceRewardType.Coin));
		// The HUD shows the run's score and its room completed; no underlay dampens the sound.
		Assert.Equal("" + PlayerManager.Instance.GetTotalScoreForAllTypes(), Hud.Find("scoreText").GetComponent<RentenorText>().TextMesh.text);
		Assert.Equal("1", Hud.Find("doorsText").GetComponent<TMPro.TextMeshProUGUI>().text);
		float volume;
		Singleton<AudioManager>.Instance.Mixer.GetFloat("MasterVolume", out volume);
		Assert.Equal(0, volume);

		// The back key pauses the run.
		Taps.Run(new[] { "0 key Escape" }, 0.5f);
		Assert.Equal(InterfaceScreenType.PauseGameplay, Singleton<InterfaceManager>.Instance.CurrentScreen.type);
	}

	[Fact]
	public void TheClericsSleepSpellKeepsAMonsterStillUntilItWakes()
	{
		BootAfterTutorial();
		SaveManager.Instance.UnlockSpecificCharacter("cleric");
		SaveManager.Instance.SetSelectedPlayer("cleric");
		Singleton<LevelDirector>.Instance.Reset(false);
		Taps.Run(new[] { "0 StartOfRun Screen StartClick" }, 1);
		GridObject skeleton = Add("skeleton", new IntVector2(2, 3));

		// Stepping into the room casts the spell on the nearest monster, for 5 seconds.
		Taps.Run(new[] { "0 key UpArrow" }, 4.5f);
		Assert.Equal(new IntVector2(2, 3), skeleton.gridPos);

		Taps.Run(new string[0], 2f);
		Assert.Equal(new IntVector2(2, 2), skeleton.gridPos);
	}

	[Fact]
	public void TheDoorStaysLockedWhileTheNextRoomIsNotReadyOrAMonsterIsLeft()
	{
		Boot();
		Singleton<LevelDirector>.Instance.Reset(false);
		RoomDoor door = Door(Hero.room);
		Assert.True(door.locked);

		GridObject slime = Add("slime", new IntVector2(0, 3));
		EngineLoop.RunFrames(2);
		Assert.True(Hero.room.nextRoomReady);
		Assert.True(door.locked);

		slime.health.DamageHealth(null, slime.health.MaxHearts, false, false);
		Assert.False(door.locked);
	}

	[Fact]
	public void EveryXthRoomIsABossRoom()
	{
		Boot();
		var director = Singleton<LevelDirector>.Instance;
		director.bossRoomsEveryXRooms = 3;
		var made = new List<Room>();
		director.OnCreateRoom += made.Add;

		director.Reset(false);
		for (int i = 0; i < 7; i++)
		{
			EngineLoop.RunFrames(2);
			made.Last().roomActive = true;
		}

		Assert.Equal(new[] { 3, 6 }, made.Where(r => r.gridObjects.Any(x => x.type == GridObjectType.Boss)).Select(r => r.roomNumber));
	}
}
