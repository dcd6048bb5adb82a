using UnityEngine;

/// <summary>
/// Slides the element in from an offset to its laid-out position on Enter, and back out to the
/// offset on Exit. The laid-out position is the one it has when it wakes.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class AnimateInterfacePosition : AnimateInterfaceElement
{
	/// <summary>
	/// Where the element sits while hidden, relative to its laid-out position (e.g. 0,-300,0 comes
	/// up from below).
	/// </summary>
	[SerializeField]
	private Vector3 hiddenOffset = new Vector3(0, -300, 0);

	private RectTransform rect;
	private Vector3 shownPosition;

	/// <summary>Fetched on first use, which records the laid-out position before any animation moves it.</summary>
	private RectTransform Rect
	{
		get
		{
			if (rect == null)
			{
				rect = GetComponent<RectTransform>();
				shownPosition = rect.anchoredPosition3D;
			}
			return rect;
		}
	}

	void Awake()
	{
		rect = GetComponent<RectTransform>();
		shownPosition = rect.anchoredPosition3D;
	}

	protected override void PrepareEnter()
	{
		Rect.anchoredPosition3D = shownPosition + hiddenOffset;
	}

	protected override string AnimateIn(float duration, float delay, Ease ease)
	{
		return CoAnimatorHelper.LerpAnchoredPositionTo(Rect, shownPosition, duration, delay, ease);
	}

	protected override string AnimateOut(float duration, float delay, Ease ease)
	{
		return CoAnimatorHelper.LerpAnchoredPositionTo(Rect, shownPosition + hiddenOffset, duration, delay, ease);
	}
}
