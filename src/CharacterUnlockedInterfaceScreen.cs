using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

/// <summary>
/// This Character Unlocked Interface Screen shows a hero that has just been unlocked. If the hero was already
/// unlocked, the duplicate is turned into experience for that hero.
/// </summary>
public class CharacterUnlockedInterfaceScreen : InterfaceScreen
{
	[Header("Character Unlock Screen")]

	[SerializeField]
	private CanvasGroup titleGroup;
	[SerializeField]
	private RentenorText title;

	[SerializeField]
	private RentenorText heroName;
	[SerializeField]
	private RentenorText description;
	[SerializeField]
	private CanvasGroup descriptionGroup;

	[SerializeField]
	private Transform heroPrefabContainer;
	[SerializeField]
	private ParticleSystem[] unlockParticles;

	[SerializeField]
	private CanvasGroup prizeMachineButton;

	[SerializeField]
	private RectTransform buttonsContainer;
	[SerializeField]
	private RectTransform titleContainer;
	[SerializeField]
	private RectTransform heroContainer;

	[SerializeField]
	private RentenorButton heroSelectButton;
	[SerializeField]
	private RentenorText experienceToGoText;

	[Header("Experience Bar")]

	[SerializeField]
	private CanvasGroup _experienceGroup;
	[SerializeField]
	private RentenorText _levelText;
	[SerializeField]
	private RentenorText _experienceText;
	[SerializeField]
	private ProgressBar _oldExperienceBar;
	[SerializeField]
	private ProgressBar _newExperienceBar;
    [SerializeField]
    private Transform experienceSpawn;
    [SerializeField]
    private Transform _experienceDestinationA;
    [SerializeField]
    private Transform _experienceDestinationB;
    [SerializeField]
    private Image _experienceBarProgressImage;

	[Header("Actions")]
	[SerializeField]
	private CanvasGroup normalButtonsGroup;
	[SerializeField]
	private CanvasGroup levelUpButtonsGroup;
	[SerializeField]
	private CanvasGroup gameButtonsGroup;

	#region Runtime Variables

	private Player hero;
	private bool heroIsNew = false;

	#endregion

