using UnityEngine;

/// <summary>
/// A part of a screen that is not shown while the tutorial runs. The screen calls Enter each time
/// it enters; the part hides through its canvas group (not by deactivating, so the screen still
/// finds it on the next entry) and takes no room in the layout while hidden.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class HideDuringTutorial : MonoBehaviour
{
	public void Enter()
	{
		GetComponent<CanvasGroup>().SetVisibleAndInteractable(!TutorialManager.IsTutorialInProgress, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
	}
}
