/*
 * Runs the screen shown before a run starts. On entry it refreshes the score, clears some quest
 * progress, may show a popup announcing newly released heroes, and shows or hides the prize
 * machine, KTPlay and leaderboard areas. The score text is also kept current through a SaveManager
 * sync event, subscribed in Awake and removed in OnDestroy. StartClick moves to gameplay and sends
 * analytics events. Escape closes the hero popup if it is showing; otherwise it asks whether to
 * quit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class StartOfRunInterfaceScreen : InterfaceScreen 
{
	[SerializeField] private CanvasGroup newHeroesPopup;
	[SerializeField] private Transform heroesContainer;
	[SerializeField] private TransformUIContainer heroContainerPrefab;
	[SerializeField] private CanvasGroup prizeMachineContainer;
	[SerializeField] private CanvasGroup ktplayContainer;
	[SerializeField] private CanvasGroup leaderboardContainer;
	[SerializeField] private RentenorText rentenorScoreText;
	[SerializeField] private RentenorButton selectButton;
	[SerializeField] private RentenorButton ktplayButton;

    protected override void Awake()
    {
        // Paired with the unsubscribe in OnDestroy, so that a destroyed screen is not left
        // registered as a handler on SaveManager.
        SaveManager.Instance.onSyncDataUpdate += UpdateScore;
    }

    private void OnDestroy()
    {
        SaveManager.Instance.onSyncDataUpdate -= UpdateScore;
    }

    /// <summary>
    /// StartupManager is reset on every entry. Quest progress is cleared only in play mode:
    /// progress that clears on death or on a door, plus progress of the DefeatMonsterNotSame event.
    /// </summary>
    public override void PrepareToEnter(InterfaceScreen previousScreen)
    {
        base.PrepareToEnter(previousScreen);

        StartupManager.instance.Reset();

        if (Application.isPlaying)
        {
            QuestsManager.ClearQuestsProgress(QuestClearType.ClearAfterDie, QuestEventType.Unknown);
            QuestsManager.ClearQuestsProgress(QuestClearType.ClearAfterDoor, QuestEventType.Unknown);
            QuestsManager.ClearQuestsProgress(QuestClearType.None, QuestEventType.DefeatMonsterNotSame);
        }
    }

    public override void Enter()
    {
        base.Enter();

        if (!Application.isPlaying)
            return;

        // Adding string.Empty turns the numeric score into text.
        rentenorScoreText.UnlocalizedTitle = SaveManager.Instance.GetRentenorScore() + string.Empty;

        //Show any new showable heroes
        List<Player> newHeroesToAnnounce = ResourcesManager.GetAllPlayers().Where(x => 
                x.announceOnRelease &&
                !SaveManager.Instance.IsHeroUnlocked(x) &&
                !SaveManager.Instance.IsHeroAnnounced(x)).ToList();

        // A hero qualifies if it is flagged announceOnRelease and is neither unlocked nor already
        // announced. The popup is not shown while the tutorial is in progress, so those heroes
        // stay unannounced for a later entry.
        if (newHeroesToAnnounce.Count > 0 && !TutorialManager.IsTutorialInProgress)
        {
            Debug.Log("Announcing " + newHeroesToAnnounce.Count + " heroes!");

            // At most six heroes are shown and marked announced. Any others stay unannounced, so
            // they qualify again the next time Enter runs.
            for (int i = 0; i < newHeroesToAnnounce.Count && i < 6; i++)
            {
                SaveManager.Instance.SetHeroAnnounced(newHeroesToAnnounce[i]);
                var hero = ResourcesManager.InstantiatePoolable<Player>(newHeroesToAnnounce[i], 
                    null, 
                    false, 
                    false, 
                    false,
                    "UI");
                
                hero.isDummy = true;

                var uiContainer = DalritoHelper.Instantiate<TransformUIContainer>(heroContainerPrefab, heroesContainer);

                // The scale choice uses the full candidate count, not the number shown: with seven
                // candidates only six appear, but they use Fit. The last argument grows by 45 for
                // each hero: 45, 90, 135 and so on.
                uiContainer.AttachChild(hero.transform,
                                        newHeroesToAnnounce.Count <= 4 ? TransformUIScale.Medium : TransformUIScale.Fit,
                                        true,
                                        (i + 1) * 45f);
            }

			InterfaceManager.Instance.RestartOverlay.TransitionOut();

			newHeroesPopup.SetVisibleAndInteractable(true, DalritoHelper.LayoutElementAction.NoAction);
            newHeroesPopup.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Enter(this));
        }
        else
            newHeroesPopup.SetVisibleAndInteractable(false, DalritoHelper.LayoutElementAction.NoAction);

        // The prize machine is hidden during the tutorial. Its twinkle only runs while the player
        // can afford to unlock a character.
        prizeMachineContainer.SetVisibleAndInteractable(!TutorialManager.IsTutorialInProgress, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);

		TwinkleButton prizeMachineTwinkleButton = prizeMachineContainer.GetComponentInChildren<TwinkleButton>();
		if (prizeMachineTwinkleButton != null)
		{
			if(SaveManager.Instance.CanAffordToUnlockCharacter)
				prizeMachineTwinkleButton.StartTwinkle();
			else
				prizeMachineTwinkleButton.StopTwinkle();
		}
        
        selectButton.ShowNotice = SaveManager.Instance.IsAnyHeroNeedNotice(CharacterPlayState.InfoUpdated);

        ktplayContainer.SetVisibleAndInteractable(Yodo1Manager.Instance.KTPlayEnabled(), DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
        leaderboardContainer.SetVisibleAndInteractable(Yodo1Manager.Instance.LeaderboardSupport, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
    }

    /// <summary>
    /// An alpha of zero means the hero popup is not showing. In-game push is tried only then, and
    /// the social reward also requires that no tutorial is in progress.
    /// </summary>
    protected override void AfterEnterTransitionCompleted()
    {
        if (newHeroesPopup.alpha == 0)
        {
            InterfaceManager.Instance.TryShowInGamePush();
            if (!TutorialManager.IsTutorialInProgress)
                Yodo1Manager.Instance.SocialRewardApply();
        }
    }

    protected override void AfterExitTransitionCompleted()
    {
        base.AfterExitTransitionCompleted();
    }

    /// <summary>
    /// The exit animations start first. After 0.6 seconds the heroes are cleaned up and the popup
    /// is hidden, which gives the animations time to play.
    /// </summary>
    public void CloseAndCleanNewHeroesPopup()
    {
        newHeroesPopup.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Exit(this));
        CoAnimator.Callback(() =>
            {
                CleanHeroesContainer();
                newHeroesPopup.SetVisibleAndInteractable(false, DalritoHelper.LayoutElementAction.NoAction);
            }, 0.6f);
    }

    private void CleanHeroesContainer()
    {
        // Each container releases its attached hero before the containers themselves are
        // destroyed.
        heroesContainer.GetComponentsInChildren<TransformUIContainer>().ForEach(x => x.DestroyChild());
        heroesContainer.DestroyChildren();
    }

    void Update()
    {
        // In the editor only, Input.GetButton is true on every frame the button is held, so
        // StartClick is called on each of those frames.
        if (Application.isEditor)
            if (Input.GetButton("Action") || Input.GetButton("Start"))
                StartClick();

        ktplayButton.ShowNotice = Yodo1Manager.Instance.KTPlayHasNewMessage;
    }

    public void StartClick()
    {
        InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Gameplay);

        // Clears the current hero's play state to None before the run begins.
        SaveManager.Instance.SetHeroPlayState(PlayerManager.Instance.CurrentPlayer, CharacterPlayState.None);

        if (TutorialManager.IsTutorialInProgress)
        {
            if (TutorialManager.CurrentStage == TutorialStage.KnightTutorial)
                Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialStart1);
            else if (TutorialManager.CurrentStage == TutorialStage.ArcherTutorial)
                Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialStart2);
        }

        // Strips the prefix from the localization ID for analytics, e.g. "player_x" is sent as
        // "x".
        string heroName = PlayerManager.Instance.CurrentPlayer.localizationID.Replace("player_", string.Empty);
        Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventHeroUse, heroName);
        Yodo1Manager.Instance.AnalyticsMission(1, AnalyticsMissionStatus.MissionBegin);
    }

    public void LeaderboardButtonClicked()
    {
        CollusionManager.Instance.ShowLeaderboards();
    }

    public void KTPlayButtonClicked()
    {
        Yodo1Manager.Instance.KTPlayShow();
        if (!Yodo1Manager.Instance.KTPlayIsSignedIn())
            Yodo1Manager.Instance.KTPlayLogin();
    }

    /// <summary>
    /// Escape first closes an open hero popup. Otherwise, confirming the localized "end_run" dialog
    /// quits the application and then hides the dialog.
    /// </summary>
    public override void HandleEscape()
    {
        if (newHeroesPopup.alpha > 0)
            CloseAndCleanNewHeroesPopup();
        else
            InterfaceManager.Instance.ShowConfirmDialog(InterfaceManager.Instance.GetLocalizedString("end_run"), 
                () =>
                {
                    Application.Quit();
                    InterfaceManager.Instance.HideDialog();
                });
    }

    /// <summary>
    /// Handler for SaveManager's sync event; it sets the same text that Enter sets.
    /// </summary>
    public void UpdateScore()
    {
        rentenorScoreText.UnlocalizedTitle = SaveManager.Instance.GetRentenorScore() + string.Empty;
    }
}
