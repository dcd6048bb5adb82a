/*
 * Tests the dungeon grid on a booted program whose level director has been reset with the knight
 * selected. StartingRoom does that setup and returns the hero's room. Add drops a pooled copy of a
 * player prefab, picked by id, into a cell of that room. The tests check the room's contents and
 * the hero's place, that moves into taken or outside cells are refused while a free move takes
 * moveTime, and that lethal damage removes an object unless it is an invincible dummy.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dungeon's grid: the starting room the level director builds and the rules of moving and
/// damage in it.
/// </summary>
public class GridTests : GameTestBase
{
	Room StartingRoom()
	{
		Boot();
		SaveManager.Instance.SetSelectedPlayer("knight");
		// Reset builds the starting room for whichever player is selected at that moment, so the
		// selection has to be saved first for the hero to be the knight.
		Singleton<LevelDirector>.Instance.Reset(false);
		return PlayerManager.Instance.CurrentPlayer.room;
	}

	GridObject Add(Room room, string id, IntVector2 cell)
	{
		// Single throws unless exactly one player prefab has this id; the copy comes from the pool
		// and is placed directly in the given cell.
		var go = ResourcesManager.InstantiatePoolable<GridObject>(ResourcesManager.GetAllPlayers().Single(p => p.id == id));
		room.AddGridObject(go, cell, false);
		return go;
	}

	[Fact]
	public void ResetBuildsTheStartingRoomWithTheHeroAtItsEntrance()
	{
		Room room = StartingRoom();
		Player hero = PlayerManager.Instance.CurrentPlayer;

		Assert.Equal("knight", hero.id);
		Assert.Equal(new IntVector2(5, 5), room.dimensions);
		Assert.Equal("Dungeon", room.environmentTheme.id);
		Assert.True(room.roomActive);
		Assert.Equal(new[] { "door", "pressure_pad", "daily_chest", "mailbox", "knight" }, room.gridObjects.Select(x => x.id));
		Assert.Equal(room.entrance, hero.gridPos);
	}

	[Fact]
	public void AMoveIntoATakenOrOutsideCellIsRefusedAndAFreeOneTakesItsTime()
	{
		Room room = StartingRoom();
		Movement movement = PlayerManager.Instance.CurrentPlayer.movement;
		Add(room, "archer", new IntVector2(2, 1));
		IntVector2 ended = room.entrance;
		movement.onMovementEnd += (m, from, to) => ended = to;

		Assert.True(movement.TryMoveTo(new IntVector2(2, 0)));
		Assert.Equal(room.entrance, ended);
		// TryMoveTo only starts the move, since ended still holds the entrance. Running moveTime
		// plus 0.1 seconds lets onMovementEnd fire with the target cell and the transform arrive
		// there.
		EngineLoop.Run(movement.moveTime + 0.1f);
		Assert.Equal(new IntVector2(2, 0), ended);
		Assert.Equal(new Vector3(2, 0, 0), movement.transform.localPosition);

		Assert.False(movement.TryMoveTo(new IntVector2(2, 1)));
		Assert.False(movement.TryMoveTo(room.entrance));
	}

	[Fact]
	public void DamageToNoHeartsKillsAndTakesTheObjectOutOfItsRoom()
	{
		Room room = StartingRoom();
		Health health = Add(room, "archer", new IntVector2(2, 1)).health;

		health.DamageHealth(null, health.MaxHearts, false, false);

		Assert.True(health.dead);
		Assert.DoesNotContain(health.gridObject, room.gridObjects);
	}

	[Fact]
	public void AnInvincibleDummyDoesNotDie()
	{
		Room room = StartingRoom();
		Health health = Add(room, "archer", new IntVector2(2, 1)).health;
		health.SetDummyInvincible();

		health.DamageHealth(null, 1000, false, false);

		Assert.False(health.dead);
		Assert.Equal(health.MaxHearts, health.hearts);
		Assert.Contains(health.gridObject, room.gridObjects);
	}
}
