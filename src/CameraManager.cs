using UnityEngine;

/// <summary>
/// The game camera, on this object. Character select takes it to the view of its preview room over
/// the screen's enter time; leaving the screen brings it back to where it stood.
/// </summary>
public class CameraManager : Singleton<CameraManager>
{
	/// <summary>Where the camera looks at the character select preview from.</summary>
	[SerializeField]
	private Transform characterSelectView;

	private Vector3 gameplayPosition;
	private Quaternion gameplayRotation;

	public void EnterCharacterSelectMode(CharacterSelectInterfaceScreen screen)
	{
		gameplayPosition = transform.position;
		gameplayRotation = transform.rotation;
		transform.LerpPositionTo(characterSelectView.position, screen.EnterDuration, 0f, Ease.EaseInOutCubic);
		transform.LerpRotationTo(characterSelectView.rotation, screen.EnterDuration, 0f, Ease.EaseInOutCubic);
	}

	public void ExitCharacterSelectMode()
	{
		transform.LerpPositionTo(gameplayPosition, 0.3f, 0f, Ease.EaseInOutCubic);
		transform.LerpRotationTo(gameplayRotation, 0.3f, 0f, Ease.EaseInOutCubic);
	}
}
