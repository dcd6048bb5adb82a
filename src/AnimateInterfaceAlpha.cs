using UnityEngine;

/// <summary>
/// Fades the element's canvas group in from transparent on Enter and out to transparent on Exit.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class AnimateInterfaceAlpha : AnimateInterfaceElement
{
	/// <summary>The alpha the element shows at once entered.</summary>
	[SerializeField]
	private float shownAlpha = 1f;

	private CanvasGroup group;

	private CanvasGroup Group
	{
		get
		{
			if (group == null)
			{
				group = GetComponent<CanvasGroup>();
			}
			return group;
		}
	}

	protected override void PrepareEnter()
	{
		Group.alpha = 0f;
	}

	protected override string AnimateIn(float duration, float delay, Ease ease)
	{
		return CoAnimatorHelper.LerpAlphaTo(Group, shownAlpha, duration, delay, ease);
	}

	protected override string AnimateOut(float duration, float delay, Ease ease)
	{
		return CoAnimatorHelper.LerpAlphaTo(Group, 0f, duration, delay, ease);
	}
}
