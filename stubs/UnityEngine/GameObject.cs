// Stand-in for the Unity engine: GameObject, its components and its active state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		/// <summary>A prefab template loaded from Resources: never wakes and is not part of the scene.</summary>
		internal bool isAsset;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			EngineLoop.Register(this);
			AddComponentInternal(typeof(Transform), false);
			foreach (var t in components) AddComponent(t);
		}

		/// <summary>A GameObject whose transform is a RectTransform, as a UI object has.</summary>
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			EngineLoop.Register(this);
			AddComponentInternal(rect ? typeof(RectTransform) : typeof(Transform), false);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
		/// in the project is assigned.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return activeSelfFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || isAsset) return false;
				for (var t = transform; t != null; t = t.parentInternal)
					if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value || destroyed) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			bool now = activeInHierarchy;
			if (was != now) EngineLoop.HierarchyActiveChanged(this, now);
		}

		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) { return AddComponentInternal(type, true); }

		internal Component AddComponentInternal(Type type, bool wake)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (r != null && GetComponent(r) == null) AddComponentInternal(r, wake);
			if (typeof(Transform).IsAssignableFrom(type) && components.Count > 0)
			{
				// A RectTransform asked of a plain object replaces its Transform.
				if (type == typeof(RectTransform) && !(components[0] is RectTransform))
					((Transform)components[0]).ReplaceWith(new RectTransform());
				return components[0];
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = this;
			Serialized.InitDefaults(c);
			components.Add(c);
			if (wake && activeInHierarchy) EngineLoop.Wake(c);
			return c;
		}

		public override string name { get { return base.name; } set { base.name = value; } }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			list.AddRange(go.GetComponents<T>());
			foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>().FirstOrDefault(); }

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (var t = transform; t != null; t = t.parentInternal)
				if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			// Only an object whose whole name equals the argument matches here, while Unity's
			// GameObject.Find also accepts a hierarchy path such as "Parent/Child".
			return EngineLoop.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		internal override void DestroyNow() { DestroyTree(true); }

		void DestroyTree(bool notify)
		{
			if (destroyed) return;
			if (notify && activeInHierarchy) EngineLoop.HierarchyActiveChanged(this, false);
			foreach (var child in transform.children.ToArray()) child.gameObject.DestroyTree(false);
			foreach (var c in components.ToArray()) c.DestroyComponent(false);
			transform.SetParentInternal(null);
			destroyed = true;
			EngineLoop.Unregister(this);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
		public RequireComponent(Type t, Type t2, Type t3) { m_Type0 = t; m_Type1 = t2; m_Type2 = t3; }
	}
}
