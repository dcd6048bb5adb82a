using UnityEngine;

/// <summary>
/// The look of a part of the dungeon, an asset listed in the resource list and found by id.
/// </summary>
[CreateAssetMenu]
public class EnvironmentTheme : ScriptableObject
{
	public string id;
}
