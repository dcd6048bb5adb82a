// Stand-in for the Unity engine: odds and ends outside the core (scenes, gizmos, JsonUtility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;
		internal int index;
		public string name { get { return sceneName; } }
		public int buildIndex { get { return index; } }
		public string path { get { return "Assets/Scenes/" + sceneName + ".unity"; } }
		public bool isLoaded { get { return sceneName != null; } }
		public bool IsValid() { return sceneName != null; }
		public int rootCount { get { return GetRootGameObjects().Length; } }

		/// <summary>Every scene object without a parent: there is one scene, holding the whole world.</summary>
		public GameObject[] GetRootGameObjects()
		{
			return EngineLoop.SceneObjects().Where(g => g.transform.parent == null).ToArray();
		}
	}

	/// <summary>One scene, always loaded, holding every object; loading another only logs, as the stand-in
	/// has no scene files.</summary>
	public static class SceneManager
	{
		static Scene active = new Scene { sceneName = "Main", index = 0 };

		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return 1; } }
		public static Scene GetActiveScene() { return active; }
		public static Scene GetSceneAt(int index) { return active; }
		public static bool SetActiveScene(Scene scene) { return scene.IsValid(); }

		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Debug.Log("SceneManager.LoadScene(\"" + sceneName + "\", " + mode + "): there are no scene files; nothing is loaded"); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { Debug.Log("SceneManager.LoadScene(" + sceneBuildIndex + ", " + mode + "): there are no scene files; nothing is loaded"); }
	}
}

namespace UnityEngine
{
	/// <summary>Editor drawing aids: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling = true) { }
	}
}

namespace UnityEngine
{
	/// <summary>JSON of the fields the engine would serialize (public or [SerializeField], of serializable types), as the
	/// engine writes it: enums as numbers, a null string as "", a null serializable class as its defaults, an engine
	/// object as {"instanceID": id} (read back as null: there is no lookup by id).</summary>
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var t = obj.GetType();
			if (t.IsPrimitive || obj is string || t.IsArray || obj is IList) throw new ArgumentException("JsonUtility.ToJson does not support engine types, primitives, arrays or lists at the top level.");
			using (var ms = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint }))
					WriteFields(w, obj, t, 0);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void WriteFields(Utf8JsonWriter w, object obj, Type t, int depth)
		{
			w.WriteStartObject();
			foreach (var f in Ordered(t))
			{
				w.WritePropertyName(f.Name);
				WriteValue(w, obj == null ? null : f.GetValue(obj), f.FieldType, depth + 1);
			}
			w.WriteEndObject();
		}

		/// <summary>Base class fields first, each class's in declaration order, as the engine writes them.</summary>
		static IEnumerable<System.Reflection.FieldInfo> Ordered(Type t)
		{
			return Serialized.Fields(t).OrderBy(f => Depth(f.DeclaringType)).ThenBy(f => f.MetadataToken);
		}

		static int Depth(Type t) { int d = 0; for (; t != null; t = t.BaseType) d++; return d; }

		static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0); w.WriteEndObject(); }
			else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float)) w.WriteNumberValue((float)v);
			else if (t == typeof(double)) w.WriteNumberValue((double)v);
			else if (t == typeof(char)) w.WriteNumberValue((char)v);
			else if (t.IsPrimitive) w.WriteRawValue(Convert.ToString(v, CultureInfo.InvariantCulture));
			else if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				w.WriteStartArray();
				if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, et, depth + 1);
				w.WriteEndArray();
			}
			else if (depth > 10) w.WriteNullValue();
			else WriteFields(w, v, t, depth);
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (typeof(Object).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			var obj = Serialized.Create(type);
			using (var doc = JsonDocument.Parse(json)) ReadFields(doc.RootElement, ref obj, type);
			return obj;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
			var obj = objectToOverwrite;
			using (var doc = JsonDocument.Parse(json)) ReadFields(doc.RootElement, ref obj, obj.GetType());
		}

		static void ReadFields(JsonElement e, ref object obj, Type t)
		{
			if (e.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must be an object.");
			foreach (var f in Serialized.Fields(t))
				if (e.TryGetProperty(f.Name, out var v)) f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj)));
		}

		static object ReadValue(JsonElement e, Type t, object current)
		{
			if (typeof(Object).IsAssignableFrom(t)) return null;
			if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
			if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
			if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
			if (t.IsPrimitive)
			{
				if (e.ValueKind != JsonValueKind.Number) return Activator.CreateInstance(t);
				return t == typeof(float) || t == typeof(double) ? Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture) : Convert.ChangeType(e.GetDecimal(), t, CultureInfo.InvariantCulture);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = e.ValueKind == JsonValueKind.Array ? e.EnumerateArray().Select(x => ReadValue(x, et, null)).ToList() : new List<object>();
				if (t.IsArray)
				{
					var a = Array.CreateInstance(et, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in items) list.Add(x);
				return list;
			}
			if (e.ValueKind != JsonValueKind.Object) return current;
			var obj = current ?? Serialized.Create(t);
			ReadFields(e, ref obj, t);
			return obj;
		}
	}
}
