using UnityEngine;

/// <summary>
/// The interface's touch-control hint: a hand that shows the player a gesture, played by its
/// animator's trigger named after the hint type (e.g. "TAP").
/// </summary>
public class TouchHinter : Singleton<TouchHinter>
{
	[SerializeField]
	private Animator animator;

	public void AnimateHint(TouchControlHintType type)
	{
		animator.SetTrigger(type.ToString());
	}
}
