using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers and extension methods used across the game: sequences, canvas groups,
/// transforms and their children, layers, animators and rects.
/// </summary>
public static class DalritoHelper
{
	/// <summary>What SetVisibleAndInteractable does to the group's place in its layout.</summary>
	public enum LayoutElementAction
	{
		/// <summary>The group keeps its place in the layout, even while invisible.</summary>
		NoAction,
		/// <summary>While invisible the group takes no room in the layout (LayoutElement.ignoreLayout).</summary>
		IgnoreLayoutOnInvisible,
	}

	/// <summary>
	/// Calls the action on each item, in order; dictionaries give their key-value pairs. The items are
	/// taken first, so the action may change the source (a room's objects leave it as they are pooled).
	/// </summary>
	public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
	{
		if (source == null)
		{
			return;
		}
		foreach (var item in source.ToList())
		{
			action(item);
		}
	}

	/// <summary>
	/// Shows the group fully (alpha 1, interactable, blocking raycasts) or hides it (alpha 0, not
	/// interactable, letting raycasts through).
	/// </summary>
	public static void SetVisibleAndInteractable(this CanvasGroup group, bool visible, LayoutElementAction layoutAction = LayoutElementAction.NoAction)
	{
		group.alpha = visible ? 1f : 0f;
		group.interactable = visible;
		group.blocksRaycasts = visible;
		if (layoutAction == LayoutElementAction.IgnoreLayoutOnInvisible)
		{
			var layoutElement = group.GetComponent<LayoutElement>();
			if (layoutElement == null && !visible)
			{
				layoutElement = group.gameObject.AddComponent<LayoutElement>();
			}
			if (layoutElement != null)
			{
				layoutElement.ignoreLayout = !visible;
			}
		}
	}

	/// <summary>Destroys every child object of the component's transform (at the end of the frame, as Destroy does).</summary>
	public static void DestroyChildren(this Component parent)
	{
		foreach (Transform child in parent.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
	}

	/// <summary>The transform's direct children, in order.</summary>
	public static IEnumerable<Transform> GetChildren(this Transform parent)
	{
		return parent.Cast<Transform>();
	}

	/// <summary>Puts the component's object and every object under it, active or not, on the layer.</summary>
	public static void SetLayerRecursively(this Component component, int layer)
	{
		component.gameObject.layer = layer;
		foreach (Transform child in component.transform)
		{
			SetLayerRecursively(child, layer);
		}
	}

	/// <summary>
	/// A copy of the prefab under the parent (keeping the prefab's local placement), with the chosen
	/// parts of its local placement then reset (see ResetLocal).
	/// </summary>
	public static T Instantiate<T>(this T prefab, Transform parent = null, bool resetPosition = false, bool resetRotation = false, bool resetScale = false) where T : Component
	{
		T copy = parent == null ? UnityEngine.Object.Instantiate(prefab) : UnityEngine.Object.Instantiate(prefab, parent);
		copy.ResetLocal(resetPosition, resetRotation, resetScale);
		return copy;
	}

	/// <summary>Resets the chosen parts of the local placement: position to zero, rotation to none, scale to one.</summary>
	public static void ResetLocal<T>(this T component, bool position = true, bool rotation = true, bool scale = true) where T : Component
	{
		var t = component.transform;
		if (position)
		{
			t.localPosition = Vector3.zero;
		}
		if (rotation)
		{
			t.localRotation = Quaternion.identity;
		}
		if (scale)
		{
			t.localScale = Vector3.one;
		}
	}

	/// <summary>Makes the component's transform a child of the parent's, resetting the chosen parts of its local placement.</summary>
	public static T AttachTo<T>(this T component, Component parent, bool setPosition = false, bool setRotation = false, bool setScale = false) where T : Component
	{
		component.transform.SetParent(parent.transform, false);
		component.ResetLocal(setPosition, setRotation, setScale);
		return component;
	}

	/// <summary>One item of the sequence, each as likely as the others; default(T) for a null or empty sequence.</summary>
	public static T Random<T>(this IEnumerable<T> source)
	{
		if (source == null)
		{
			return default(T);
		}
		var items = source as IList<T> ?? source.ToList();
		if (items.Count == 0)
		{
			return default(T);
		}
		return items[UnityEngine.Random.Range(0, items.Count)];
	}

	/// <summary>The selector's result for each item, leaving out null items and null (or destroyed) results.</summary>
	public static IEnumerable<TResult> SelectNotNull<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
	{
		foreach (var item in source)
		{
			if (IsNull(item))
			{
				continue;
			}
			var result = selector(item);
			if (!IsNull(result))
			{
				yield return result;
			}
		}
	}

	static bool IsNull(object value)
	{
		var engineObject = value as UnityEngine.Object;
		return value == null || (!ReferenceEquals(engineObject, null) && engineObject == null);
	}

	/// <summary>The colour with its alpha replaced.</summary>
	public static Color WithAlpha(this Color color, float alpha)
	{
		return new Color(color.r, color.g, color.b, alpha);
	}

	public static float Area(this Rect rect)
	{
		return rect.width * rect.height;
	}

	/// <summary>A whole-numbered point of the rect, each as likely: x from xMin up to xMax, y from yMin up to yMax (not included).</summary>
	public static IntVector2 RandomIntPointXY(this Rect rect)
	{
		return new IntVector2(UnityEngine.Random.Range(Mathf.FloorToInt(rect.xMin), Mathf.FloorToInt(rect.xMax)), UnityEngine.Random.Range(Mathf.FloorToInt(rect.yMin), Mathf.FloorToInt(rect.yMax)));
	}

	/// <summary>
	/// Sets the trigger when the animator can take it (it exists and has a controller); true when
	/// it was set.
	/// </summary>
	public static bool SetTriggerIfExists(this Animator animator, string trigger)
	{
		if (animator == null || animator.runtimeAnimatorController == null)
		{
			return false;
		}
		animator.SetTrigger(trigger);
		return true;
	}
}
