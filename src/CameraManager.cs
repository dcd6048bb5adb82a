using UnityEngine;

/// <summary>
/// The game camera. It follows the hero from room to room: each time a room of the dungeon becomes
/// active it glides over transitionTime seconds to its place at offset from the room, and
/// IsTransitioningToRoom tells while it does.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
	public float transitionTime = 0.5f;
	public Vector3 offset = new Vector3(2f, 9f, -4f);

	public bool IsTransitioningToRoom { get; private set; }

	void Start()
	{
		Singleton<LevelDirector>.Instance.OnCreateRoom += room => room.onActivated.AddListener(MoveToRoom);
	}

	void MoveToRoom(Room room)
	{
		IsTransitioningToRoom = true;
		transform.LerpPositionTo(room.transform.position + offset, transitionTime, 0f, Ease.EaseInOutCubic);
		CancelInvoke("EndTransition");
		Invoke("EndTransition", transitionTime);
	}

	void EndTransition()
	{
		IsTransitioningToRoom = false;
	}
}
