// Stand-in for the Unity engine: the UI (UnityEngine.UI graphics, controls and layout), UnityEvent and the EventSystem; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class Font : Object
	{
		public Material material;
		public int fontSize;
		public Font() { }
		public Font(string name) { this.name = name; }
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] List<Delegate> listeners;

		internal List<Delegate> Listeners { get { return listeners ?? (listeners = new List<Delegate>()); } }

		protected void Add(Delegate d) { if (d != null) Listeners.Add(d); }

		/// <summary>Calls the listeners, as the engine does; an exception is logged.</summary>
		protected void InvokeAll(object[] args, Action<Delegate> call)
		{
			foreach (var d in Listeners.ToArray())
			{
				try { call(d); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void Invoke() { InvokeAll(new object[0], d => ((UnityAction)d)()); }
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { InvokeAll(new object[] { arg0 }, d => ((UnityAction<T0>)d)(arg0)); }
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnRectTransformDimensionsChange() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
		public EventSystem eventSystem { get; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public InputButton button { get; set; }
	}

	/// <summary>There is no input: it only keeps which object is selected. <c>current</c> is the last one enabled.</summary>
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		[NonSerialized] GameObject selected;

		/// <summary>
		/// The getter gives the last system enabled. The setter moves any system to the end, even a
		/// disabled one. Unity instead gives the first system in its list and ignores a system that
		/// is not in it.
		/// </summary>
		public static EventSystem current { get { return systems.Count == 0 ? null : systems[systems.Count - 1]; } set { if (value != null) { systems.Remove(value); systems.Add(value); } } }

		public bool alreadySelecting { get; private set; }

		void OnEnable() { systems.Remove(this); systems.Add(this); }
		void OnDisable() { systems.Remove(this); }

		/// <summary>Selects the object, sending OnDeselect to the old one's handlers and OnSelect to the new one's.</summary>
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer = null)
		{
			if (alreadySelecting) { Debug.LogError("Attempting to select " + selected + " while already selecting an object."); return; }
			if (selected == this.selected) return;
			alreadySelecting = true;
			try
			{
				var data = pointer ?? new BaseEventData(this);
				// Events go to every handler component, enabled or not, whereas Unity's
				// ExecuteEvents skips behaviours that are not active and enabled.
				if (this.selected != null) foreach (var h in this.selected.GetComponents<IDeselectHandler>()) h.OnDeselect(data);
				this.selected = selected;
				if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(data);
			}
			finally { alreadySelecting = false; }
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		static Material defaultMaterial;

		public Color m_Color = Color.white;
		public Material m_Material;
		public bool raycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("UI/Default"))); } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Text : MaskableGraphic
	{
		public string m_Text = "";
		public Font font;
		public int fontSize = 14;

		public Text() { m_Color = new Color(50f / 255f, 50f / 255f, 50f / 255f); }

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	// ---- Controls ----

	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		public bool m_Interactable = true;
		public Graphic targetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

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

		/// <summary>
		/// These bodies are empty here, while Unity's Selectable uses them to switch the control's
		/// transition state on selection.
		/// </summary>
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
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
			// A null eventData counts as a left click here, so a caller can click with
			// OnPointerClick(null). Unity reads eventData.button and would throw.
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class InputField : Selectable
	{
		public string m_Text = "";
		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		[Serializable]
		public class OptionDataList
		{
			public List<OptionData> options = new List<OptionData>();
		}

		public Text captionText;
		public OptionDataList m_Options = new OptionDataList();
		public int m_Value;

		public List<OptionData> options { get { return m_Options.options; } }

		/// <summary>The chosen option's index.</summary>
		public int value { get { return m_Value; } set { m_Value = value; RefreshShownValue(); } }

		public void RefreshShownValue()
		{
			// The index is clamped only for what is shown, because the value setter stores any
			// index. For example, setting value to 5 with three options keeps 5 and shows option
			// 2, whereas Unity's setter clamps the stored value itself.
			var data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : null;
			if (captionText != null) captionText.text = data == null ? "" : data.text ?? "";
		}

		public void AddOptions(List<string> options) { this.options.AddRange(options.Select(s => new OptionData(s))); RefreshShownValue(); }
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		public Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		/// <summary>Kept as a value (0 bottom, 1 top); the content is not moved, as there is no layout.</summary>
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { m_NormalizedPosition = new Vector2(m_NormalizedPosition.x, Mathf.Clamp01(value)); } }
	}

	// ---- Layout (the values are kept; nothing is laid out) ----

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		public bool m_IgnoreLayout;
		public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1, flexibleWidth = -1, flexibleHeight = -1;
		public int layoutPriority = 1;
		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
	}
}
