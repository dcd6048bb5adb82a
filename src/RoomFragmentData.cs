using System;

/// <summary>
/// A saved room fragment, one JSON entry of the resource list: the piece of a room the level
/// builder puts together, with its kind, its environment and its length in rows.
/// </summary>
[Serializable]
public class RoomFragmentData
{
	public string id;
	public string name;
	public RoomFragmentType type;
	public string environmentId;
	public int length = 1;
	public bool isGeneric;
	public bool unfinished;
}
