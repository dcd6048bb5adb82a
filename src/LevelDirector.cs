using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the dungeon as the hero goes: its rooms, made from the room fragments of the resource
/// list (the starting room, then normal ones with a boss room every bossRoomsEveryXRooms), each
/// with its fragment's environment theme and the grid objects of its fragment's spawners, 5 cells
/// wide (the width of a door) and the fragment's length long, entered from the door cell below the
/// middle of row 0. The room after the hero's is made while the hero is in it, and the hero's
/// death ends the run on the score results.
/// </summary>
public class LevelDirector : Singleton<LevelDirector>
{
	/// <summary>
	/// Every this many rooms is a boss room; the standard themes change with each such block.
	/// </summary>
	public int bossRoomsEveryXRooms = 5;

	/// <summary>
	/// Raised for every room made, before the hero enters it.
	/// </summary>
	public Action<Room> OnCreateRoom;

	[SerializeField]
	private HeroDeathCapturer heroDeathCapturer;

	/// <summary>
	/// The hero's room, then the one after it once made.
	/// </summary>
	private List<Room> rooms = new List<Room>();

	/// <summary>
	/// Clears the dungeon and builds its starting room with the run's hero (PlayerManager.SpawnPlayer)
	/// at the entrance, facing in. animate raises the room into place.
	/// </summary>
	public void Reset(bool animate)
	{
		StopAllCoroutines();
		List<Room> oldRooms = rooms;
		rooms = new List<Room>();
		Room room = CreateRoom(ResourcesManager.Instance.fragments.First(x => x.type == RoomFragmentType.StartingRoom));

		// The hero of the old rooms goes back to the pool here, everything else just after.
		Player hero = PlayerManager.Instance.SpawnPlayer(room.gridObjectsContainer);
		oldRooms.ForEach(RemoveRoom);

		room.AddGridObject(hero, room.entrance, false);
		hero.movement.TryRotateTo(IntVector2.up);
		if (animate)
		{
			room.transform.localPosition = Vector3.down * 4;
			room.transform.LerpLocalPositionTo(Vector3.zero, 0.5f, 0f, Ease.EaseInOutCubic);
		}
		room.roomActive = true;
	}

