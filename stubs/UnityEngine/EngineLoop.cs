// Stand-in for the Unity engine: the frame loop, on a simulated clock. This is the stand-in's own
// small API for a start program and tests: Step, RunFrames, Run, RunUntil, Reset and MakeAsset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Every frame runs on a simulated clock: each Step adds FrameStep to unscaled time, and
	/// FrameStep times timeScale to game time, however long the frame really took, so Time values
	/// depend only on how many frames have run. Messages, coroutines and Invoke timers are sent by
	/// reflection from the lists kept here, not by Unity's native loop.
	/// </summary>
	public static class EngineLoop
	{
		/// <summary>Game seconds that one frame lasts.</summary>
		public static float FrameStep = 1f / 30f;

		internal static float time, unscaledTime, deltaTime, unscaledDeltaTime, timeScale = 1f;
		internal static int frameCount;
		public static bool QuitRequested { get; private set; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> startQueue = new List<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();

		class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public Action action;
			public float at, repeat;
			public bool unscaled;
		}

		internal static void Register(GameObject go) { objects.Add(go); }
		internal static void Unregister(GameObject go) { objects.Remove(go); }

		/// <summary>
		/// Takes the object, with its children, out of the scene as a prefab asset, as Resources loads
		/// one: it never wakes or runs, and its copies come out as it stands.
		/// </summary>
		public static void MakeAsset(GameObject go)
		{
			foreach (var t in go.GetComponentsInChildren<Transform>(true)) { t.gameObject.isAsset = true; Unregister(t.gameObject); }
			go.transform.SetParentInternal(null);
		}

		/// <summary>The scene's objects, active or not, in the order they were made.</summary>
		public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToList(); }

		/// <summary>Runs one frame: Start, Update, timers, coroutines, LateUpdate, end of frame, then destroys.</summary>
		public static void Step()
		{
			frameCount++;
			unscaledDeltaTime = FrameStep;
			deltaTime = FrameStep * timeScale;
			unscaledTime += unscaledDeltaTime;
			time += deltaTime;
			Input.NextFrame();

			RunStarts();
			foreach (var b in LiveBehaviours()) if (b.started && b.isActiveAndEnabled) CallMessage(b, "Update");
			RunStarts();
			RunTimers();
			RunCoroutines(false);
			foreach (var b in LiveBehaviours()) if (b.started && b.isActiveAndEnabled) CallMessage(b, "LateUpdate");
			RunCoroutines(true);
			foreach (var o in destroyQueue.ToArray()) o.DestroyNow();
			destroyQueue.Clear();
			if (QuitRequested) DoQuit();
		}

		public static void RunFrames(int frames) { for (int i = 0; i < frames && !quitDone; i++) Step(); }

		/// <summary>Runs frames for the given game seconds or until Application.Quit; true when it quit.</summary>
		public static bool Run(float seconds) { return RunUntil(() => false, seconds) || quitDone; }

		/// <summary>Runs frames until the condition holds (true) or the seconds run out or the game quits (false).</summary>
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			float end = unscaledTime + seconds;
			while (!quitDone)
			{
				if (condition()) return true;
				if (unscaledTime >= end - FrameStep / 2) return false;
				Step();
			}
			return false;
		}

		/// <summary>Destroys every object and restarts the clock, as a fresh start of the program.</summary>
		public static void Reset()
		{
			// Objects made while the scene is destroyed (an OnDestroy that reaches a singleton) go too.
			for (int pass = 0; pass < 5 && objects.Any(g => !g.isAsset); pass++)
				foreach (var go in objects.ToArray()) if (!go.isAsset && go.transform.parentInternal == null) go.DestroyNow();
			objects.RemoveAll(g => !g.isAsset);
			startQueue.Clear(); coroutines.Clear(); timers.Clear(); destroyQueue.Clear();
			time = unscaledTime = deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
			QuitRequested = quitDone = false;
			PlayerPrefs.Reload();
		}

		static bool quitDone;
		internal static void RequestQuit() { QuitRequested = true; }

		static void DoQuit()
		{
			if (quitDone) return;
			foreach (var b in LiveBehaviours()) CallMessage(b, "OnApplicationQuit");
			PlayerPrefs.Save();
			quitDone = true;
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			return objects.Where(g => !g.destroyed && !g.isAsset).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => !b.destroyed).ToList();
		}

		internal static void Wake(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken)
			{
				c.awoken = true;
				CallMessage(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				CallMessage(c, "OnEnable");
				QueueStart(b);
			}
		}

		internal static void QueueStart(Behaviour b)
		{
			if (b is MonoBehaviour && !b.started && !startQueue.Contains(b)) startQueue.Add(b);
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				var list = startQueue.ToList();
				startQueue.Clear();
				foreach (var c in list)
				{
					var b = (Behaviour)c;
					if (b.started || !b.isActiveAndEnabled) continue;
					b.started = true;
					CallMessage(b, "Start");
				}
			}
		}

		internal static void HierarchyActiveChanged(GameObject root, bool nowActive)
		{
			var affected = new List<GameObject>();
			Collect(root.transform, affected);
			foreach (var go in affected)
			{
				if (go.destroyed) continue;
				foreach (var c in go.components.ToArray())
				{
					if (nowActive) Wake(c);
					else
					{
						if (c.awoken && c is Behaviour b && b.enabled) CallMessage(c, "OnDisable");
						if (c is MonoBehaviour m) StopAll(m);
					}
				}
			}
		}

		static void Collect(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (var c in t.children) if (c.gameObject.activeSelfFlag) Collect(c, list);
		}

		internal static void ScheduleDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

		internal static MethodInfo FindMessage(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (messageCache.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
				if (m != null) break;
			}
			messageCache[key] = m;
			return m;
		}

		/// <summary>Calls a message method by name; an exception is logged, as the engine does.</summary>
		internal static void CallMessage(Component c, string name, object value = null)
		{
			if (!(c is MonoBehaviour mb)) return;
			var m = FindMessage(c.GetType(), name, value == null ? 0 : 1) ?? (value != null ? null : FindMessage(c.GetType(), name, 1));
			if (m == null) return;
			try
			{
				object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? DefaultOf(m.GetParameters()[0].ParameterType) };
				var result = m.Invoke(c, args);
				if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) StartCoroutine(mb, routine, name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList()) Finish(co);
		}

		internal static void StopAll(Component owner)
		{
			foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToList()) Finish(co);
			timers.RemoveAll(t => t.owner == (object)owner);
		}

		static void Finish(Coroutine co)
		{
			co.done = true;
			coroutines.Remove(co);
		}

		static void Advance(Coroutine co)
		{
			co.lastStepFrame = frameCount;
			co.waitingOn = null;
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish(co);
					return;
				}
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { Finish(co); return; }
					continue;
				}
				var current = top.Current;
				if (current is IEnumerator nested && !(current is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
				co.waitingOn = current;
				if (current is WaitForSeconds w) co.resumeAt = time + w.seconds;
				return;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed) continue;
				var w = co.waitingOn;
				if (endOfFrame != (w is WaitForEndOfFrame)) continue;
				if (!endOfFrame && co.lastStepFrame == frameCount) continue;
				bool ready;
				// Any other yielded value, null or not, resumes on the next frame's pass; unlike
				// Unity, which waits for an AsyncOperation to finish, this stub moves on a frame
				// later.
				if (w is WaitForSeconds) ready = time >= co.resumeAt;
				else if (w is Coroutine other) ready = other.done;
				else if (w is CustomYieldInstruction cy) ready = !cy.keepWaiting;
				else ready = true;
				if (ready) Advance(co);
			}
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, at = time + delay, repeat = repeat });
		}

		/// <summary>Runs an action after the given seconds of game (or real) time.</summary>
		internal static void Delay(float seconds, bool unscaled, Action action)
		{
			timers.Add(new Timer { action = action, unscaled = unscaled, at = (unscaled ? unscaledTime : time) + seconds, repeat = -1 });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
		}

		static void RunTimers()
		{
			foreach (var t in timers.ToList())
			{
				if ((t.unscaled ? unscaledTime : time) < t.at) continue;
				if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
				if (t.action != null) t.action();
				else if (t.owner) CallMessage(t.owner, t.method);
			}
		}

	}

	public static class Time
	{
		public static float time { get { return EngineLoop.time; } }
		public static float unscaledTime { get { return EngineLoop.unscaledTime; } }
		/// <summary>
		/// In this stub, this is the simulated unscaled clock, not Unity's real time since startup,
		/// so it stands still between Steps.
		/// </summary>
		public static float realtimeSinceStartup { get { return EngineLoop.unscaledTime; } }
		/// <summary>
		/// In this stub, this is always FrameStep times timeScale from the last Step, and 0 before
		/// the first Step. Unity measures the real length of the previous frame.
		/// </summary>
		public static float deltaTime { get { return EngineLoop.deltaTime; } }
		public static float unscaledDeltaTime { get { return EngineLoop.unscaledDeltaTime; } }
		public static int frameCount { get { return EngineLoop.frameCount; } }
		public static float timeScale { get { return EngineLoop.timeScale; } set { EngineLoop.timeScale = value; } }
	}
}
