using UnityEngine;

/// <summary>
/// Shows a 3D object (a hero, a monster, a coin) inside the interface: the object becomes the
/// container's child, scaled from world units to the interface's size, and can turn slowly on the
/// spot as on a display stand.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class TransformUIContainer : MonoBehaviour
{
	[Header("Interface size of one world unit, per TransformUIScale")]
	[SerializeField]
	private float tinyScale = 40f;
	[SerializeField]
	private float smallScale = 70f;
	[SerializeField]
	private float normalScale = 100f;
	[SerializeField]
	private float mediumScale = 130f;
	[SerializeField]
	private float largeScale = 160f;

	/// <summary>Degrees a second the stand turns while spinning.</summary>
	[SerializeField]
	private float spinSpeed = 45f;

	private Transform child;
	private bool spinning;
	private float angle;

	/// <summary>
	/// Makes child the object shown: placed at the container's centre, unrotated, at the interface
	/// size for scale (Fit: as large as the container's rect allows). With spin the container
	/// turns, starting at startAngle degrees about the vertical axis, so several stands side by side
	/// do not turn in step.
	/// </summary>
	public void AttachChild(Transform child, TransformUIScale scale, bool spin = false, float startAngle = 0f)
	{
		this.child = child;
		child.SetParent(transform, false);
		child.localPosition = Vector3.zero;
		child.localRotation = Quaternion.identity;
		child.localScale = Vector3.one * GetSize(scale);

		spinning = spin;
		angle = startAngle;
		transform.localRotation = Quaternion.Euler(0, angle, 0);
	}

	/// <summary>Removes the object shown: a pooled object goes back to its pool, anything else is destroyed.</summary>
	public void DestroyChild()
	{
		// Also true when the object was destroyed elsewhere.
		if (child == null)
		{
			return;
		}
		PoolableObject poolable = child.GetComponent<PoolableObject>();
		if (poolable != null)
		{
			poolable.BecomePoolableAndDisableComponents();
		}
		else
		{
			Destroy(child.gameObject);
		}
		child = null;
		spinning = false;
	}

	float GetSize(TransformUIScale scale)
	{
		switch (scale)
		{
			case TransformUIScale.Tiny: return tinyScale;
			case TransformUIScale.Small: return smallScale;
			case TransformUIScale.Normal: return normalScale;
			case TransformUIScale.Medium: return mediumScale;
			case TransformUIScale.Large: return largeScale;
			case TransformUIScale.Fit:
				Rect rect = GetComponent<RectTransform>().rect;
				return Mathf.Min(rect.width, rect.height);
			default:
				Debug.LogError("Unknown TransformUIScale " + scale + ", using Normal.");
				return normalScale;
		}
	}

	void Update()
	{
		if (!spinning)
		{
			return;
		}
		// Real time, so the stand also turns on menus shown while the game is paused.
		angle = (angle + spinSpeed * Time.unscaledDeltaTime) % 360f;
		transform.localRotation = Quaternion.Euler(0, angle, 0);
	}
}