	/// <summary>
	/// Needs PrepareToDisplayPlayer first, since hero and heroIsNew are read here. For a duplicate,
	/// the experience is added and saved during Enter itself, so the screen should be entered once
	/// per duplicate unlock.
	/// </summary>
	public override void Enter()
	{
		base.Enter();

		heroPrefabContainer.gameObject.SetActive(true);
		DalritoHelper.SetLayerRecursively(heroPrefabContainer, LayerMask.NameToLayer("UI"));
		experienceToGoText.gameObject.SetActive(false);
		InterfaceSoundsList.Instance.heroBoxExplode.Play();

        // The steps above also run outside play mode. Everything below touches save data, managers
        // and timed callbacks, so only play mode reaches it.
        if (!Application.isPlaying) { return; }

        if (!TutorialManager.IsTutorialInProgress)
        {
            TwinkleButton twinkleButton = prizeMachineButton.GetComponentInChildren<TwinkleButton>();
            if (twinkleButton != null)
            {
                if (SaveManager.Instance.CanAffordToUnlockCharacter)
                {
                    twinkleButton.StartTwinkle();
                }
                else
                {
                    twinkleButton.StopTwinkle();
                }
            }
        }

        // Small delay to wait for the character to animate in before rotating
        CoAnimator.Callback(() => { hero.transform.localRotation = Quaternion.identity; }, 0.1f, true);

        // All three button groups are hidden first so that exactly one is shown by the branches
        // below. The level-up path later replaces whichever was chosen.
        DalritoHelper.SetVisibleAndInteractable(normalButtonsGroup, false, DalritoHelper.LayoutElementAction.NoAction);
		DalritoHelper.SetVisibleAndInteractable(gameButtonsGroup, false, DalritoHelper.LayoutElementAction.NoAction);
		DalritoHelper.SetVisibleAndInteractable(levelUpButtonsGroup, false, DalritoHelper.LayoutElementAction.NoAction);
		DalritoHelper.SetVisibleAndInteractable(titleGroup, true, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);

		// Running means the screen opened over a game in progress, so the game buttons are shown
		// instead of the normal actions.
		if (InterfaceManager.Instance.currentState == InterfaceState.Running)
		{
			DalritoHelper.SetVisibleAndInteractable(gameButtonsGroup, true, DalritoHelper.LayoutElementAction.NoAction);
		}
		else
		{
			DalritoHelper.SetVisibleAndInteractable(normalButtonsGroup, true, DalritoHelper.LayoutElementAction.NoAction);

			heroSelectButton.ShowNotice = SaveManager.Instance.IsAnyHeroNeedNotice(CharacterPlayState.InfoUpdated);
		}

		// A new hero shows the title and particles with no experience bar. A duplicate hides the
		// title and shows the bar instead.
		if (heroIsNew)
		{
			title.LocalizationID = "character_unlocked_title";


			InterfaceSoundsList.Instance.newHeroUnlocked.Play();
			DalritoHelper.SetVisibleAndInteractable(_experienceGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
			if (InterfaceManager.Instance.currentState != InterfaceState.Running)
			{
				// pick first character to spawn for our hero editor
				SaveManager.Instance.SetSelectedPlayer(hero.id);
			}

			foreach (ParticleSystem particles in unlockParticles)
			{
				particles.Play();
			}

		}
		else
		{
			DalritoHelper.SetVisibleAndInteractable(titleGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
			InterfaceSoundsList.Instance.oldHeroUnlocked.Play();
			DalritoHelper.SetVisibleAndInteractable(_experienceGroup, true, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);

			// Level and experience are read before AddExperienceToHero so the old bar and the
			// starting text show the state before the duplicate.
			int currentLevel = SaveManager.Instance.GetHeroLevel(hero);
			int currentExperience = SaveManager.Instance.GetHeroExperience(hero);
			int experienceToGo = PlayerManager.Instance.GetExperienceToLevelUp(currentLevel);

			_levelText.LocalizationID = "level_number";
			_levelText.ReplaceNumber100 = currentLevel + string.Empty;

			// Set up the add exp animation
			float animationDuration = 2f;
			int experienceToAdd = PlayerManager.Instance.GetExperienceToAddFromDuplicate(currentLevel);
			HeroAddExperienceResult addExperienceResult = SaveManager.Instance.AddExperienceToHero(hero, experienceToAdd);
			int newLevel = SaveManager.Instance.GetHeroLevel(hero);
			int newExperience = SaveManager.Instance.GetHeroExperience(hero);
			int newExperienceToGo = PlayerManager.Instance.GetExperienceToLevelUp(newLevel);
			int maxLevel = PlayerManager.Instance.GetMaxLevel(hero);

			if (currentLevel == maxLevel)
			{
				// we have a special case here, if the character is already maxed, it takes all the exp to turn it into coins
				_oldExperienceBar.value = 0f;
				_newExperienceBar.value = 1f;
				_experienceBarProgressImage.color = InterfaceManager.Instance.ExperienceBarMaxedColor;
			}
			else
			{
				// Fraction of the current level, e.g. 30 of 120 gives 0.25. The new bar starts at
				// the same point and grows from there.
				_oldExperienceBar.value = (float)currentExperience / experienceToGo;
				_newExperienceBar.value = _oldExperienceBar.value;
				_experienceBarProgressImage.color = InterfaceManager.Instance.ExperienceBarNormalColor;
			}

			// Both LeveledUp and HeroAlreadyMaxLevel get this callback. It fires 0.5 s before the
			// 2 s bar animation ends, at 1.5 s.
			if (addExperienceResult != HeroAddExperienceResult.ExperienceAdded)
			{

				// start this animation a little earlier
				CoAnimator.Callback(delegate
				{
					// if we leveled up at all then we did a flash white and we need to hide the character so we can show the "you need x more exp text"
					InterfaceManager.Instance.FlashWhite();
					heroPrefabContainer.gameObject.SetActive(false);
					experienceToGoText.gameObject.SetActive(true);

					experienceToGoText.LocalizationID = "experience_required";

					if (addExperienceResult == HeroAddExperienceResult.LeveledUp)
					{
						// Experience that finished the old level plus what carried into the new
						// one, e.g. 120 - 90 + 25 = 55.
						experienceToGoText.ReplaceNumber100 = (experienceToGo - currentExperience + newExperience) + string.Empty;
					}
					else
					{
						// For the max-level result the shown amount is the saved difference, e.g.
						// 500 - 480 = 20.
						experienceToGoText.ReplaceNumber100 = (newExperience - currentExperience) + string.Empty;
					}
					InterfaceManager.Instance.SpawnAnimation(InterfaceSpawnActionType.Frenzy, InterfaceSpawnIconType.Experience, experienceToAdd, experienceSpawn, _experienceDestinationA, _experienceDestinationB);
				}, animationDuration - 0.5f, true);
			}

			// The starting text matches the old bar, and the lerps below rewrite it on every step.
			_experienceText.UnlocalizedTitle = currentExperience + "/" + experienceToGo;

			if (addExperienceResult == HeroAddExperienceResult.ExperienceAdded)
			{
				// Animates from the current fraction to newExperience / newExperienceToGo over 2
				// s. The text is rebuilt from the bar value, so it is rounded, e.g. 0.5 of 120
				// shows 60/120.
				CoAnimator.Lerp<float>(() => _newExperienceBar.value, delegate (float value)
					{
						_newExperienceBar.value = value;
						_experienceText.UnlocalizedTitle = Mathf.RoundToInt(newExperienceToGo * value) + "/" + newExperienceToGo;
					}, (float)newExperience / newExperienceToGo, 1, animationDuration, Ease.EaseInOutQuad, true, _newExperienceBar);
			}
			else if (addExperienceResult == HeroAddExperienceResult.HeroAlreadyMaxLevel)
			{
				_levelText.LocalizationID = "character_level_max";

				// Both numbers use the previous level's requirement, so the text reads as a full
				// bar, e.g. 200/200.
				int maxLevelExperienceNeeded = PlayerManager.Instance.GetExperienceToLevelUp(currentLevel - 1);
				_experienceText.UnlocalizedTitle = maxLevelExperienceNeeded + "/" + maxLevelExperienceNeeded;
			}
			else if (addExperienceResult == HeroAddExperienceResult.LeveledUp)
			{
				// Stage A fills the old level's bar to 1, counting toward the old requirement
				// experienceToGo.
				var leveledUpA = CoAnimator.Lerp<float>(() => _newExperienceBar.value, delegate (float value)
				{
					_newExperienceBar.value = value;
					_experienceText.UnlocalizedTitle = Mathf.RoundToInt(experienceToGo * value) + "/" + experienceToGo;
				}, 1, 0.8f, animationDuration, Ease.EaseInOutQuad, true, _newExperienceBar);

				// Stage B runs after stage A through SetCallbackAfter. It empties the old bar,
				// then either refills the new bar from 0 for the new level in 0.2 s or, at max
				// level, only shows the max label and colour.
				Action leveledUpB = delegate
				{
					// clear the old bar
					_oldExperienceBar.value = 0f;
					// start the lerp to the new bar
					InterfaceSoundsList.Instance.getLevelUp.Play();

					if (newLevel < maxLevel)
					{
						_levelText.LocalizationID = "level_number";
						_levelText.ReplaceNumber100 = newLevel + string.Empty;

						_newExperienceBar.value = 0f;
						CoAnimator.Lerp<float>(() => _newExperienceBar.value, delegate (float value)
						{
							_newExperienceBar.value = value;
							_experienceText.UnlocalizedTitle = Mathf.RoundToInt(newExperienceToGo * value) + "/" + newExperienceToGo;
						}, (float)newExperience / newExperienceToGo, 0.8f, 0.2f, Ease.EaseInOutQuad, true, _newExperienceBar);
					}
					else
					{
						_levelText.LocalizationID = "character_level_max";
						_experienceBarProgressImage.color = InterfaceManager.Instance.ExperienceBarMaxedColor;
					}
				};

				CoAnimator.SetCallbackAfter(leveledUpA, leveledUpB, _newExperienceBar);

				// Just unlocked this hero, make sure to count it as seen by the user. 
				SaveManager.Instance.SetHeroPlayState(hero, CharacterPlayState.InfoUpdated);

				// they leveled up and we show a different set of buttons. After Level up click, a notice should show on the Character Select menu button
				DalritoHelper.SetVisibleAndInteractable(normalButtonsGroup, false, DalritoHelper.LayoutElementAction.NoAction);
				DalritoHelper.SetVisibleAndInteractable(gameButtonsGroup, false, DalritoHelper.LayoutElementAction.NoAction);
				DalritoHelper.SetVisibleAndInteractable(levelUpButtonsGroup, true, DalritoHelper.LayoutElementAction.NoAction);

				if (InterfaceManager.Instance.currentState != InterfaceState.Running)
				{
					// update character select screen with the hero we are levelling up
					SaveManager.Instance.SetSelectedPlayer(hero.id);
				}
			}
			else
			{
				// Any other result leaves the bar at its starting values.
				Debug.LogError("Unknown HeroAddExperienceResult! " + this);
			}
		}
	}

	public override void Exit(bool instant)
	{
		base.Exit(instant);

		// An instant exit moves the hero off the UI layer at once. A normal exit does it in
		// AfterExitTransitionCompleted.
		if (instant)
		{
			DalritoHelper.SetLayerRecursively(heroPrefabContainer, LayerMask.NameToLayer("Inactive Room"));
		}
	}

	/// <summary>
	/// The hero goes back to the pool and the reference is cleared. Unity's bool check on hero is
	/// also false once the object is destroyed.
	/// </summary>
	protected override void AfterExitTransitionCompleted()
	{
		DalritoHelper.SetLayerRecursively(heroPrefabContainer, LayerMask.NameToLayer("Inactive Room"));

		if (hero)
		{
			hero.BecomePoolableAndDisableComponents();
			hero = null;
		}
	}

	/// <summary>
	/// Must run before Enter, because it decides new versus duplicate and spawns the hero that
	/// Enter reads.
	/// </summary>
	public void PrepareToDisplayPlayer(string playerID, bool newCharacter, bool skipIntro)
	{
        if (!Application.isPlaying) { return; }

		if (skipIntro)
		{
			// Timing change when the first transition is skipped:
			// Spawn character, hero text then title text, particle effects simultaneously, but not after the text. 
			// 0 second delay and 0.1 second title text delay.
			overrideEnterDuration = 0.1f;

			// the title-on-top spawns at the same time as the hero
			DalritoHelper.ForEach(GetComponentsInChildren<AnimateInterfacePosition>(), delegate (AnimateInterfacePosition x)
			{
				x.overrideEnterDuration = 0.05f;
			});

			// and the hero text appears with it
			DalritoHelper.ForEach(GetComponentsInChildren<AnimateInterfaceAlpha>(), delegate (AnimateInterfaceAlpha x)
			{
				x.overrideEnterDuration = 0.05f;
			});
		}

		heroIsNew = newCharacter;

		// Cleared first so the container holds only the hero spawned here.
		DalritoHelper.DestroyChildren(heroPrefabContainer);

		// Instantiate the new hero
        Player heroPrefab = ResourcesManager.GetAllPlayers().Where(x => x.id == playerID).FirstOrDefault();
		hero = ResourcesManager.InstantiatePoolable(heroPrefab, heroPrefabContainer, true, true, true, "Inactive Room");
		hero.isDummy = true;

		// Set up the description and name
		heroName.LocalizationID = hero.localizationID;

		// For localizationID "abc" the key is "quest_abc_unlocked". Heroes without that entry get
		// no description line.
		string unlockLocalizationID = "quest_" + hero.localizationID + "_unlocked";
		if (InterfaceManager.Instance.DoesLocalizationIDExist(unlockLocalizationID))
		{
			description.LocalizationID = unlockLocalizationID;

			// Need to change this localization string for custom unlocks
			CustomHeroUnlock customHeroUnlock = hero.GetComponent<CustomHeroUnlock>();
			if (customHeroUnlock != null)
			{
				// Custom unlocks put their required total into the text's number slot.
				description.ReplaceNumber100 = string.Empty + customHeroUnlock.TotalAmountRequired;
			}
			DalritoHelper.SetVisibleAndInteractable(descriptionGroup, true, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
		}
		else
		{
			DalritoHelper.SetVisibleAndInteractable(descriptionGroup, false, DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
		}

		// need to put a snapshot of the empty normal status while we can still easily access it
		InterfaceManager.Instance.CaptureSnapshotOfNewUnlockedHero(hero);
	}

	#region Button Callbacks

	public void ViewHeroInCharacterSelect()
	{
		InterfaceManager.Instance.TransitionToCharacterSelectWithNewCharacter(hero);

		if (TutorialManager.IsTutorialInProgress)
		{
			Yodo1Manager.Instance.AnalyticsEvent(AnalyticsType.EventTutorialCharacter, null);
		}
	}

	public void LevelUpTransitionButtonClicked()
	{
		InterfaceManager.Instance.TransitionToLevelUp(hero);
	}

	public void Share()
	{
		InterfaceManager.Instance.OpenShareNewHeroOverlay();
	}

	#endregion

	public override void HandleEscape()
	{
		// At this tutorial stage escape acts like the view-hero button and skips the checks below.
		if (TutorialManager.IsTutorialInProgress && TutorialManager.CurrentStage == TutorialStage.KnightDied)
		{
			ViewHeroInCharacterSelect();
			return;
		}

		// can legitemately be 0 before or after the animation reaches its position
		if (normalButtonsGroup.alpha > 0)
		{
			InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.GameOverActions);
		}
		else if (gameButtonsGroup.alpha > 0)
		{
			InterfaceManager.Instance.TransitionToScreenType(InterfaceScreenType.Gameplay);
		}
		else if (levelUpButtonsGroup.alpha > 0)
		{
			LevelUpTransitionButtonClicked();
		}
	}
}
