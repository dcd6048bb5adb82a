using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shown at a locked door the hero walks into: it points out the monsters still keeping the door
/// shut (their "hint" animation) and hides itself again after showTime seconds.
/// </summary>
public class LockedDoorHinter : MonoBehaviour
{
	public float showTime = 1.5f;

	public void Show(List<GridObject> monsters)
	{
		gameObject.SetActive(true);
		foreach (GridObject monster in monsters)
		{
			DalritoHelper.SetTriggerIfExists(monster.GetComponent<Animator>(), "hint");
		}
		Debug.Log("The door is locked: " + monsters.Count + " monsters left");
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	public void Hide()
	{
		CancelInvoke("Hide");
		gameObject.SetActive(false);
	}
}
