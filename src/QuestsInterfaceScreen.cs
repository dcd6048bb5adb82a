using UnityEngine;

/// <summary>
/// The quests screen: a QuestPanel for each quest of the current set, made from the panel prefab
/// when the screen is entered and removed once it has left.
/// </summary>
public class QuestsInterfaceScreen : InterfaceScreen
{
	[SerializeField]
	private QuestPanel questPanelPrefab;
	[SerializeField]
	private Transform panelContainer;

	public override void Enter()
	{
		base.Enter();
		panelContainer.DestroyChildren();
		foreach (Quest quest in QuestsManager.CurrentQuests)
		{
			QuestPanel panel = questPanelPrefab.Instantiate(panelContainer);
			panel.SetQuest(quest, true);
		}
	}

	protected override void AfterExitTransitionCompleted()
	{
		base.AfterExitTransitionCompleted();
		panelContainer.DestroyChildren();
	}

	public override void HandleEscape()
	{
		InterfaceManager.Instance.TransitionBackToPreviousScreen();
	}
}
