using System;
using System.Linq;

/// <summary>
/// A spawner of a saved room fragment: the cell it stands on (position[0] across, position[1]
/// along) and what it spawns there, a grid object by id or one drawn from a list by name.
/// </summary>
[Serializable]
public class GridObjectSpawnerData
{
	public int[] position = new int[2];
	public string customSpawnableId;
	public string spawnableListName;

	public IntVector2 cell { get { return new IntVector2(position[0], position[1]); } }

	/// <summary>
	/// The list to draw from; null when the spawner names none.
	/// </summary>
	public GameObjectList GetSpawnableList()
	{
		return string.IsNullOrEmpty(spawnableListName) ? null : ResourcesManager.GetListWithName(spawnableListName);
	}

	/// <summary>
	/// The grid object the spawner always spawns; null when it names none.
	/// </summary>
	public GridObject GetCustomSpawnable()
	{
		return ResourcesManager.GetAllGridObjects().FirstOrDefault(x => !string.IsNullOrEmpty(customSpawnableId) && x.id == customSpawnableId);
	}
}
