using UnityEngine;

/// <summary>
/// The game camera, on this object. It follows the hero from room to room: each time a room of the
/// dungeon becomes active it glides over transitionTime seconds to its place at offset from the
/// room, and IsTransitioningToRoom tells while it does. Character select takes it to the view of
/// its preview room over the screen's enter time; leaving the screen brings it back to where it
/// stood.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
	public float transitionTime = 0.5f;
	public Vector3 offset = new Vector3(2f, 9f, -4f);

	/// <summary>Where the camera looks at the character select preview from.</summary>
	[SerializeField]
	private Transform characterSelectView;

	private Vector3 gameplayPosition;
	private Quaternion gameplayRotation;
	private bool inCharacterSelect;

	public bool IsTransitioningToRoom { get; private set; }

	void Start()
	{
		Singleton<LevelDirector>.Instance.OnCreateRoom += room => room.onActivated.AddListener(MoveToRoom);
	}

	/// <summary>Not while character select shows its preview: the dungeon it resets waits behind.</summary>
	void MoveToRoom(Room room)
	{
		if (inCharacterSelect)
		{
			return;
		}
		IsTransitioningToRoom = true;
		transform.LerpPositionTo(room.transform.position + offset, transitionTime, 0f, Ease.EaseInOutCubic);
		CancelInvoke("EndTransition");
		Invoke("EndTransition", transitionTime);
	}

	void EndTransition()
	{
		IsTransitioningToRoom = false;
	}

	public void EnterCharacterSelectMode(CharacterSelectInterfaceScreen screen)
	{
		inCharacterSelect = true;
		gameplayPosition = transform.position;
		gameplayRotation = transform.rotation;
		transform.LerpPositionTo(characterSelectView.position, screen.EnterDuration, 0f, Ease.EaseInOutCubic);
		transform.LerpRotationTo(characterSelectView.rotation, screen.EnterDuration, 0f, Ease.EaseInOutCubic);
	}

	public void ExitCharacterSelectMode()
	{
		inCharacterSelect = false;
		transform.LerpPositionTo(gameplayPosition, 0.3f, 0f, Ease.EaseInOutCubic);
		transform.LerpRotationTo(gameplayRotation, 0.3f, 0f, Ease.EaseInOutCubic);
	}
}
