// Stand-in for the Unity engine: Resources, TextAsset and ScriptableObject. Resources.Load reads the
// game's Resources folder (copied beside the build output): a TextAsset from a text file, and a
// prefab or ScriptableObject asset from a JSON file in this stand-in's own plain format:
//   { "active": true, "layer": "Default",
//     "components": [ { "type": "TypeName", "fields": { "field": value, ... } } ],
//     "children": [ { "name": "Child", "components": [...], "children": [...] } ] }
// or, for a ScriptableObject, { "type": "TypeName", "fields": { ... } }.
// A field value is a JSON number, string (enum names too), array or object (a serializable class
// or struct by its fields; [x, y, z] for a vector or colour); a reference is { "ref": "Child/Path",
// "type": "Component" } inside the prefab, or { "asset": "path", "type": "Type" } for another
// resource. Art that has no file (sprites, materials, clips, ...) loads as a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// No Awake or OnEnable runs on the new object here, while Unity's
		/// ScriptableObject.CreateInstance calls both.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialized.InitDefaults(so);
			return so;
		}
	}

	public static class Resources
	{
		static string root;
		static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		/// <summary>The Resources folder; by default "Resources" beside the program.</summary>
		public static string Root
		{
			get { return root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { root = value; cache.Clear(); }
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			bool component = typeof(Component).IsAssignableFrom(type);
			var kind = component ? typeof(GameObject) : type;
			if (!cache.TryGetValue((path, kind), out var asset))
			{
				asset = LoadAsset(path, kind);
				if (asset != null) cache[(path, kind)] = asset;
			}
			if (asset == null) return null;
			if (component) return ((GameObject)asset).GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			var fromScene = EngineLoop.SceneObjects().SelectMany(g => g.components.Cast<Object>().Prepend(g)).OfType<T>();
			var fromAssets = cache.Values.SelectMany(a => a is GameObject g ? g.GetComponentsInChildren<Object>(true).Prepend(g) : new[] { a }).OfType<T>();
			return fromScene.Concat(fromAssets).Where(x => x).Distinct().ToArray();
		}

		static string FindFile(string path)
		{
			var full = Path.Combine(Root, path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			var name = Path.GetFileName(full);
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f.EndsWith(".json") ? 0 : 1).FirstOrDefault();
		}

		static Object LoadAsset(string path, Type kind)
		{
			var file = FindFile(path);
			var name = Path.GetFileName(path);
			if (kind == typeof(TextAsset))
				return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = name };
			bool structured = kind == typeof(GameObject) || typeof(ScriptableObject).IsAssignableFrom(kind) || kind == typeof(Object);
			if (file == null)
			{
				// Without a file, only a prefab, a ScriptableObject, a plain Object or an abstract
				// type gives null here, and every other type gives a blank placeholder, while
				// Unity's Resources.Load returns null for any path it cannot find.
				if (structured || kind.IsAbstract) return null;
				// Missing art: a blank placeholder of the asked type.
				var blank = (Object)Serialized.Create(kind);
				blank.name = name;
				return blank;
			}
			using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
			{
				var json = doc.RootElement;
				if (json.TryGetProperty("components", out _) || json.TryGetProperty("children", out _) || kind == typeof(GameObject))
					return LoadPrefab(json, name);
				var type = FindType(json.GetProperty("type").GetString());
				var asset = (Object)Serialized.Create(type);
				Serialized.InitDefaults(asset);
				asset.name = name;
				if (json.TryGetProperty("fields", out var fields)) SetFields(asset, fields, null);
				return asset;
			}
		}

		static GameObject LoadPrefab(JsonElement json, string name)
		{
			var pending = new List<Action>();
			var go = Build(json, name, null, pending);
			foreach (var a in pending) a();
			return go;
		}

		static GameObject Build(JsonElement json, string name, GameObject prefabRoot, List<Action> pending)
		{
			if (json.TryGetProperty("name", out var n)) name = n.GetString();
			bool rect = json.TryGetProperty("rect", out var r) && r.GetBoolean();
			var go = new GameObject(name, rect) { isAsset = true };
			EngineLoop.Unregister(go);
			prefabRoot = prefabRoot ?? go;
			if (json.TryGetProperty("active", out var active)) go.activeSelfFlag = active.GetBoolean();
			if (json.TryGetProperty("layer", out var layer)) go.layer = layer.ValueKind == JsonValueKind.Number ? layer.GetInt32() : LayerMask.NameToLayer(layer.GetString());
			if (json.TryGetProperty("tag", out var tag)) go.tag = tag.GetString();
			if (json.TryGetProperty("components", out var comps))
				foreach (var c in comps.EnumerateArray())
				{
					var type = FindType(c.GetProperty("type").GetString());
					var comp = typeof(Transform).IsAssignableFrom(type) ? go.transform : go.AddComponentInternal(type, false);
					if (c.TryGetProperty("enabled", out var en) && comp is Behaviour b) b.enabledFlag = en.GetBoolean();
					if (c.TryGetProperty("fields", out var fields))
					{
						var f = fields.Clone();
						var root = prefabRoot;
						pending.Add(() => SetFields(comp, f, root));
					}
				}
			if (json.TryGetProperty("children", out var children))
				foreach (var c in children.EnumerateArray())
				{
					var child = Build(c, "GameObject", prefabRoot, pending);
					child.transform.SetParentInternal(go.transform);
				}
			return go;
		}

		internal static Type FindType(string name)
		{
			if (typeCache.TryGetValue(name, out var t)) return t;
			t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
				.Where(x => typeof(Object).IsAssignableFrom(x)).FirstOrDefault(x => x.Name == name || x.FullName == name);
			if (t == null) throw new ArgumentException("Resources: no type named " + name);
			return typeCache[name] = t;
		}

		static void SetFields(object target, JsonElement fields, GameObject prefabRoot)
		{
			var type = target.GetType();
			foreach (var p in fields.EnumerateObject())
			{
				var f = FindField(type, p.Name);
				if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, prefabRoot)); continue; }
				var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (prop == null || !prop.CanWrite) throw new ArgumentException("Resources: " + type.Name + " has no field " + p.Name);
				prop.SetValue(target, Convert(p.Value, prop.PropertyType, prefabRoot));
			}
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.Name == name || f.GetCustomAttributes<Serialization.FormerlySerializedAsAttribute>().Any(a => a.oldName == name))
						return f;
			return null;
		}

		static object Convert(JsonElement v, Type type, GameObject prefabRoot)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt32()) : Enum.Parse(type, v.GetString().Replace("|", ","));
			if (type == typeof(bool)) return v.GetBoolean();
			if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type, System.Globalization.CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type)) return Reference(v, type, prefabRoot);
			if (type.IsArray)
			{
				var items = v.EnumerateArray().Select(e => Convert(e, type.GetElementType(), prefabRoot)).ToArray();
				var a = Array.CreateInstance(type.GetElementType(), items.Length);
				for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(type);
				foreach (var e in v.EnumerateArray()) list.Add(Convert(e, type.GetGenericArguments()[0], prefabRoot));
				return list;
			}
			var obj = Serialized.Create(type);
			if (v.ValueKind == JsonValueKind.Array)
			{
				var fs = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
				int i = 0;
				foreach (var e in v.EnumerateArray()) fs[i++].SetValue(obj, System.Convert.ChangeType(e.GetDouble(), fs[i - 1].FieldType));
				return obj;
			}
			SetFields(obj, v, prefabRoot);
			return obj;
		}

		static Object Reference(JsonElement v, Type type, GameObject prefabRoot)
		{
			var refType = v.TryGetProperty("type", out var t) ? FindType(t.GetString()) : type;
			if (v.TryGetProperty("asset", out var asset)) return Load(asset.GetString(), refType);
			var path = v.GetProperty("ref").GetString();
			var target = path == "" ? prefabRoot.transform : prefabRoot.transform.Find(path);
			if (target == null) throw new ArgumentException("Resources: no child " + path + " in " + prefabRoot.name);
			if (refType == typeof(GameObject)) return target.gameObject;
			return target.GetComponent(refType);
		}
	}
}
