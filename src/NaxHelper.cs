using UnityEngine;

/// <summary>
/// Helpers for the effects objects (VFX).
/// </summary>
public static class NaxHelper
{
	/// <summary>Puts the component's object and every object under it, active or not, on the layer.</summary>
	public static void SetLayerRecursively(Component component, int layer)
	{
		SetLayerRecursively(component.transform, layer);
	}

	static void SetLayerRecursively(Transform transform, int layer)
	{
		transform.gameObject.layer = layer;
		foreach (Transform child in transform)
		{
			SetLayerRecursively(child, layer);
		}
	}
}
