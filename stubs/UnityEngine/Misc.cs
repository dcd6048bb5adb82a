// Stand-in for the Unity engine: odds and ends outside the core (scenes, JsonUtility).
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
	/// <summary>Nothing calls it: it keeps the namespace that src/RoomHealthChange.cs names.</summary>
	public static class SceneManager { }
}

namespace UnityEngine
{
	/// <summary>JSON of the fields the engine would serialize (public or [SerializeField], of serializable types), as the
	/// engine writes it: enums as numbers, a null string as "", a null serializable class as its defaults, an engine
	/// object as {"instanceID": id}.</summary>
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
	}
}
