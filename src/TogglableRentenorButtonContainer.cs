using UnityEngine;

/// <summary>
/// Holds a list of TogglableRentenorButtons, of which one at a time is selected.
/// </summary>
public class TogglableRentenorButtonContainer : MonoBehaviour
{
	/// <summary>Selects the button and unselects every other one under the container.</summary>
	public void SetSelected(TogglableRentenorButton button)
	{
		foreach (TogglableRentenorButton child in GetComponentsInChildren<TogglableRentenorButton>(true))
		{
			child.Selected = child == button;
		}
	}
}
