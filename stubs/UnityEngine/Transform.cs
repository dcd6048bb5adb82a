// Stand-in for the Unity engine: the transform hierarchy (world values follow the parents) and
// RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentInternal;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 lossyScale
		{
			get { return parentInternal == null ? _localScale : Vector3.Scale(parentInternal.lossyScale, _localScale); }
		}

		public Vector3 position
		{
			get { return parentInternal == null ? _localPosition : parentInternal.TransformPoint(_localPosition); }
			set { _localPosition = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentInternal == null ? _localRotation : parentInternal.rotation * _localRotation; }
			set { _localRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
		}


		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }

		public Transform root { get { var t = this; while (t.parentInternal != null) t = t.parentInternal; return t; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentInternal)) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			SetParentInternal(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				var ps = parentInternal == null ? Vector3.one : parentInternal.lossyScale;
				_localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			bool now = gameObject.activeInHierarchy;
			if (was != now) EngineLoop.HierarchyActiveChanged(gameObject, now);
		}

		internal void SetParentInternal(Transform p)
		{
			if (!ReferenceEquals(parentInternal, null)) parentInternal.children.Remove(this);
			parentInternal = p;
			if (!ReferenceEquals(p, null)) p.children.Add(this);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) _localRotation = _localRotation * q;
			else rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d);
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal void ReplaceWith(Transform t)
		{
			t.gameObjectRef = gameObjectRef;
			t._localPosition = _localPosition; t._localRotation = _localRotation; t._localScale = _localScale;
			t.parentInternal = parentInternal;
			if (!ReferenceEquals(parentInternal, null)) parentInternal.children[parentInternal.children.IndexOf(this)] = t;
			t.children.AddRange(children);
			foreach (var c in children) c.parentInternal = t;
			gameObjectRef.components[0] = t;
			destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public enum Edge { Left, Right, Top, Bottom }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		/// <summary>
		/// These are plain stored values, tied to nothing else. In Unity, offsetMin and offsetMax
		/// are worked out from the anchors, pivot, sizeDelta and anchoredPosition, and setting them
		/// changes those values.
		/// </summary>
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }

		public Vector2 anchoredPosition
		{
			// This reads straight from localPosition. Unity measures anchoredPosition from the
			// anchors, so the two differ unless the anchor reference point falls on the parent's
			// pivot.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

		/// <summary>
		/// The rect here comes from sizeDelta alone, while Unity also adds the span of the parent's
		/// size between the anchors. With anchors (0,0) to (1,1) and a zero sizeDelta, Unity's rect
		/// has the parent's size, but this one is empty.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
		}
	}
}
