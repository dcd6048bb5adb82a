using UnityEngine;

/// <summary>
/// A piece of the interface that animates in when its screen, dialog or popup enters and out when
/// it exits. The owner calls Enter/Exit with the screen the animation belongs to (null when it
/// belongs to none); a screen whose transition lasts no time gets no tween, the element jumps to
/// its end state. Subclasses say what is animated (position, alpha).
/// </summary>
public abstract class AnimateInterfaceElement : MonoBehaviour
{
	[Header("Enter")]
	[SerializeField]
	protected float enterDuration = 0.3f;
	[SerializeField]
	protected float enterDelay = 0f;
	[SerializeField]
	protected Ease enterEase = Ease.EaseOutCubic;

	[Header("Exit")]
	[SerializeField]
	protected float exitDuration = 0.3f;
	[SerializeField]
	protected float exitDelay = 0f;
	[SerializeField]
	protected Ease exitEase = Ease.EaseInCubic;

	/// <summary>
	/// A set override wins over the serialized duration until ResetOverrides (the screen clears
	/// them when its exit completes), so it lasts for one enter/exit cycle.
	/// </summary>
	public float? overrideEnterDuration;
	public float? overrideExitDuration;

	public float EnterDuration { get { return overrideEnterDuration.HasValue ? overrideEnterDuration.Value : enterDuration; } }
	public float ExitDuration { get { return overrideExitDuration.HasValue ? overrideExitDuration.Value : exitDuration; } }

	/// <summary>The tween running now; a new Enter or Exit replaces it.</summary>
	private string runningAnimation;

	public void ResetOverrides()
	{
		overrideEnterDuration = null;
		overrideExitDuration = null;
	}

	public void Enter(InterfaceScreen screen)
	{
		bool instant = screen != null && screen.EnterDuration <= 0;
		CoAnimator.CancelAnimation(runningAnimation);
		PrepareEnter();
		runningAnimation = AnimateIn(instant ? 0 : EnterDuration, instant ? 0 : enterDelay, enterEase);
	}

	public void Exit(InterfaceScreen screen)
	{
		bool instant = screen != null && screen.ExitDuration <= 0;
		CoAnimator.CancelAnimation(runningAnimation);
		runningAnimation = AnimateOut(instant ? 0 : ExitDuration, instant ? 0 : exitDelay, exitEase);
	}

	/// <summary>Puts the element where its enter animation starts.</summary>
	protected abstract void PrepareEnter();

	/// <summary>Starts the tween to the shown state and returns its CoAnimator id.</summary>
	protected abstract string AnimateIn(float duration, float delay, Ease ease);

	/// <summary>Starts the tween to the hidden state and returns its CoAnimator id.</summary>
	protected abstract string AnimateOut(float duration, float delay, Ease ease);
}
