using UnityEngine;

/// <summary>
/// One room of the dungeon, the place a GridObject is initialized into (GridObject.room). The
/// files in the build only pass it around, so it carries no members yet.
/// </summary>
public class Room : MonoBehaviour
{
}
