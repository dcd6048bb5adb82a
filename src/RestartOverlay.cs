using System;
using UnityEngine;

/// <summary>
/// The curtain with the game's logo that covers the interface while the game starts and between
/// runs. It starts covering everything (Start); Intro covers the screen again, WaitAtTop uncovers
/// it and parks the logo at the top as the title of the screen below, Outro takes curtain and logo
/// away. The interface manager drives it from each screen's settings (requiresLogoTransition,
/// displayLogo); a screen can also send it out (e.g. to show a popup where the logo sits).
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class RestartOverlay : MonoBehaviour
{
	/// <summary>The full-screen backdrop behind the logo.</summary>
	[SerializeField]
	private CanvasGroup curtain;
	[SerializeField]
	private RectTransform logo;
	[SerializeField]
	private Vector3 logoCenterPosition = Vector3.zero;
	[SerializeField]
	private Vector3 logoTopPosition = new Vector3(0, 700, 0);
	[SerializeField]
	private float introDuration = 0.4f;
	[SerializeField]
	private float toTopDuration = 0.5f;
	[SerializeField]
	private float outroDuration = 0.4f;

	private CanvasGroup group;
	private string curtainTween;
	private string logoTween;
	private string groupTween;
	/// <summary>What to do once the Intro has covered the screen; still done if another transition cuts the Intro short.</summary>
	private Action onCovered;

	public RestartOverlayState State { get; private set; }

	/// <summary>True while the curtain hides the interface (from the start until it leaves, and after an Intro).</summary>
	public bool IsCovering
	{
		get { return State == RestartOverlayState.Start || (State == RestartOverlayState.Intro && onCovered == null); }
	}

	void Awake()
	{
		group = GetComponent<CanvasGroup>();
		State = RestartOverlayState.Start;
		group.SetVisibleAndInteractable(true);
		curtain.alpha = 1f;
		logo.anchoredPosition3D = logoCenterPosition;
	}

	/// <summary>Covers the interface with the curtain and the centred logo, then calls covered.</summary>
	public void TransitionIn(Action covered)
	{
		StopTweens();
		State = RestartOverlayState.Intro;
		onCovered = covered;
		group.SetVisibleAndInteractable(true);
		groupTween = CoAnimatorHelper.LerpAlphaTo(group, 1f, introDuration, 0f, Ease.EaseOutCubic);
		curtainTween = CoAnimatorHelper.LerpAlphaTo(curtain, 1f, introDuration, 0f, Ease.EaseOutCubic);
		logoTween = CoAnimatorHelper.LerpAnchoredPositionTo(logo, logoCenterPosition, introDuration, 0f, Ease.EaseInOutCubic);
		CoAnimator.SetCallbackAfter(curtainTween, FlushCovered, this);
	}

	/// <summary>Uncovers the interface and moves the logo to the top, where it stays as the screen's title.</summary>
	public void TransitionToTop()
	{
		StopTweens();
		State = RestartOverlayState.WaitAtTop;
		// The logo stays visible but lets touches through to the screen below.
		group.interactable = false;
		group.blocksRaycasts = false;
		groupTween = CoAnimatorHelper.LerpAlphaTo(group, 1f, toTopDuration);
		curtainTween = CoAnimatorHelper.LerpAlphaTo(curtain, 0f, toTopDuration, 0f, Ease.EaseInOutCubic);
		logoTween = CoAnimatorHelper.LerpAnchoredPositionTo(logo, logoTopPosition, toTopDuration, 0f, Ease.EaseInOutBack);
	}

	/// <summary>Fades curtain and logo away; the overlay then lets everything through.</summary>
	public void TransitionOut()
	{
		StopTweens();
		State = RestartOverlayState.Outro;
		group.interactable = false;
		group.blocksRaycasts = false;
		curtainTween = CoAnimatorHelper.LerpAlphaTo(curtain, 0f, outroDuration, 0f, Ease.EaseInCubic);
		groupTween = CoAnimatorHelper.LerpAlphaTo(group, 0f, outroDuration, 0f, Ease.EaseInCubic);
		CoAnimator.SetCallbackAfter(groupTween, () =>
		{
			if (State == RestartOverlayState.Outro)
			{
				group.SetVisibleAndInteractable(false);
			}
		}, this);
	}

	void StopTweens()
	{
		CoAnimator.CancelAnimation(curtainTween);
		CoAnimator.CancelAnimation(logoTween);
		CoAnimator.CancelAnimation(groupTween);
		// An Intro cut short still hands over, so the screen change waiting for it happens.
		FlushCovered();
	}

	void FlushCovered()
	{
		Action covered = onCovered;
		onCovered = null;
		if (covered != null)
		{
			covered();
		}
	}
}
