using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Moves a grid object from cell to cell of its room and turns it. A move claims the new cell at
/// once and, when shown, glides the object there over moveTime seconds; onMovementStart and
/// onMovementEnd give the mover, the cell it left and the cell it moved to.
/// </summary>
public class Movement : MonoBehaviour
{
	public float moveTime = 0.2f;

	public event Action<Movement, IntVector2, IntVector2> onMovementStart;
	public event Action<Movement, IntVector2, IntVector2> onMovementEnd;

	private GridObject _gridObject;

	private GridObject gridObject
	{
		get
		{
			if (_gridObject == null) _gridObject = GetComponent<GridObject>();
			return _gridObject;
		}
	}

	/// <summary>
	/// Moves to the cell, keeping the facing, unless the cell is outside the room or something with
	/// hearts (a hero, a monster, a blocker) or a blocking InteractableMovementBlocker stands there;
	/// forceMovement moves regardless. True when it moved.
	/// </summary>
	public bool TryMoveTo(IntVector2 cell, bool visual = true, bool forceMovement = false)
	{
		Room room = gridObject.room;
		bool inside = room != null && cell.x >= 0 && cell.y >= 0 && cell.x < room.dimensions.x && cell.y < room.dimensions.y;
		if (!forceMovement && (!inside || room.gridObjects.Any(x => x != null && x.gridPos == cell && (x.health != null || Blocks(x)))))
		{
			return false;
		}
		MoveTo(cell, visual, gridObject.facingDirection);
		return true;
	}

	private static bool Blocks(GridObject gridObject)
	{
		InteractableMovementBlocker blocker = gridObject.GetComponent<InteractableMovementBlocker>();
		return blocker != null && blocker.blockMovement;
	}

	/// <summary>
	/// Moves to the cell facing the direction, without asking the room. A visual move glides over
	/// moveTime; otherwise the object is there at once.
	/// </summary>
	public void MoveTo(IntVector2 cell, bool visual, IntVector2 direction)
	{
		IntVector2 from = gridObject.gridPos;
		gridObject.gridPos = cell;
		Face(direction);
		if (onMovementStart != null)
		{
			onMovementStart(this, from, cell);
		}
		StopAllCoroutines();
		StartCoroutine(Glide(from, cell, visual ? moveTime : 0f));
	}

	/// <summary>
	/// Turns to face the direction; false when it already faces that way.
	/// </summary>
	public bool TryRotateTo(IntVector2 direction)
	{
		if (gridObject.facingDirection == direction)
		{
			return false;
		}
		Face(direction);
		return true;
	}

	private void Face(IntVector2 direction)
	{
		gridObject.facingDirection = direction;
		transform.rotation = Quaternion.LookRotation(direction.ToVector3X0Z(), Vector3.up);
	}

	private IEnumerator Glide(IntVector2 from, IntVector2 to, float time)
	{
		Vector3 start = transform.localPosition;
		for (float t = 0f; t < time; t += Time.deltaTime)
		{
			transform.localPosition = Vector3.Lerp(start, to.ToVector3X0Z(), t / time);
			yield return null;
		}
		transform.localPosition = to.ToVector3X0Z();
		if (onMovementEnd != null)
		{
			onMovementEnd(this, from, to);
		}
	}
}
