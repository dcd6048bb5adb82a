using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Taps: the engine's event system, as a stand-in. A tap calls the handler a scene wires to a button:
/// "&lt;object name&gt; &lt;method&gt; [argument]" calls the public method of a component on the active
/// scene object of that name (a name ending in #N: the N-th such object, counted from 1 in scene order);
/// "key &lt;KeyCode&gt;" holds the key down for the next frame.
/// </summary>
public static class Taps
{
	/// <summary>The lines of a taps file, "&lt;game second&gt; &lt;tap&gt;"; lines starting with # are left out.</summary>
	public static string[] Load(string path)
	{
		return File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0 && l[0] != '#').ToArray();
	}

	/// <summary>
	/// Runs frames for the given game seconds (or until Application.Quit), doing each tap between frames
	/// at the first frame whose unscaled game time, counted from this call, reaches its second; true
	/// when the game quit.
	/// </summary>
	public static bool Run(IEnumerable<string> lines, float seconds)
	{
		float start = Time.unscaledTime;
		var taps = lines.Select(l => l.Split(' ', 2)).Select(t => (at: float.Parse(t[0], CultureInfo.InvariantCulture), tap: t.Length > 1 ? t[1] : "")).OrderBy(t => t.at).ToList();
		EngineLoop.RunUntil(() =>
		{
			while (taps.Count > 0 && Time.unscaledTime - start >= taps[0].at - EngineLoop.FrameStep / 2)
			{
				Tap(taps[0].tap);
				taps.RemoveAt(0);
			}
			return false;
		}, seconds);
		return EngineLoop.QuitRequested;
	}

	/// <summary>Does one tap now: "&lt;object name&gt; &lt;method&gt; [argument]" or "key &lt;KeyCode&gt;".</summary>
	public static void Tap(string tap)
	{
		Debug.Log("Tap: " + tap);
		var words = tap.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "key")
		{
			if (Enum.TryParse(words[1], out KeyCode key)) Input.PressKey(key);
			else Debug.LogError("Tap: no key " + words[1]);
			return;
		}
		// Object names hold spaces: the first split whose object has such a method is the one.
		for (int k = 1; k < words.Length; k++)
		{
			var go = Find(string.Join(" ", words.Take(k)));
			string argument = k + 1 < words.Length ? string.Join(" ", words.Skip(k + 1)) : null;
			// A pointer handler (OnPointerClick of a button made from code) gets the event system's data.
			var target = go == null ? null : go.GetComponents<Component>().Select(c => new { c, m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.FirstOrDefault(m => m.Name == words[k] && (m.GetParameters().Length == (argument == null ? 0 : 1) || argument == null && IsEventData(m))) }).FirstOrDefault(x => x.m != null);
			if (target == null) continue;
			object[] args = IsEventData(target.m) && argument == null ? new object[] { new PointerEventData(EventSystem.current) } : null;
			if (argument != null)
			{
				object value = Parse(argument, target.m.GetParameters()[0].ParameterType);
				if (value == null)
				{
					Debug.LogError("Tap: cannot hand over \"" + argument + "\" as " + target.m.GetParameters()[0].ParameterType.Name);
					return;
				}
				args = new[] { value };
			}
			try { target.m.Invoke(target.c, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return;
		}
		Debug.LogError("Tap: no active scene object with such a public method: " + tap);
	}

	/// <summary>The active scene object of that name; "name#N" is the N-th of them.</summary>
	static GameObject Find(string name)
	{
		int hash = name.LastIndexOf('#');
		if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int n) || n < 1) return GameObject.Find(name);
		return EngineLoop.SceneObjects().Where(g => g.name == name.Substring(0, hash) && g.activeInHierarchy).ElementAtOrDefault(n - 1);
	}

	static bool IsEventData(MethodInfo m)
	{
		return m.GetParameters().Length == 1 && typeof(BaseEventData).IsAssignableFrom(m.GetParameters()[0].ParameterType);
	}

	/// <summary>The argument as the parameter's type: a number, true/false, a text, an enum value by name,
	/// or a scene object by name (that object, or its component of the type); null when it is none of these.</summary>
	static object Parse(string text, Type type)
	{
		try
		{
			if (type == typeof(string)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
		{
			return null;
		}
		// A button's argument is a reference the scene holds, so the object may be inactive.
		var go = EngineLoop.SceneObjects().FirstOrDefault(g => g.name == text);
		if (go == null || type == typeof(GameObject)) return go;
		return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
	}
}