	/// <summary>
	/// The hero steps through the open door of its room into the entrance of the next room, which
	/// becomes the active one; a room past the starting one counts as cleared (the door's score).
	/// The room left behind goes.
	/// </summary>
	public void EnterNextRoom(RoomDoor door)
	{
		Player hero = PlayerManager.Instance.CurrentPlayer;
		Room room = hero.room;
		Room next = rooms[rooms.IndexOf(room) + 1];
		if (room.roomNumber > 0)
		{
			PlayerManager.Instance.AddScore(door.gridObject);
			QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType.CompleteRoom));
		}
		room.RemoveGridObject(hero);
		next.AddGridObject(hero, next.entrance, false);
		hero.movement.MoveTo(next.entrance, false, IntVector2.up);
		room.roomActive = false;
		RemoveRoom(room);
		Debug.Log("Entered room " + next.roomNumber + " (" + next.name + ")");
		next.roomActive = true;
	}

	/// <summary>
	/// Puts a treasure drawn from the treasure list in the object's cell of its room.
	/// </summary>
	public GridObject AddTreasureFromGridObject(GridObject gridObject)
	{
		GridObject treasure = ResourcesManager.InstantiatePoolable(ResourcesManager.GetListWithName("Treasure List").RandomGridObject());
		gridObject.room.AddGridObject(treasure, gridObject.gridPos, false);
		return treasure;
	}

	/// <summary>
	/// The room of the fragment, numbered and placed after the last one made, with the grid
	/// objects of its spawners.
	/// </summary>
	private Room CreateRoom(RoomFragmentData fragment)
	{
		Room previous = rooms.LastOrDefault();
		Room room = new GameObject(fragment.name).AddComponent<Room>();
		room.transform.SetParent(transform, false);
		room.dimensions = new IntVector2(5, fragment.length);
		room.entrance = new IntVector2(2, -1);
		room.environmentTheme = ResourcesManager.GetEnvironmentFromId(fragment.environmentId);
		room.SpawnContainers();
		if (previous != null)
		{
			room.roomNumber = previous.roomNumber + 1;
			room.transform.localPosition = previous.transform.localPosition + Vector3.forward * (previous.dimensions.y + 1);
		}
		rooms.Add(room);
		room.onActivated.AddListener(x => StartCoroutine(CreateNextRoom(x)));
		room.onRemoveGridObject += OnRemoveGridObject;
		if (OnCreateRoom != null)
		{
			OnCreateRoom(room);
		}
		foreach (GridObjectSpawnerData spawner in fragment.spawners)
		{
			Spawn(room, spawner);
		}
		return room;
	}

	/// <summary>
	/// Puts what the spawner names (or draws from its list) in its cell, unless the object's
	/// ChanceToSpawn at the room's number says no. A door starts locked.
	/// </summary>
	private void Spawn(Room room, GridObjectSpawnerData spawner)
	{
		GridObject prefab = spawner.GetCustomSpawnable() ?? spawner.GetSpawnableList().RandomGridObject();
		ChanceToSpawn chance = prefab.GetComponent<ChanceToSpawn>();
		if (chance != null && UnityEngine.Random.value >= chance.GetChanceToSpawnAtRoomNumber(room.roomNumber))
		{
			return;
		}
		GridObject gridObject = ResourcesManager.InstantiatePoolable(prefab);
		room.AddGridObject(gridObject, spawner.cell, false);
		RoomDoor door = gridObject.GetComponent<RoomDoor>();
		if (door != null)
		{
			door.Lock();
		}
	}

	/// <summary>
	/// A frame after a room becomes active the room after it is made; then the room's doors open
	/// unless monsters are left in it.
	/// </summary>
	private IEnumerator CreateNextRoom(Room room)
	{
		yield return null;
		RoomFragmentType type = (room.roomNumber + 1) % bossRoomsEveryXRooms == 0 ? RoomFragmentType.Boss : RoomFragmentType.Normal;
		CreateRoom(ResourcesManager.Instance.fragments.Where(x => x.type == type).Random());
		room.nextRoomReady = true;
		foreach (RoomDoor door in room.gridObjects.SelectNotNull(x => x.GetComponent<RoomDoor>()))
		{
			if (!door.ShouldLockForMonsters(room))
			{
				door.Unlock();
			}
		}
	}

	/// <summary>
	/// A grid object that died: the hero's death ends the run (a snapshot of it, the tutorial's
	/// next stage, the run's score saved as the hero's highscore, then the score results); anything
	/// else counts to the run's score and to the quests (a broken crate as a destroyed box) and goes
	/// back to the pool a second later.
	/// </summary>
	private void OnRemoveGridObject(Room room, GridObject gridObject)
	{
		if (gridObject.health == null || !gridObject.health.dead)
		{
			return;
		}
		DalritoHelper.SetTriggerIfExists(gridObject.GetComponent<Animator>(), "die");
		if (gridObject == PlayerManager.Instance.CurrentPlayer)
		{
			Debug.Log("The hero died in room " + room.roomNumber);
			heroDeathCapturer.TakeSnapshot(PlayerManager.Instance.CurrentPlayer);
			TutorialManager.HeroDied();
			SaveManager.Instance.SaveHighscore(PlayerManager.Instance.PreviousPlayerPrefab, PlayerManager.Instance.GetTotalScoreForAllTypes());
			QuestsManager.HandleQuestEvent(new QuestEvent(QuestEventType._PlayerDied, gridObject));
			InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.ScoreResults);
			return;
		}
		Debug.Log("Defeated " + gridObject.id);
		PlayerManager.Instance.AddScore(gridObject);
		QuestEventType deed = gridObject.health is BlockerHealth ? QuestEventType.DestroyBox : gridObject.type == GridObjectType.Boss ? QuestEventType.DefeatBoss : QuestEventType.DefeatMonster;
		QuestsManager.HandleQuestEvent(new QuestEvent(deed, gridObject));
		gridObject.Invoke("BecomePoolableAndDisableComponents", 1f);
	}

	private void RemoveRoom(Room room)
	{
		foreach (Transform child in room.gridObjectsContainer.Cast<Transform>().ToList())
		{
			child.GetComponent<GridObject>().BecomePoolableAndDisableComponents();
		}
		rooms.Remove(room);
		Destroy(room.gameObject);
	}
}
