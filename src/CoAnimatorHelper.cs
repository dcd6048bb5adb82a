using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ready-made CoAnimator tweens (extension methods) of one property of one target, from its value
/// when the tween starts (after delay) to the value given. Each returns the animation id (see
/// CoAnimator).
/// The tween ends quietly when its target is destroyed; with selfDestruct it also ends itself as
/// soon as the target's object is no longer active in the scene.
/// </summary>
public static class CoAnimatorHelper
{
	/// <summary>Seconds a tween lasts when the caller gives no duration: the interface's usual fade.</summary>
	const float DefaultDuration = 0.3f;

	public static string LerpAlphaTo(this CanvasGroup group, float alpha, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => group.alpha, value => group.alpha = value, alpha, duration, delay, easeType, selfDestruct, group);
	}

	/// <summary>The colour of an image or a text.</summary>
	public static string LerpColorTo(this Graphic graphic, Color color, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => graphic.color, value => graphic.color = value, color, duration, delay, easeType, selfDestruct, graphic);
	}

	public static string LerpColorTo(this Material material, Color color, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => material.color, value => material.color = value, color, duration, delay, easeType, selfDestruct, material);
	}

	public static string LerpColorTo(this Light light, Color color, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => light.color, value => light.color = value, color, duration, delay, easeType, selfDestruct, light);
	}

	/// <summary>The colour the camera clears its background to.</summary>
	public static string LerpBackgroundColorTo(this Camera camera, Color color, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => camera.backgroundColor, value => camera.backgroundColor = value, color, duration, delay, easeType, selfDestruct, camera);
	}

	public static string LerpIntensityTo(this Light light, float intensity, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => light.intensity, value => light.intensity = value, intensity, duration, delay, easeType, selfDestruct, light);
	}

	/// <summary>The position of a UI element relative to its anchors, depth included (anchoredPosition3D).</summary>
	public static string LerpAnchoredPositionTo(this RectTransform rect, Vector3 position, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear)
	{
		return CoAnimator.Lerp(() => rect.anchoredPosition3D, value => rect.anchoredPosition3D = value, position, duration, delay, easeType, false, rect);
	}

	/// <summary>The position in the world.</summary>
	public static string LerpPositionTo(this Transform transform, Vector3 position, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear)
	{
		return CoAnimator.Lerp(() => transform.position, value => transform.position = value, position, duration, delay, easeType, false, transform);
	}

	/// <summary>The position relative to the parent.</summary>
	public static string LerpLocalPositionTo(this Transform transform, Vector3 position, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => transform.localPosition, value => transform.localPosition = value, position, duration, delay, easeType, selfDestruct, transform);
	}

	public static string LerpLocalScaleTo(this Transform transform, Vector3 scale, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear, bool selfDestruct = false)
	{
		return CoAnimator.Lerp(() => transform.localScale, value => transform.localScale = value, scale, duration, delay, easeType, selfDestruct, transform);
	}

	/// <summary>The height the layout gives the element.</summary>
	public static string LerpPreferredHeightTo(this LayoutElement element, float height, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear)
	{
		return CoAnimator.Lerp(() => element.preferredHeight, value => element.preferredHeight = value, height, duration, delay, easeType, false, element);
	}

	/// <summary>The rotation in the world.</summary>
	public static string LerpRotationTo(this Transform transform, Quaternion rotation, float duration = DefaultDuration, float delay = 0f, Ease easeType = Ease.Linear)
	{
		return CoAnimator.Lerp(() => transform.rotation, value => transform.rotation = value, rotation, duration, delay, easeType, false, transform);
	}
}
