/*
 * Celebrates a hero reaching a new level. SetHero spawns a pooled dummy copy, and Enter places it
 * in a fresh UI container, shows the button group that fits the game state and describes the
 * reward for the hero's saved level. A costume reward also updates the saved costume index and
 * refreshes the hero's meshes, including the live player when it is the same hero during a run.
 * SetHero must come before Enter. After exit the dummy returns to the pool, so each visit needs a
 * new SetHero call.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class LevelUpInterfaceScreen : InterfaceScreen
{
    [SerializeField, Header("Level Up Screen")]
    private Transform _heroContainer;
    [SerializeField]
    private RentenorText _levelText;
    [SerializeField]
    private RentenorText _upgradeText;
    [SerializeField]
    private Image _upgradeImage;
    [SerializeField]
    private ParticleSystem confetti;
    [SerializeField]
    private RentenorButton heroSelectButton;
    [SerializeField]
    private RentenorButton ticketButton;
    [SerializeField]
    private CanvasGroup normalButtonsGroup;
    [SerializeField]
    private CanvasGroup gameButtonsGroup;

    /// <summary>
    /// Container holding the displayed hero. Its child is destroyed on the next Enter before a new
    /// container is made.
    /// </summary>
    private TransformUIContainer heroTransformContainer;
    private Player hero;

    public void SetHero(Player hero)
    {
        this.hero = ResourcesManager.InstantiatePoolable<Player>(hero, null, false, false, false);
		this.hero.isDummy = true;
    }
    public override void Enter()
    {
        base.Enter();

        confetti.Play();
        InterfaceSoundsList.Instance.newHeroUnlocked.Play();
        // Confetti and sound play in the editor too. There only the normal buttons are shown and
        // nothing else is set up.
        if (!Application.isPlaying)
        {
            normalButtonsGroup.SetVisibleAndInteractable(true);
            gameButtonsGroup.SetVisibleAndInteractable(false);
            return;
        }

        if (heroTransformContainer != null)
        {
            heroTransformContainer.DestroyChild();
        }
        _heroContainer.DestroyChildren();
        // The hero's local transform is reset at the end of the frame, after AttachChild below has
        // parented it.
        CoAnimator.CallbackAtEndOfFrame(() => { hero.transform.ResetLocal(true); });

        heroTransformContainer = InterfaceManager.Instance.GetNewTransformUIContainer().AttachTo(_heroContainer, true, true, true);
        heroTransformContainer.AttachChild(hero.transform, TransformUIScale.Large, true);
        normalButtonsGroup.SetVisibleAndInteractable(false);
        gameButtonsGroup.SetVisibleAndInteractable(false);
        // During a run only the game buttons appear. Otherwise the normal buttons appear and the
        // hero becomes the saved selected player.
        if (InterfaceManager.Instance.currentState == InterfaceState.Running)
        {
            gameButtonsGroup.SetVisibleAndInteractable(true);
        }
        else
        {
            normalButtonsGroup.SetVisibleAndInteractable(true);
            SaveManager.Instance.SetSelectedPlayer(hero.id);

            bool isTicketInterstitialAdLoaded = Yodo1Manager.Instance.IsTicketInterstitialAdLoaded();
            ticketButton.disabledAndHidden = !isTicketInterstitialAdLoaded;
            if (isTicketInterstitialAdLoaded)
            {
                Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventShowTicketAd, "LevelUp");
                TwinkleButton twinkle = ticketButton.GetComponent<TwinkleButton>();
                if (twinkle)
                {
                    twinkle.StartTwinkle();
                }
            }

            heroSelectButton.ShowNotice = SaveManager.Instance.IsAnyHeroNeedNotice(CharacterPlayState.InfoUpdated);
           
        }

        int heroLevel = SaveManager.Instance.GetHeroLevel(hero);
            // Reaching level 2 advances the StrongerCompanion achievement.
            if (heroLevel == 2)
            {
                Yodo1Manager.Instance.UnlockAchievementStep(AchievementType.StrongerCompanion, -1);
            }
            LevelUpRewardInfo rewardInfo = GetRewardInfo(hero);
            _levelText.UnlocalizedTitle = "" + heroLevel;
            _upgradeImage.sprite = rewardInfo.Icon;
			if(rewardInfo.RewardType == LevelUpRewardType.Costume){
				_upgradeText.LocalizationID = rewardInfo.GetLocalizationID();
				// Counts the levels from 1 to the current one whose reward is a costume. At level
				// 5, with costume rewards at levels 3 and 5, the index is 2.
				int costumeIndex = Enumerable.Range(1, SaveManager.Instance.GetHeroLevel(hero)).Sum(x => hero.GetLevelUpReward(x) == LevelUpRewardType.Costume ? 1 : 0);
				Debug.Log("unlocked costume, setting new costume index to " + costumeIndex);
				SaveManager.Instance.SetHeroCostumeIndex(hero, costumeIndex);
				hero.RefreshMeshAnimators();
                // During a run the player in play is refreshed too when it is the same hero, so
                // the new costume shows there as well.
                if (InterfaceManager.Instance.currentState == InterfaceState.Running &&
                    hero.id == PlayerManager.Instance.CurrentPlayer.id)
                {
                    Player player = PlayerManager.Instance.CurrentPlayer;
                    if(player != null)
                        player.RefreshMeshAnimators();
                }
            }
            else
            {
                // A Beatback reward reads as achieved and any other reward as improved, with the
                // reward's localized name put into the text.
                switch (rewardInfo.RewardType)
                {
                    case LevelUpRewardType.Beatback:
                        _upgradeText.LocalizationID = "achieved";
                        break;
                    default:
                        _upgradeText.LocalizationID = "improved";
                        break;
                }

                _upgradeText.ReplaceNumber100 = InterfaceManager.Instance.GetLocalizedString(rewardInfo.GetLocalizationID());
            }
            switch (rewardInfo.RewardType)
            {
                // An Unknown reward only logs a warning. The screen is still shown.
                case LevelUpRewardType.Unknown:
                    Debug.LogWarning("Unknown level up reward type for " + hero + " at level " + heroLevel);
                    break;
            }
    }
    private LevelUpRewardInfo GetRewardInfo(Player hero)
    {
        // Uses the reward for the hero's saved level. First throws when rewardInfos has no entry
        // of that type.
        LevelUpRewardType rewardType = hero.GetLevelUpReward(SaveManager.Instance.GetHeroLevel(hero));
        return InterfaceManager.Instance.rewardInfos.First(x => x.RewardType == rewardType);
    }

    public void HeroSelectClicked()
    {
        InterfaceManager.Instance.TransitionToCharacterSelectWithNewCharacter(hero);
    }

    public void ShowTicketAd()
    {
        Yodo1Manager.Instance.ShowTicketInterstitialAd();
        ticketButton.disabledAndHidden = true;
    }

    protected override void AfterExitTransitionCompleted()
    {
        if (hero != null)
        {
            hero.BecomePoolableAndDisableComponents();
            hero = null;
        }
    }

    public override void HandleEscape()
    {
        // Back follows whichever button group is visible: GameOverActions for the normal group,
        // Gameplay for the game group, and nothing when neither shows.
        if (normalButtonsGroup.alpha > 0)
        {
            InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.GameOverActions);
        }
        else if(gameButtonsGroup.alpha > 0)
        {
            InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Gameplay);
        }
    }
}
