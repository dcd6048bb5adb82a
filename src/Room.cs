using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One room of the dungeon: a grid of dimensions.x cells across and dimensions.y rows along,
/// entered from the entrance cell (the door below row 0). It keeps the grid objects placed in it,
/// under its grid objects container, each at the local position of its cell.
/// </summary>
public class Room : MonoBehaviour
{
	[Serializable]
	public class RoomEvent : UnityEvent<Room> { }

	public IntVector2 dimensions;
	public IntVector2 entrance;
	public int roomNumber;
	public EnvironmentTheme environmentTheme;
	/// <summary>
	/// Set once the room after this one is built; doors stay locked until then.
	/// </summary>
	public bool nextRoomReady;

	public List<GridObject> gridObjects = new List<GridObject>();
	public Transform gridObjectsContainer;

	/// <summary>
	/// Raised each time the room becomes active.
	/// </summary>
	public RoomEvent onActivated = new RoomEvent();
	/// <summary>
	/// Raised after an object has left the room (removed, dead or pooled).
	/// </summary>
	public event Action<Room, GridObject> onRemoveGridObject;

	private bool _roomActive;

	/// <summary>
	/// The room the hero is in; turning it on raises onActivated.
	/// </summary>
	public bool roomActive
	{
		get { return _roomActive; }
		set
		{
			bool activated = value && !_roomActive;
			_roomActive = value;
			if (activated)
			{
				onActivated.Invoke(this);
			}
		}
	}

	/// <summary>
	/// Makes the container the room's grid objects and props are put in.
	/// </summary>
	public void SpawnContainers()
	{
		gridObjectsContainer = new GameObject("Grid Objects").transform;
		gridObjectsContainer.SetParent(transform, false);
	}

	/// <summary>
	/// Places the object in the room at the cell: it is kept in gridObjects, put in the container at
	/// the cell and initialized with the room and cell. additionalDirtyType is not read: nothing in
	/// the room is marked dirty.
	/// </summary>
	public void AddGridObject(GridObject gridObject, IntVector2 pos, bool additionalDirtyType)
	{
		gridObjects.Add(gridObject);
		gridObject.transform.SetParent(gridObjectsContainer, false);
		gridObject.transform.localPosition = pos.ToVector3X0Z();
		gridObject.Initialize(this, pos);
	}

	/// <summary>
	/// Takes the object out of gridObjects and tells the listeners; an object not in the room is
	/// left alone.
	/// </summary>
	public void RemoveGridObject(GridObject gridObject)
	{
		if (gridObjects.Remove(gridObject) && onRemoveGridObject != null)
		{
			onRemoveGridObject(this, gridObject);
		}
	}

	/// <summary>
	/// A decoration around the room, at a world point outside the grid: it goes in the container
	/// but not in gridObjects.
	/// </summary>
	public void AddProp(GridObject prop, Vector3 point)
	{
		prop.transform.SetParent(gridObjectsContainer, false);
		prop.transform.position = point;
	}

	/// <summary>
	/// The pickups in the room; with unclaimedOnly, those nobody has picked up yet.
	/// </summary>
	public List<Pickup> GetPickups(bool unclaimedOnly)
	{
		return gridObjects.SelectNotNull(x => x.GetComponent<Pickup>()).Where(x => !unclaimedOnly || !x.PickedUp).ToList();
	}
}
