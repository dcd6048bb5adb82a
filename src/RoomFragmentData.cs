using System;
using System.Collections.Generic;

/// <summary>
/// A saved room fragment, one JSON entry of the resource list: the piece of a room the level
/// builder puts together, with its kind, its environment, its length in rows and the spawners of
/// its grid objects.
/// </summary>
[Serializable]
public class RoomFragmentData
{
	public string name;
	public RoomFragmentType type;
	public string environmentId;
	public int length = 1;
	public List<GridObjectSpawnerData> spawners = new List<GridObjectSpawnerData>();
}
