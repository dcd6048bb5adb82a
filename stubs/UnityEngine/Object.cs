// Stand-in for the Unity engine: the base of every engine object, with the engine's null
// semantics (a destroyed object compares equal to null), Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2 }

	public class Object
	{
		static int nextInstanceId = 1;
		readonly int instanceId = nextInstanceId++;
		internal bool destroyed;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }

		public override int GetHashCode() { return instanceId; }

		/// <summary>Destroys at the end of the frame (or after t seconds of game time).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj)) return;
			if (t > 0f) EngineLoop.Delay(t, false, () => Destroy(obj));
			else EngineLoop.ScheduleDestroy(obj);
		}

		/// <summary>
		/// The allowDestroyingAssets flag is ignored here, while Unity refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		[Obsolete("use Destroy")]
		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

		/// <summary>
		/// This does nothing in this stub, while Unity keeps the object alive when another scene is
		/// loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		internal virtual void DestroyNow() { destroyed = true; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
		{
			return (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, null, false, Tuple.Create(position, rotation));
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineLoop.SceneObjects().SelectMany(g => g.GetComponents<Component>()).OfType<T>()
				.Concat(EngineLoop.SceneObjects().OfType<T>()).ToArray();
		}
	}
}
