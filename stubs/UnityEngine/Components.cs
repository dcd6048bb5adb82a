// Stand-in for the Unity engine: components and assets that only keep state (animation, audio, camera, light, particles, rendering, textures, screen, device and input).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	// ---- Animation ----

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		RuntimeAnimatorController _controller;
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return _controller; }
			set { _controller = value; animationClips = value == null ? new AnimationClip[0] : value.animationClips; }
		}

		/// <summary>The clip that replaces the controller's clip of this name (the original clip if none does).</summary>
		public AnimationClip this[string name]
		{
			get
			{
				if (overrides.TryGetValue(name, out var c)) return c;
				return animationClips.FirstOrDefault(x => x != null && x.name == name);
			}
			set { overrides[name] = value; }
		}
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public struct AnimatorStateInfo { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>Plays nothing: keeps its parameters.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		readonly HashSet<string> triggers = new HashSet<string>();

		public RuntimeAnimatorController runtimeAnimatorController;

		public bool isInitialized { get { return true; } }

		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public bool IsTriggerSet(string name) { return triggers.Contains(name); }
		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	// ---- Audio ----

	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	public class AudioClip : Object
	{
		public float length;
		AudioDataLoadState _loadState;

		public AudioDataLoadState loadState { get { return _loadState; } }

		/// <summary>There is no audio data to load: it marks the clip loaded.</summary>
		public bool LoadAudioData() { _loadState = AudioDataLoadState.Loaded; return true; }
	}

	/// <summary>Makes no sound: keeps its settings and whether it is playing (until Stop, or the clip's length has passed unless it loops).</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, panStereo, spatialBlend;
		public bool loop, mute, playOnAwake = true, ignoreListenerPause, bypassEffects;
		public int priority = 128;
		public Audio.AudioMixerGroup outputAudioMixerGroup;
		public float time;

		[NonSerialized] float startedAt = float.NaN;
		[NonSerialized] bool paused;

		/// <summary>Every clip played with PlayOneShot, in order, for a test to read.</summary>
		[NonSerialized] public readonly List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying
		{
			get
			{
				if (float.IsNaN(startedAt) || paused) return false;
				if (loop || clip == null || clip.length <= 0f) return true;
				return Time.unscaledTime < startedAt + clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch));
			}
		}

		public void Play() { startedAt = Time.unscaledTime; paused = false; }
		public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
		public void PlayDelayed(float delay) { startedAt = Time.unscaledTime + delay; paused = false; }
		public void PlayScheduled(double time) { startedAt = Time.unscaledTime; paused = false; }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { oneShots.Add(clip); }
		public void Stop() { startedAt = float.NaN; paused = false; }
		public void Pause() { paused = true; }
		public void UnPause() { paused = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
	}

	// ---- Camera, light, rendering ----

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public RenderTexture targetTexture;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
		}

		/// <summary>Draws nothing: the target texture is left holding only the background colour.</summary>
		public void Render() { if (targetTexture != null) targetTexture.contents = backgroundColor; }
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f;
		public LightType type = LightType.Directional;
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); shader = source.shader; }
		Material() { }

		public Color color = Color.white;

		/// <summary>Copies every property (the colour and the shader).</summary>
		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) throw new ArgumentNullException(nameof(mat));
			color = mat.color;
			shader = mat.shader;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector2[] uv = new Vector2[0];
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>The filter's own copy of its mesh, made on first use as the engine does.</summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !ownMesh)
				{
					sharedMesh = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices.ToArray(), triangles = sharedMesh.triangles.ToArray(), uv = sharedMesh.uv.ToArray() };
					ownMesh = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; ownMesh = true; }
		}
		[NonSerialized] bool ownMesh;
	}

	/// <summary>Draws nothing. <c>material</c> gives the renderer its own copy of its first material on first use, as the engine does.</summary>
	public class Renderer : Behaviour
	{
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool instanced;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length == 0 ? null : sharedMaterials[0]; }
			set
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
				instanced = false;
			}
		}

		public Material material
		{
			get
			{
				if (!instanced)
				{
					var src = sharedMaterial;
					var copy = src == null ? new Material(Shader.Find("Standard")) : new Material(src) { name = src.name + " (Instance)" };
					sharedMaterial = copy;
					instanced = true;
				}
				return sharedMaterial;
			}
			set { sharedMaterial = value; instanced = true; }
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
					instanced = true;
				}
				return sharedMaterials;
			}
			set { sharedMaterials = value ?? new Material[0]; instanced = true; }
		}

		public bool isVisible { get { return false; } }
	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object { }

	// ---- Textures ----

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	/// <summary>A real buffer of pixels; row 0 is the bottom row, as in the engine.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		int w, h;

		public Texture2D(int width, int height)
		{
			w = Math.Max(1, width); h = Math.Max(1, height);
			pixels = new Color[w * h]; // starts clear
		}
		Texture2D() : this(1, 1) { }

		public override int width { get { return w; } set { } }
		public override int height { get { return h; } set { } }

		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }

		public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { }

		/// <summary>Copies the rectangle of RenderTexture.active into the texture at (destX, destY). Nothing is ever
		/// drawn, so it holds the colour its camera cleared it to (black when no texture is active).</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
		{
			var fill = RenderTexture.active != null ? RenderTexture.active.contents : Color.black;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, fill);
		}

		/// <summary>An 8-bit RGBA PNG of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			var o = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(TopDownRGBA(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, o);
			return o.ToArray();
		}

		/// <summary>A baseline JPEG of the pixels at the quality (1 to 100).</summary>
		public byte[] EncodeToJPG(int quality = 75)
		{
			var o = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownRGBA(), w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, o, quality);
			return o.ToArray();
		}

		/// <summary>The pixels as RGBA bytes, top row first (the texture keeps its bottom row first).</summary>
		byte[] TopDownRGBA()
		{
			var raw = new byte[w * h * 4];
			int i = 0;
			for (int y = h - 1; y >= 0; y--)
				for (int x = 0; x < w; x++)
				{
					var c = pixels[y * w + x];
					raw[i++] = ToByte(c.r); raw[i++] = ToByte(c.g); raw[i++] = ToByte(c.b); raw[i++] = ToByte(c.a);
				}
			return raw;
		}

		static byte ToByte(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		/// <summary>What the texture holds: nothing is drawn, so only the colour a camera last cleared it to.</summary>
		internal Color contents = Color.clear;

		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
		RenderTexture() : this(256, 256, 24) { }

	}

	// ---- Particles ----

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	/// <summary>Simulates nothing: keeps whether it plays and how many particles were emitted since the last Clear.</summary>
	public class ParticleSystem : Component
	{
		public struct MinMaxCurve
		{
			public float constantMin, constantMax;
			/// <summary>The same value as constantMax, as in the engine.</summary>
			public float constant { get { return constantMax; } set { constantMax = value; } }
			public MinMaxCurve(float constant) { constantMin = constantMax = constant; }
			public MinMaxCurve(float min, float max) { constantMin = min; constantMax = max; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct MinMaxGradient
		{
			public Color colorMin, colorMax;
			/// <summary>The same value as colorMax, as in the engine.</summary>
			public Color color { get { return colorMax; } set { colorMax = value; } }
			public MinMaxGradient(Color color) { colorMin = colorMax = color; }
			public MinMaxGradient(Color min, Color max) { colorMin = min; colorMax = max; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}

		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get { return ps.emissionEnabled; } set { ps.emissionEnabled = value; } }
			[Obsolete("use rateOverTime")]
			public MinMaxCurve rate { get { return ps.rateOverTime; } set { ps.rateOverTime = value; } }
		}

		internal bool emissionEnabled = true;
		internal MinMaxCurve rateOverTime = 10f;
		internal MinMaxGradient mainStartColor = Color.white;

		[NonSerialized] bool playing;
		[NonSerialized] int count;

		public EmissionModule emission { get { return new EmissionModule { ps = this }; } }

		[Obsolete("use main.startColor")]
		public Color startColor { get { return mainStartColor.color; } set { mainStartColor = value; } }

		public bool isPlaying { get { return playing; } }
		/// <summary>Particles emitted since the last Clear (they never die, as nothing is simulated).</summary>
		public int particleCount { get { return count; } }

		public void Play(bool withChildren = true) { playing = true; ForChildren(withChildren, p => p.Play(false)); }

		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
		{
			playing = false;
			if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) count = 0;
			ForChildren(withChildren, p => p.Stop(false, stopBehavior));
		}

		public void Clear(bool withChildren = true) { count = 0; ForChildren(withChildren, p => p.Clear(false)); }
		public void Emit(int count) { this.count += Math.Max(0, count); }

		void ForChildren(bool withChildren, Action<ParticleSystem> action)
		{
			if (!withChildren || gameObject == null) return;
			foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) action(p);
		}
	}

	// ---- UI canvas parts kept in namespace UnityEngine ----

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
	}

	public class CanvasRenderer : Component { }

	// ---- Physics (no simulation) ----

	public class Collider : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }

	// ---- Screen, device and input ----

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	/// <summary>A portrait phone screen of 1080 x 1920; width and height swap when set to a landscape orientation.</summary>
	public static class Screen
	{
		static int w = 1080, h = 1920;
		static ScreenOrientation _orientation = ScreenOrientation.Portrait;

		public static int width { get { return w; } }
		public static int height { get { return h; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

		public static ScreenOrientation orientation
		{
			get { return _orientation; }
			set
			{
				_orientation = value;
				bool landscape = value == ScreenOrientation.LandscapeLeft || value == ScreenOrientation.LandscapeRight;
				if (landscape != (w > h)) { var t = w; w = h; h = t; }
			}
		}
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	/// <summary>The machine the program runs on, seen as a desktop.</summary>
	public static class SystemInfo
	{
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
	}

	public enum KeyCode
	{
		None = 0, Escape = 27, S = 115, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	/// <summary>
	/// Stand-in for the engine's input: there is no device, so a key is down only when the start (or a
	/// test) presses it with PressKey. A pressed key is held down for one frame, the next
	/// EngineLoop.Step: GetKeyDown and GetKey answer true then, and GetAxisRaw("Horizontal") reads
	/// LeftArrow as -1 and RightArrow as 1. Buttons are never held.
	/// </summary>
	public static class Input
	{
		static readonly List<KeyCode> pressed = new List<KeyCode>(), down = new List<KeyCode>();

		/// <summary>Holds the key down for the next frame.</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }

		/// <summary>Called by EngineLoop.Step as a frame begins: the keys pressed since the last frame are down in this one.</summary>
		internal static void NextFrame()
		{
			down.Clear();
			down.AddRange(pressed);
			pressed.Clear();
		}

		public static float GetAxisRaw(string axisName)
		{
			return axisName != "Horizontal" ? 0f : (GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) ? 1f : 0f);
		}

		public static bool GetButton(string buttonName) { return false; }
		/// <summary>No mouse and no touch here: never held, at the screen's corner.</summary>
		public static bool GetMouseButton(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKey(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	/// <summary>No screen to play on: logs what it is asked.</summary>
	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full,
			FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit)
		{
			Debug.Log("Handheld.PlayFullScreenMovie(\"" + path + "\", " + bgColor + ", " + controlMode + ", " + scalingMode + "): no movie is played");
			return true;
		}

		public static void Vibrate() { Debug.Log("Handheld.Vibrate()"); }
	}

	/// <summary>Keeps the quality level chosen; the names are the engine's default set.</summary>
	public static class QualitySettings
	{
		static int level = 5;
		public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
		public AudioMixer audioMixer;
	}

	/// <summary>Mixes nothing: keeps the exposed parameters' values by name. Every name counts as exposed;
	/// one never set reads 0 (0 dB, the engine's default volume).</summary>
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public AudioMixerGroup outputAudioMixerGroup;

		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { values.TryGetValue(name, out value); return true; }
		public bool ClearFloat(string name) { return values.Remove(name); }
		public AudioMixerGroup[] FindMatchingGroups(string subPath) { return new AudioMixerGroup[0]; }
	}
}

namespace UnityEngine.CrashLog
{
	/// <summary>Reports nothing: logs what it was asked.</summary>
	public static class CrashReporting
	{
		public static void Init(string appId, string version = "", string userMetadata = "")
		{
			Debug.Log("CrashReporting.Init(\"" + appId + "\", \"" + version + "\", \"" + userMetadata + "\"): crash reports are not sent");
		}
	}
}
