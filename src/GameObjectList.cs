using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named list of grid objects, an asset listed in the resource list (ResourcesManager finds it
/// by name), to draw one of them from.
/// </summary>
[CreateAssetMenu]
public class GameObjectList : ScriptableObject
{
	public List<GridObject> gridObjects = new List<GridObject>();

	public int Count
	{
		get { return gridObjects.Count; }
	}

	/// <summary>
	/// Any one of the list, each as likely; null for an empty list.
	/// </summary>
	public GridObject RandomGridObject()
	{
		return gridObjects.Random();
	}
}
