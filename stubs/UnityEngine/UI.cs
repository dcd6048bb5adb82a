// Stand-in for the Unity engine: the UI (UnityEngine.UI graphics, controls and layout), UnityEvent and the EventSystem; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class Font : Object
	{
		public Material material;
		public string[] fontNames = new string[0];
		public int fontSize;
		public bool dynamic = true;
		public Font() { }
		public Font(string name) { this.name = name; }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
	}

	[Serializable]
	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

	/// <summary>A call set up in a prefab (the Inspector's list): a method by name on a target object,
	/// with no argument, with the event's argument, or with a fixed argument.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public string stringArgument;
		public float floatArgument;
		public int intArgument;
		public bool boolArgument;
		public Object objectArgument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();
		[NonSerialized] List<Delegate> listeners;

		internal List<Delegate> Listeners { get { return listeners ?? (listeners = new List<Delegate>()); } }

		protected void Add(Delegate d) { if (d != null) Listeners.Add(d); }
		protected void Remove(Delegate d) { int i = Listeners.LastIndexOf(d); if (i >= 0) Listeners.RemoveAt(i); }

		public void RemoveAllListeners() { Listeners.Clear(); }
		public int GetPersistentEventCount() { return persistentCalls.Count; }
		public Object GetPersistentTarget(int index) { return persistentCalls[index].target; }
		public string GetPersistentMethodName(int index) { return persistentCalls[index].methodName; }

		/// <summary>Calls the persistent calls and then the listeners, as the engine does; an exception is logged.</summary>
		protected void InvokeAll(object[] args, Action<Delegate> call)
		{
			foreach (var p in persistentCalls.ToArray()) InvokePersistent(p, args);
			foreach (var d in Listeners.ToArray())
			{
				try { call(d); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		static void InvokePersistent(PersistentCall p, object[] args)
		{
			if (p.target == null || string.IsNullOrEmpty(p.methodName)) return;
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			var methods = p.target.GetType().GetMethods(all).Where(m => m.Name == p.methodName).ToList();
			object[] pass = null;
			var method = methods.FirstOrDefault(m => m.GetParameters().Length == args.Length
				&& m.GetParameters().Select(x => x.ParameterType).SequenceEqual(args.Select(a => a?.GetType() ?? typeof(object)), new Assignable()));
			if (method != null) pass = args;
			else
			{
				method = methods.FirstOrDefault(m => m.GetParameters().Length == 0);
				if (method != null) pass = new object[0];
				else
				{
					method = methods.FirstOrDefault(m => m.GetParameters().Length == 1);
					if (method == null) { Debug.LogError("Method " + p.methodName + " not found on " + p.target); return; }
					var t = method.GetParameters()[0].ParameterType;
					object arg = t == typeof(string) ? p.stringArgument : t == typeof(float) ? p.floatArgument : t == typeof(int) ? p.intArgument
						: t == typeof(bool) ? (object)p.boolArgument : p.objectArgument;
					pass = new[] { arg };
				}
			}
			try { method.Invoke(p.target, pass); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		class Assignable : IEqualityComparer<Type>
		{
			public bool Equals(Type parameter, Type argument) { return parameter.IsAssignableFrom(argument) || argument == typeof(object); }
			public int GetHashCode(Type t) { return 0; }
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { InvokeAll(new object[0], d => ((UnityAction)d)()); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
	}

	[Serializable]
	public abstract class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
		public void Invoke(T0 arg0, T1 arg1) { InvokeAll(new object[] { arg0, arg1 }, d => ((UnityAction<T0, T1>)d)(arg0, arg1)); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		protected virtual void OnValidate() { }
		protected virtual void Reset() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void OnBeforeTransformParentChanged() { }
		protected virtual void OnTransformParentChanged() { }
		protected virtual void OnDidApplyAnimationProperties() { }
		protected virtual void OnCanvasGroupChanged() { }
		protected virtual void OnCanvasHierarchyChanged() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
		public bool IsDestroyed() { return this == null; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { currentInputModule = null; this.eventSystem = eventSystem; }
		public EventSystem eventSystem { get; }
		public object currentInputModule { get; }
		public bool used { get; private set; }
		public GameObject selectedObject { get { return eventSystem == null ? null : eventSystem.currentSelectedGameObject; } set { eventSystem?.SetSelectedGameObject(value); } }
		public void Use() { used = true; }
		public void Reset() { used = false; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public int pointerId { get; set; } = -1;
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; } = 1;
		public float clickTime { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
	}

	/// <summary>There is no input: it only keeps which object is selected. <c>current</c> is the last one enabled.</summary>
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		[NonSerialized] GameObject selected;
		public GameObject firstSelectedGameObject;
		public bool sendNavigationEvents = true;
		public int pixelDragThreshold = 10;

		public static EventSystem current { get { return systems.Count == 0 ? null : systems[systems.Count - 1]; } set { if (value != null) { systems.Remove(value); systems.Add(value); } } }

		public GameObject currentSelectedGameObject { get { return selected; } }
		public bool alreadySelecting { get; private set; }

		protected override void OnEnable() { base.OnEnable(); systems.Remove(this); systems.Add(this); }
		protected override void OnDisable() { systems.Remove(this); base.OnDisable(); }

		protected override void Start()
		{
			base.Start();
			if (selected == null && firstSelectedGameObject != null) SetSelectedGameObject(firstSelectedGameObject);
		}

		/// <summary>Selects the object, sending OnDeselect to the old one's handlers and OnSelect to the new one's.</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer = null)
		{
			if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
			if (selected == this.selected) return;
			alreadySelecting = true;
			try
			{
				var data = pointer ?? new BaseEventData(this);
				if (this.selected != null) foreach (var h in this.selected.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
				this.selected = selected;
				if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
			}
			finally { alreadySelecting = false; }
		}

		public bool IsPointerOverGameObject() { return false; }
		public bool IsPointerOverGameObject(int pointerId) { return false; }
	}

	public abstract class BaseInputModule : UIBehaviour { }
	public class StandaloneInputModule : BaseInputModule
	{
		public string horizontalAxis = "Horizontal", verticalAxis = "Vertical", submitButton = "Submit", cancelButton = "Cancel";
	}
	public abstract class BaseRaycaster : UIBehaviour { }
	public class PhysicsRaycaster : BaseRaycaster { }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		static Material defaultMaterial;
		public static Material defaultGraphicMaterial { get { return defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default"))); } }

		public Color m_Color = Color.white;
		public Material m_Material;
		public bool raycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; } }
		public virtual Material materialForRendering { get { return material; } }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public int depth { get { return -1; } }

		public virtual void SetAllDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		public virtual void Rebuild(int update) { }

		/// <summary>No tween: the canvas renderer takes the alpha or colour at once.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer?.SetAlpha(alpha); }
		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			var cr = canvasRenderer;
			if (cr == null) return;
			var c = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, cr.GetColor().a);
			cr.SetColor(c);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool fillCenter = true, fillClockwise = true, preserveAspect, useSpriteMesh;
		public int fillOrigin;
		public float m_FillAmount = 1f;
		public float alphaHitTestMinimumThreshold;
		public float pixelsPerUnitMultiplier = 1f;

		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool hasBorder { get { return false; } }
		public override Texture mainTexture { get { return (overrideSprite ?? sprite)?.texture; } }
		public override void SetNativeSize()
		{
			var s = overrideSprite ?? sprite;
			if (s != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
		public override Texture mainTexture { get { return texture; } }
	}

	public class Text : MaskableGraphic
	{
		public string m_Text = "";
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool supportRichText = true, resizeTextForBestFit, alignByGeometry;
		public int resizeTextMinSize = 10, resizeTextMaxSize = 40;
		public float lineSpacing = 1f;
		public HorizontalWrapMode horizontalOverflow;
		public VerticalWrapMode verticalOverflow;

		public Text() { m_Color = new Color(50f / 255f, 50f / 255f, 50f / 255f); }

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		/// <summary>No font metrics: a rough size of 0.6 em a character and one line a line break.</summary>
		public float preferredWidth { get { return m_Text.Split('\n').Max(l => l.Length) * fontSize * 0.6f; } }
		public float preferredHeight { get { return m_Text.Split('\n').Length * fontSize * lineSpacing; } }
	}

	public class Outline : Shadow { }
	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
		public Vector2 effectDistance = new Vector2(1f, -1f);
		public bool useGraphicAlpha = true;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour { }

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
		public ScaleMode uiScaleMode;
		public ScreenMatchMode screenMatchMode;
		public Vector2 referenceResolution = new Vector2(800, 600);
		public float matchWidthOrHeight, scaleFactor = 1f, referencePixelsPerUnit = 100f;
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster { public bool ignoreReversedGraphics = true; }

	// ---- Controls ----

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
					selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
				};
			}
		}
	}

	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		public bool m_Interactable = true;
		public Graphic targetGraphic;
		public Transition transition = Transition.ColorTint;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Navigation navigation = Navigation.defaultNavigation;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

		/// <summary>Interactable, and every CanvasGroup above it (up to one that ignores its parents) lets it be.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
				{
					if (g.enabled && !g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }

		public virtual Selectable FindSelectableOnUp() { return navigation.selectOnUp; }
		public virtual Selectable FindSelectableOnDown() { return navigation.selectOnDown; }
		public virtual Selectable FindSelectableOnLeft() { return navigation.selectOnLeft; }
		public virtual Selectable FindSelectableOnRight() { return navigation.selectOnRight; }
	}

	/// <summary>No pointer: a test or start program clicks it with OnPointerClick or OnSubmit.</summary>
	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None, Fade }
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }

		public Graphic graphic;
		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public ToggleEvent onValueChanged = new ToggleEvent();
		public bool m_IsOn;
		public ToggleGroup m_Group;

		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.toggles.Remove(this);
				m_Group = value;
				if (value != null && !value.toggles.Contains(this)) value.toggles.Add(this);
				if (value != null && m_IsOn) value.NotifyToggleOn(this);
			}
		}

		void Set(bool value, bool send)
		{
			if (m_IsOn == value) return;
			if (!value && m_Group != null && !m_Group.allowSwitchOff && m_Group.toggles.Count(t => t.m_IsOn) <= 1 && IsActive()) return;
			m_IsOn = value;
			if (value && m_Group != null) m_Group.NotifyToggleOn(this, send);
			if (graphic != null) graphic.canvasRenderer?.SetAlpha(value ? 1f : 0f);
			if (send) onValueChanged.Invoke(value);
		}

		protected override void OnEnable() { base.OnEnable(); if (m_Group != null && !m_Group.toggles.Contains(this)) m_Group.toggles.Add(this); }
		protected override void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); base.OnDisable(); }

		void InternalToggle() { if (IsActive() && IsInteractable()) isOn = !isOn; }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		public bool allowSwitchOff;
		[NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();

		internal void NotifyToggleOn(Toggle on, bool send = true)
		{
			foreach (var t in toggles.ToArray()) if (t != on && t.m_IsOn) { if (send) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
		}

		public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return toggles.Where(t => t.isOn); }
		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool old = allowSwitchOff; allowSwitchOff = true;
			foreach (var t in toggles.ToArray()) { if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false); }
			allowSwitchOff = old;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Slider : Selectable
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		public RectTransform fillRect, handleRect;
		public Direction direction;
		public float minValue = 0f, maxValue = 1f;
		public bool wholeNumbers;
		public float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		public float value { get { return Clamp(m_Value); } set { Set(value, true); } }
		public void SetValueWithoutNotify(float input) { Set(input, false); }
		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}

		float Clamp(float v) { v = Mathf.Clamp(v, minValue, maxValue); return wholeNumbers ? Mathf.Round(v) : v; }

		void Set(float input, bool send)
		{
			float v = Clamp(input);
			if (m_Value == v) return;
			m_Value = v;
			if (send) onValueChanged.Invoke(v);
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		public float m_Value, m_Size = 0.2f;
		public int numberOfSteps;
		public ScrollEvent onValueChanged = new ScrollEvent();
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public float value
		{
			get { return m_Value; }
			set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); }
		}
	}

	public class InputField : Selectable, ISubmitHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class EndEditEvent : UnityEvent<string> { }

		public Text textComponent;
		public Graphic placeholder;
		public ContentType contentType;
		public LineType lineType;
		public int characterLimit;
		public bool readOnly;
		public string m_Text = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public SubmitEvent onSubmit = new SubmitEvent();
		[NonSerialized] bool focused;

		/// <summary>The text; setting it (cut to characterLimit) shows it in textComponent and sends onValueChanged.</summary>
		public string text { get { return m_Text; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string input) { SetText(input, false); }
		public bool isFocused { get { return focused; } }

		void SetText(string value, bool send)
		{
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (m_Text == value) return;
			m_Text = value;
			if (textComponent != null) textComponent.text = value;
			if (send) onValueChanged.Invoke(value);
		}

		public void ActivateInputField() { focused = true; }
		public void DeactivateInputField() { if (!focused) return; focused = false; onEndEdit.Invoke(m_Text); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnSubmit(BaseEventData eventData) { onSubmit.Invoke(m_Text); DeactivateInputField(); }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
			public OptionData(Sprite image) { this.image = image; }
			public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
		}

		[Serializable]
		public class OptionDataList
		{
			public List<OptionData> options = new List<OptionData>();
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		public RectTransform template;
		public Text captionText, itemText;
		public Image captionImage, itemImage;
		public OptionDataList m_Options = new OptionDataList();
		public int m_Value;
		public DropdownEvent onValueChanged = new DropdownEvent();
		[NonSerialized] bool expanded;

		public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
		public bool IsExpanded { get { return expanded; } }

		/// <summary>The chosen option's index; setting it clamps to the options, shows it in the caption and sends onValueChanged.</summary>
		public int value { get { return m_Value; } set { Set(value, true); } }
		public void SetValueWithoutNotify(int input) { Set(input, false); }

		void Set(int input, bool send)
		{
			int v = Mathf.Clamp(input, 0, Math.Max(0, options.Count - 1));
			if (m_Value == v || options.Count == 0) { RefreshShownValue(); return; }
			m_Value = v;
			RefreshShownValue();
			if (send) onValueChanged.Invoke(v);
		}

		public void RefreshShownValue()
		{
			var data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
			if (captionText != null) captionText.text = data == null ? "" : data.text ?? "";
			if (captionImage != null) { captionImage.sprite = data?.image; captionImage.enabled = data?.image != null; }
		}

		public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
		public void AddOptions(List<string> options) { AddOptions(options.Select(s => new OptionData(s)).ToList()); }
		public void AddOptions(List<Sprite> options) { AddOptions(options.Select(s => new OptionData(s)).ToList()); }
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

		public void Show() { if (IsActive() && IsInteractable()) expanded = true; }
		public void Hide() { expanded = false; }
		public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
		public virtual void OnSubmit(BaseEventData eventData) { Show(); }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content, viewport;
		public bool horizontal = true, vertical = true, inertia = true;
		public MovementType movementType = MovementType.Elastic;
		public float elasticity = 0.1f, decelerationRate = 0.135f, scrollSensitivity = 1f;
		public Scrollbar horizontalScrollbar, verticalScrollbar;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity;
		public Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		/// <summary>Kept as a value (0 bottom, 1 top); the content is not moved, as there is no layout.</summary>
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
		public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); } }

		public Vector2 normalizedPosition
		{
			get { return m_NormalizedPosition; }
			set
			{
				var v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
				if (v.x == m_NormalizedPosition.x && v.y == m_NormalizedPosition.y) return;
				m_NormalizedPosition = v;
				if (verticalScrollbar != null) verticalScrollbar.value = v.y;
				if (horizontalScrollbar != null) horizontalScrollbar.value = v.x;
				onValueChanged.Invoke(v);
			}
		}

		public void StopMovement() { velocity = Vector2.zero; }
	}

	// ---- Layout (the values are kept; nothing is laid out) ----

	public interface ILayoutElement { }
	public interface ILayoutIgnorer { bool ignoreLayout { get; } }

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		public bool m_IgnoreLayout;
		public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
		public int layoutPriority = 1;
		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutElement
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment;
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true, childForceExpandHeight = true, childControlWidth = true, childControlHeight = true;
		public bool childScaleWidth, childScaleHeight, reverseArrangement;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
		public enum Axis { Horizontal, Vertical }
		public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
		public Vector2 cellSize = new Vector2(100, 100), spacing;
		public Corner startCorner;
		public Axis startAxis;
		public Constraint constraint;
		public int constraintCount = 2;
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit, verticalFit;
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class AspectRatioFitter : UIBehaviour
	{
		public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }
		public AspectMode aspectMode;
		public float aspectRatio = 1f;
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}
}
