using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's button: a Button with a RentenorText label, an icon and a notice badge that flags
/// something new behind it. A button made from code (new GameObject with this component) makes its
/// own label and icon on first use.
/// </summary>
[RequireComponent(typeof(RectTransform), typeof(LayoutElement))]
public class RentenorButton : Button
{
	[SerializeField]
	private RentenorText rentenorText;
	/// <summary>The badge shown over the button while ShowNotice is on.</summary>
	[SerializeField]
	private GameObject notice;
	[SerializeField]
	private Image icon;
	/// <summary>The label's font size for each RentenorTextSize, Small first.</summary>
	[SerializeField]
	private float[] textSizes = new float[] { 24f, 32f, 40f };

	private RentenorTextSize textSize = RentenorTextSize.Normal;
	private bool transparent;
	private bool darkColorForTransparent;

	/// <summary>The label; the button's own RentenorText child when none is set.</summary>
	public RentenorText RentenorText
	{
		get
		{
			if (rentenorText == null)
			{
				rentenorText = GetComponentInChildren<RentenorText>(true) ?? AddPart<RentenorText>("Text");
			}
			return rentenorText;
		}
	}

	/// <summary>The label shown as given, without localization.</summary>
	public string UnlocalizedTitle
	{
		get { return RentenorText.UnlocalizedTitle; }
		set { RentenorText.UnlocalizedTitle = value; }
	}

	public string LocalizationID
	{
		get { return RentenorText.LocalizationID; }
		set { RentenorText.LocalizationID = value; }
	}

	public bool ShowNotice
	{
		get { return notice != null && notice.activeSelf; }
		set
		{
			if (notice != null)
			{
				notice.SetActive(value);
			}
		}
	}

	/// <summary>The icon beside the label; null hides it.</summary>
	public Sprite IconSprite
	{
		get { return icon != null ? icon.sprite : null; }
		set
		{
			if (icon == null)
			{
				icon = AddPart<Image>("Icon");
			}
			icon.sprite = value;
			icon.enabled = value != null;
		}
	}

	public RentenorTextSize TextSize
	{
		get { return textSize; }
		set
		{
			textSize = value;
			RentenorText.TextMesh.fontSize = textSizes[(int)value];
		}
	}

	/// <summary>Without its background graphic; the label is then white, or dark with DarkColorForTransparent.</summary>
	public bool Transparent
	{
		get { return transparent; }
		set
		{
			transparent = value;
			if (targetGraphic != null)
			{
				targetGraphic.enabled = !value;
			}
			RefreshLabelColor();
		}
	}

	public bool DarkColorForTransparent
	{
		get { return darkColorForTransparent; }
		set
		{
			darkColorForTransparent = value;
			RefreshLabelColor();
		}
	}

	/// <summary>Hides the button (and so it cannot be pressed) while set.</summary>
	public bool disabledAndHidden
	{
		get { return !gameObject.activeSelf; }
		set { gameObject.SetActive(!value); }
	}

	public LayoutElement layoutElement
	{
		get { return GetComponent<LayoutElement>(); }
	}

	public RectTransform rectTransform
	{
		get { return (RectTransform)transform; }
	}

	protected override void Awake()
	{
		base.Awake();
		// Every press plays the interface's button sound.
		onClick.AddListener(() => InterfaceSoundsList.Instance.buttonPressed.Play());
	}

	void RefreshLabelColor()
	{
		RentenorText.TextMesh.color = transparent && darkColorForTransparent ? Color.black : Color.white;
	}

	T AddPart<T>(string partName) where T : Component
	{
		return new GameObject(partName, typeof(T)).GetComponent<T>().AttachTo(this);
	}
}
