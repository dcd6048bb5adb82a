// Stand-in for the Unity engine: TextMeshPro text components and font assets (TMPro); the text is kept, not drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions
	{
		TopLeft = 0x101, Top = 0x102, TopRight = 0x104, TopJustified = 0x108, TopFlush = 0x110, TopGeoAligned = 0x120,
		Left = 0x201, Center = 0x202, Right = 0x204, Justified = 0x208, Flush = 0x210, CenterGeoAligned = 0x220,
		BottomLeft = 0x401, Bottom = 0x402, BottomRight = 0x404, BottomJustified = 0x408, BottomFlush = 0x410, BottomGeoAligned = 0x420,
		BaselineLeft = 0x801, Baseline = 0x802, BaselineRight = 0x804, BaselineJustified = 0x808, BaselineFlush = 0x810, BaselineGeoAligned = 0x820,
		MidlineLeft = 0x1001, Midline = 0x1002, MidlineRight = 0x1004, MidlineJustified = 0x1008, MidlineFlush = 0x1010, MidlineGeoAligned = 0x1020,
		CaplineLeft = 0x2001, Capline = 0x2002, CaplineRight = 0x2004, CaplineJustified = 0x2008, CaplineFlush = 0x2010, CaplineGeoAligned = 0x2020,
		Converted = 0xFFFF
	}

	[Flags]
	public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

	public enum TextOverflowModes { Overflow = 0, Ellipsis = 1, Masking = 2, Truncate = 3, ScrollRect = 4, Page = 5, Linked = 6 }

	public abstract class TMP_Asset : ScriptableObject
	{
		public Material material;
	}

	public class TMP_FontAsset : TMP_Asset
	{
		public List<TMP_FontAsset> fallbackFontAssetTable = new List<TMP_FontAsset>();
		public Font sourceFontFile;
	}

	public class TMP_SpriteAsset : TMP_Asset { }

	/// <summary>Keeps the text and its settings. With no font metrics, preferred sizes are a rough 0.6 em a
	/// character and one line a line break (rich-text tags are not measured).</summary>
	public abstract class TMP_Text : MaskableGraphic
	{
		public string m_text = "";
		public TMP_FontAsset m_fontAsset;
		public Material m_sharedMaterial;
		public float fontSize = 36f, fontSizeMin = 18f, fontSizeMax = 72f;
		public bool enableAutoSizing, richText = true, enableWordWrapping = true, isRightToLeftText, autoSizeTextContainer;
		public FontStyles fontStyle;
		public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
		public TextOverflowModes overflowMode;
		public float characterSpacing, wordSpacing, lineSpacing, paragraphSpacing;
		public TMP_SpriteAsset spriteAsset;
		public int maxVisibleCharacters = 99999, maxVisibleLines = 99999, pageToDisplay = 1;

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }
		public void SetText(string text) { this.text = text; }
		public void SetText(string format, float arg0) { text = format.Replace("{0}", arg0.ToString()); }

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

		public virtual Material fontMaterial { get { return fontSharedMaterial; } set { fontSharedMaterial = value; } }
		public override Material material { get { return fontSharedMaterial; } set { fontSharedMaterial = value; } }

		public float preferredWidth { get { return Lines().Max(l => l.Length) * fontSize * 0.6f; } }
		public float preferredHeight { get { return Lines().Length * fontSize * 1.2f; } }
		public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }
		public Vector2 GetPreferredValues(string text) { var old = m_text; m_text = text ?? ""; var v = GetPreferredValues(); m_text = old; return v; }

		string[] Lines() { return m_text.Split('\n'); }

		public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }
		public virtual void UpdateMeshPadding() { }
		public string GetParsedText() { return m_text; }
	}

	public class TextMeshProUGUI : TMP_Text
	{
		public TextMeshProUGUI() { m_Color = Color.white; }
	}

	/// <summary>The world-space text; drawn by a MeshRenderer in the engine, here nothing.</summary>
	public class TextMeshPro : TMP_Text
	{
		public TextMeshPro() { m_Color = Color.white; }
		public int sortingOrder;
	}
}
