// Stand-in for the Unity engine: Instantiate. Copies a hierarchy with each component's serialized
// fields; references that point inside the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Serialized
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Type[] infrastructure = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>The fields the engine would serialize, from the most basic type up; the engine's own
		/// stand-in types keep all their state.</summary>
		internal static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out var cached)) return cached;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				if (infrastructure.Contains(t)) continue;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false) || IsEngineType(t);
					if (serialized && IsSerializableType(f.FieldType)) list.Insert(0, f);
				}
			}
			return fieldCache[type] = list.ToArray();
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsGenericType) return false;
			return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && IsEngineType(t));
		}

		internal static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			var t = v.GetType();
			if (v is Object o) return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (depth > 10) return null;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var e in list) copy.Add(Copy(e, map, depth + 1));
				return copy;
			}
			if (!IsSerializableType(t)) return t.IsValueType ? v : null;
			var clone = t.IsValueType ? v : Create(t);
			CopyFields(v, clone, map, depth + 1);
			return clone;
		}

		internal static object Create(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		/// <summary>As the engine's serializer does for a new object: a serialized string, list, array
		/// or serializable class is never null.</summary>
		internal static void InitDefaults(object target, int depth = 0)
		{
			if (depth > 7) return;
			foreach (var f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				var t = f.FieldType;
				if (t == typeof(string)) f.SetValue(target, "");
				else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
				else if (typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
				else
				{
					var v = Create(t);
					if (!(v is IList)) InitDefaults(v, depth + 1);
					f.SetValue(target, v);
				}
			}
		}

		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, depth));
		}
	}

	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> at)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceRoot == null)
			{
				var copy = (Object)Serialized.Create(original.GetType());
				Serialized.CopyFields(original, copy, null, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>();
			var root = CopyHierarchy(sourceRoot.transform, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform))
					Serialized.CopyFields(c, pair.Value, map, 0);

			root.name = sourceRoot.name + "(Clone)";
			var rt = root.transform;
			var world = sourceRoot.transform;
			if (parent != null) rt.SetParentInternal(parent);
			if (at != null) { rt.position = at.Item1; rt.rotation = at.Item2; }
			else if (parent != null && worldSpace) { rt.position = world.position; rt.rotation = world.rotation; }
			root.activeSelfFlag = sourceRoot.activeSelfFlag;
			if (root.activeInHierarchy) EngineLoop.HierarchyActiveChanged(root, true);
			return map[original];
		}

		static GameObject CopyHierarchy(Transform source, Dictionary<Object, Object> map)
		{
			var src = source.gameObject;
			var go = new GameObject(src.name, source is RectTransform) { layer = src.layer, tag = src.tag };
			go.activeSelfFlag = false;
			map[src] = go;
			var t = go.transform;
			t.localPosition = source.localPosition;
			t.localRotation = source.localRotation;
			t.localScale = source.localScale;
			if (source is RectTransform rs)
				foreach (var p in typeof(RectTransform).GetProperties().Where(p => p.DeclaringType == typeof(RectTransform) && p.CanWrite))
					p.SetValue(t, p.GetValue(rs));
			map[source] = t;
			foreach (var c in src.components.Skip(1))
			{
				if (c.destroyed) continue;
				var copy = (Component)Serialized.Create(c.GetType());
				copy.gameObjectRef = go;
				go.components.Add(copy);
				map[c] = copy;
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabled;
			}
			foreach (var child in source.children)
			{
				var cgo = CopyHierarchy(child, map);
				cgo.transform.SetParentInternal(t);
				cgo.activeSelfFlag = child.gameObject.activeSelfFlag;
			}
			return go;
		}
	}
}
