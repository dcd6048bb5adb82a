using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the dungeon: its rooms, made from the room fragments of the resource list, each with
/// its fragment's environment theme, 5 cells wide (the width of a door) and the fragment's length
/// long, entered from the door cell below the middle of row 0.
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

	private List<Room> rooms = new List<Room>();

	/// <summary>
	/// Clears the dungeon and builds its starting room with the hero chosen in the save at the
	/// entrance, facing in. animate raises the room into place.
	/// </summary>
	public void Reset(bool animate)
	{
		RoomFragmentData fragment = ResourcesManager.Instance.fragments.First(x => x.type == RoomFragmentType.StartingRoom);
		Room room = new GameObject(fragment.name).AddComponent<Room>();
		room.transform.SetParent(transform, false);
		room.dimensions = new IntVector2(5, fragment.length);
		room.entrance = new IntVector2(2, -1);
		room.environmentTheme = ResourcesManager.GetEnvironmentFromId(fragment.environmentId);
		room.SpawnContainers();

		// The hero of the old rooms goes back to the pool here, everything else just after.
		Player hero = PlayerManager.Instance.SpawnPlayer(room.gridObjectsContainer);
		foreach (Room old in rooms)
		{
			foreach (Transform child in old.gridObjectsContainer)
			{
				child.GetComponent<GridObject>().BecomePoolableAndDisableComponents();
			}
			Destroy(old.gameObject);
		}
		rooms.Clear();
		rooms.Add(room);
		if (OnCreateRoom != null)
		{
			OnCreateRoom(room);
		}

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
	/// Puts a treasure drawn from the treasure list in the object's cell of its room.
	/// </summary>
	public GridObject AddTreasureFromGridObject(GridObject gridObject)
	{
		GridObject treasure = ResourcesManager.InstantiatePoolable(ResourcesManager.GetListWithName("Treasure List").RandomGridObject());
		gridObject.room.AddGridObject(treasure, gridObject.gridPos, false);
		return treasure;
	}
}
