// Stand-in for the Unity engine: TextMeshPro text components and font assets (TMPro); the text is kept, not drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft = 0x101, Left = 0x201, Center = 0x202 }

	public abstract class TMP_Asset : ScriptableObject
	{
		public Material material;
	}

	public class TMP_FontAsset : TMP_Asset { }

	/// <summary>Keeps the text and its settings. With no font metrics, preferred sizes are a rough 0.6 em a
	/// character and one line a line break (rich-text tags are not measured).</summary>
	public abstract class TMP_Text : MaskableGraphic
	{
		public string m_text = "";
		public TMP_FontAsset m_fontAsset;
		public Material m_sharedMaterial;
		public float fontSize = 36f;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }

		/// <summary>The font asset; setting it also takes the font's material as the shared material.</summary>
		public TMP_FontAsset font
		{
			get { return m_fontAsset; }
			set { if (m_fontAsset == value) return; m_fontAsset = value; if (value != null) m_sharedMaterial = value.material; }
		}

		public virtual Material fontSharedMaterial
		{
			get { return m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset?.material; }
			set { m_sharedMaterial = value; }
		}

		public override Material material { get { return fontSharedMaterial; } set { fontSharedMaterial = value; } }

		public float preferredWidth { get { return Lines().Max(l => l.Length) * fontSize * 0.6f; } }
		public float preferredHeight { get { return Lines().Length * fontSize * 1.2f; } }

		string[] Lines() { return m_text.Split('\n'); }
	}

	public class TextMeshProUGUI : TMP_Text
	{
		public TextMeshProUGUI() { m_Color = Color.white; }
	}

	/// <summary>The world-space text; drawn by a MeshRenderer in the engine, here nothing.</summary>
	public class TextMeshPro : TMP_Text
	{
		public TextMeshPro() { m_Color = Color.white; }
	}
}
