using UnityEngine;

/// <summary>
/// The quests screen: a QuestPanel for each quest of the current set, made from the panel prefab
/// when the screen is entered and removed once it has left. Each panel animates from the
/// start-of-run progress to the current one and pays the keys due, one after another.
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
		float offset = 0f;
		foreach (Quest quest in QuestsManager.CurrentQuests)
		{
			QuestPanel panel = questPanelPrefab.Instantiate(panelContainer);
			panel.SetQuest(quest, true);
			AnimateAndReward(panel, offset);
			offset += 0.5f;
		}
	}

	/// <summary>
	/// The panel pays one key at the end of its animation; while more are due, it animates again
	/// and pays the next, as long as it is shown.
	/// </summary>
	void AnimateAndReward(QuestPanel panel, float offset)
	{
		if (panel != null && panel.AnimateAndReward(offset, rewardPlayer: true) && panel.quest.keyReward > 1)
		{
			CoAnimator.Callback(() => AnimateAndReward(panel, 0f), offset + 1.5f);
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
