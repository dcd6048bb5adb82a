using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's button: a Button with a RentenorText label and a notice badge that flags something
/// new behind it.
/// </summary>
public class RentenorButton : Button
{
	[SerializeField]
	private RentenorText rentenorText;
	/// <summary>The badge shown over the button while ShowNotice is on.</summary>
	[SerializeField]
	private GameObject notice;

	/// <summary>The label; the button's own RentenorText child when none is set.</summary>
	public RentenorText RentenorText
	{
		get
		{
			if (rentenorText == null)
			{
				rentenorText = GetComponentInChildren<RentenorText>(true);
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
}
