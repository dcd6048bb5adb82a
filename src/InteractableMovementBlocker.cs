using System;
using UnityEngine;

/// <summary>
/// Keeps the hero and the monsters out of its cell while blockMovement is set; a hero stepping
/// into it instead interacts with it (OnInteracted), as the daily chest and the mailbox are opened.
/// </summary>
[RequireComponent(typeof(GridObject))]
public class InteractableMovementBlocker : MonoBehaviour
{
	public bool blockMovement = true;

	public event Action OnInteracted;

	public GridObject gridObject { get { return GetComponent<GridObject>(); } }

	/// <summary>
	/// The hero stepped into the blocker.
	/// </summary>
	public void Interact()
	{
		if (OnInteracted != null)
		{
			OnInteracted();
		}
	}
}
