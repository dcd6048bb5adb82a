/*
 * Shows the end-of-run results: it spawns a dummy copy of the previous hero, fills the experience
 * bar from saved data, and builds rows of defeated monsters and coins that pop in one after
 * another using a shared stagger counter. A WaitStep state machine then moves through three
 * stages: the score view, a collapse in which the run's score is added to the hero as experience,
 * and the experience view. Each stage advances on a timer or on a background click or escape, and
 * the last one transitions to the level-up or game-over actions screen. A named fallback callback
 * switches to the Fixed state, and cleanup after the exit transition returns pooled objects and
 * cancels that callback.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// States read by BackgroundButtonClicked: WaitAnimation ignores input, WaitScore and
/// WaitExperience advance the flow, and Fixed (set by the timed fallback) forces a direct
/// transition.
/// </summary>
public enum WaitStep
{
	None,
	WaitAnimation,
	WaitScore,
	WaitExperience,
	Fixed
}

public class ScoreResultsInterfaceScreen : InterfaceScreen
{

	[SerializeField, Header("Settings")]
	float initialDelay = 0.6f;
	[SerializeField]
	float scaleInDuration = 0.25f;
	[SerializeField]
	float scaleDelayAmount = 0.05f;
	[SerializeField]
	Ease scaleEasing = Ease.Spring;
	[SerializeField]
	float upwardsMovement = 5;
	[SerializeField]
	float upwardsDuration = 1;
	[SerializeField]
	Ease upwardsEase = Ease.EaseInOutCubic;
	[SerializeField]
	float scaleScoreContainerDelay = 0.25f;
	[SerializeField]
	float waitOnScoreDuration = 8;
	[SerializeField]
	float waitOnExperienceDuration = 8;

	[SerializeField, Header("Score Results Screen")]
	TransformUIContainer _heroContainer;
	[SerializeField]
	RentenorText _roomScoreText;
	[SerializeField]
	RentenorText _roomsNumberText;
	[SerializeField]
	RentenorText _finalScoreText;
	[SerializeField]
	RectTransform _collapsibleScoreContainer;
	[SerializeField]
	RectTransform _containerActivator;

	[SerializeField, Header("Level and experience")]
	ProgressBar _oldExperienceBar;
	[SerializeField]
	ProgressBar _newExperienceBar;
	[SerializeField]
	RentenorText _levelText;
	[SerializeField]
	RentenorText _expValue;
	[SerializeField]
	Transform experienceSpawn;
	[SerializeField]
	Transform _experienceDestinationA;
	[SerializeField]
	Transform _experienceDestinationB;

	/// <summary>
	/// Stagger index shared by Enter and both Populate methods; a pop-in at index n starts at n *
	/// scaleDelayAmount + initialDelay, e.g. index 3 with the defaults starts at 3 * 0.05 + 0.6 =
	/// 0.75 s.
	/// </summary>
	private int currentDelay = 0;
	/// <summary>
	/// Name under which each stage schedules its fallback callback; AfterExitTransitionCompleted
	/// cancels by this name.
	/// </summary>
	private string fixAnimId = "fixAnimId";

	private WaitStep step = WaitStep.None;

	/// <summary>
	/// Set in CloseScore on a LeveledUp result; decides whether leaving goes to the level-up
	/// screen.
	/// </summary>
	bool leveledUp;

	/// <summary>
	/// Pooled dummy created in Enter and handed back to the pool in AfterExitTransitionCompleted.
	/// </summary>
	Player hero;

	[SerializeField, Header("Easy Monsters")]
	Transform _easyMonstersContainer;
	[SerializeField]
	CanvasGroup _easyMonsterCanvasGroup;
	[SerializeField]
	RentenorText _easyScoreText;
	[SerializeField, Header("Medium Monsters")]
	Transform _mediumMonstersContainer;
	[SerializeField]
	CanvasGroup _mediumMonsterCanvasGroup;
	[SerializeField]
	RentenorText _mediumScoreText;
	[SerializeField, Header("Hard Monsters")]
	Transform _hardMonstersContainer;
	[SerializeField]
	CanvasGroup _hardMonsterCanvasGroup;
	[SerializeField]
	RentenorText _hardScoreText;
	[SerializeField, Header("Boss Monsters")]
	Transform _bossMonstersContainer;
	[SerializeField]
	CanvasGroup _bossMonsterCanvasGroup;
	[SerializeField]
	RentenorText _bossScoreText;

	[SerializeField, Header("Coins")]
	PoolableObject _coinDisplayPrefab;
	[SerializeField]
	RectTransform _coinsContainer;
	[SerializeField]
	CanvasGroup _coinsContainerGroup;
	[SerializeField]
	RentenorText _coinScoreText;

	public override void Enter ()
	{
		base.Enter();

		leveledUp = false;

		// enable container
		_containerActivator.gameObject.SetActive(true);
		
		// don't play stuff in Edit Mode
		if (!Application.isPlaying)
			return;

		// Clicks are ignored while the rows are still popping in.
		step = WaitStep.WaitAnimation;

		// reset current delay
		currentDelay = 0;

		// reset collapsible scale
		_collapsibleScoreContainer.localScale = Vector3.one;
		// A preferred height of -1 leaves the LayoutElement unset, undoing the collapse to 0 that
		// CloseScore applies on a previous run.
		_collapsibleScoreContainer.GetComponent<LayoutElement>().preferredHeight = -1;


		// get hero in game
		hero = ResourcesManager.InstantiatePoolable<Player>(Singleton<PlayerManager>.Instance.PreviousPlayerPrefab);
		hero.isDummy = true;
		_heroContainer.AttachChild(hero.transform,TransformUIScale.Small,false);

		// restore hero only at the end of the frame
		// when everything "attach" callback will have been called
		CoAnimator.CallbackAtEndOfFrame(delegate {
			hero.ResetLocal<Player>();
		});

		// hero level
		int heroLevel = Singleton<SaveManager>.Instance.GetHeroLevel(hero);
		// Level and experience are read before this run's score is added, so the bar first shows
		// progress from before the run.
		int heroExperience = Singleton<SaveManager>.Instance.GetHeroExperience(hero);
		int expToLevelUp = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(heroLevel);

		// max level
		if(heroLevel == Singleton<PlayerManager>.Instance.GetMaxLevel(hero)) {
			
			// At max level the old bar is empty and the new bar full; the label repeats the
			// requirement of the level below max, e.g. 500 becomes "500/500".
			_oldExperienceBar.value = 0;
			_newExperienceBar.value = 1;
			
			_levelText.LocalizationID = "character_level_max";
			int levelUpValue = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(heroLevel - 1);
			_expValue.UnlocalizedTitle = levelUpValue + "/" + levelUpValue;
			
		} else { 
		
			// The float cast avoids integer division: 30 of 120 gives 0.25. Both bars start equal,
			// so the later tween of the new bar shows only the gained part.
			_oldExperienceBar.value = heroExperience / (float)expToLevelUp;
			_newExperienceBar.value = _oldExperienceBar.value;
			
			_levelText.LocalizationID = "level_number";
			
			_levelText.ReplaceNumber100 = "" + heroLevel;
			
			_expValue.UnlocalizedTitle = heroExperience + "/" + expToLevelUp;
			
		}


		// populate lists !

		PopulateMonsterList(_easyMonstersContainer, _easyMonsterCanvasGroup, _easyScoreText
		                    ,Singleton<PlayerManager>.Instance.GetTotalScore(ExperienceRewardType.EasyMonster)
		                    ,Singleton<PlayerManager>.Instance.MonstersDefeated.Where(x => x.ExperienceType == ExperienceRewardType.EasyMonster).ToList());
		// These calls run in order because each advances currentDelay, so each category's items
		// start after the previous category's score text.
		PopulateMonsterList(_mediumMonstersContainer, _mediumMonsterCanvasGroup, _mediumScoreText
		                    ,Singleton<PlayerManager>.Instance.GetTotalScore(ExperienceRewardType.MediumMonster)
		                    ,Singleton<PlayerManager>.Instance.MonstersDefeated.Where(x => x.ExperienceType == ExperienceRewardType.MediumMonster).ToList());
		PopulateMonsterList(_hardMonstersContainer, _hardMonsterCanvasGroup, _hardScoreText
		                    ,Singleton<PlayerManager>.Instance.GetTotalScore(ExperienceRewardType.HardMonster)
		                    ,Singleton<PlayerManager>.Instance.MonstersDefeated.Where(x => x.ExperienceType == ExperienceRewardType.HardMonster).ToList());

		// --------------
		// boss
		List<ExperienceRewardType> bossTypes = new List<ExperienceRewardType>{ExperienceRewardType.EasyBoss, ExperienceRewardType.MediumBoss, ExperienceRewardType.HardBoss};
		// The three boss categories share one row: their totals are summed, and the defeated list
		// keeps any monster of a boss type.
		int totalBossExperience = bossTypes.Sum(x => Singleton<PlayerManager>.Instance.GetTotalScore(x));
		List<GridObject> bossMonsters = Singleton<PlayerManager>.Instance.MonstersDefeated.Where(x => bossTypes.Contains(x.ExperienceType)).ToList();
		PopulateMonsterList(_bossMonstersContainer, _bossMonsterCanvasGroup, _bossScoreText
		                    ,totalBossExperience
		                    ,bossMonsters);
		// --------------

		PopulateCoinList(_coinsContainer, _coinsContainerGroup, _coinScoreText
		                    ,Singleton<PlayerManager>.Instance.GetTotalScore(ExperienceRewardType.Coin));

		// special treatments for room and final score
		_roomsNumberText.UnlocalizedTitle = "" + Singleton<PlayerManager>.Instance.RoomsCompleted;
		// Room and final score each take one stagger index after the coin row.
		_roomScoreText.UnlocalizedTitle = "" + Singleton<PlayerManager>.Instance.GetTotalScore(ExperienceRewardType.RoomCleared);
		// pop up
		_roomScoreText.transform.localScale = Vector3.zero;
		CoAnimatorHelper.LerpLocalScaleTo(_roomScoreText.transform,Vector3.one,scaleInDuration,currentDelay++ * scaleDelayAmount + initialDelay,scaleEasing);
		
		// final score
		_finalScoreText.UnlocalizedTitle = "" + Singleton<PlayerManager>.Instance.GetTotalScoreForAllTypes();
		// pop up
		_finalScoreText.transform.localScale = Vector3.zero;
		CoAnimatorHelper.LerpLocalScaleTo(_finalScoreText.transform,Vector3.one,scaleInDuration,currentDelay++ * scaleDelayAmount + initialDelay,scaleEasing);

		// wait on score, be working after past animations
		float startWaitScore = currentDelay++ * scaleDelayAmount + initialDelay;
		
		// hack
		CoAnimator.CallbackNamed(fixAnimId, delegate {
			// Fallback scheduled one second after the automatic close; CloseScore and
			// MoveOnFromExperience schedule under the same name.
			step = WaitStep.Fixed;
		},startWaitScore + waitOnScoreDuration + 1);
		
		// Once every pop-in has started, clicks may close the score. CloseScore also runs
		// automatically after waitOnScoreDuration, and its WaitScore guard makes a second call
		// return early.
		CoAnimator.Callback(delegate {
			
			step = WaitStep.WaitScore;
			
			// close ? and transition
			CoAnimator.Callback(delegate {
				CloseScore();
			},waitOnScoreDuration);
			
		},startWaitScore);

	}


	void Update()
	{
		// In the editor, pressing S while the screen is active runs Enter again to replay the
		// sequence.
		if(UnityEngine.Application.isEditor && Active && Input.GetKeyDown(KeyCode.S))
		{
			Enter();
		}
	}


	public override void Exit (bool instant)
	{
		// The container is deactivated only outside play mode; Enter activates it in both modes.
		base.Exit (instant);

		// don't do in Play Mode
		if(!Application.isPlaying)
			// disable container
			_containerActivator.gameObject.SetActive(false);
	}

	/// <summary>
	/// Clears the row. An empty list hides the group (ignoring layout so it takes no space) and
	/// returns without touching currentDelay or the score text. Otherwise it shows up to 20
	/// displays on consecutive stagger indices, then the score text one slot later. Example:
	/// currentDelay 0 with 3 monsters gives displays at 0, 1, 2, score text at 4, and currentDelay
	/// becomes 4.
	/// </summary>
	void PopulateMonsterList(Transform monsterContainer, CanvasGroup containerCanvasGroup,RentenorText scoreText, int totalScore, List<GridObject> monsters)
	{
		var delay = currentDelay;

		monsterContainer.DestroyChildren();
		
		// show display canvas group or not
		if(monsters.Count() == 0) {

			containerCanvasGroup.SetVisibleAndInteractable(false,DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
			return;
			
		} else {
			
			containerCanvasGroup.SetVisibleAndInteractable(true,DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
			
		}

		// At most 20 displays: 35 monsters show 20 icons, but the score text still shows the full
		// total.
		int end = monsters.Count >= 20 ? 20 : monsters.Count;
		monsters.GetRange(0,end)
			.ForEach(delegate(GridObject monster) {
			
			// display
			Transform display = DalritoHelper.Instantiate<Transform>(monster.ScoreResultsDisplayPrefab);
			TransformUIContainer newContainer = Singleton<InterfaceManager>.Instance.GetNewTransformUIContainer();
			newContainer.AttachTo(monsterContainer,true,true);
			newContainer.AttachChild(display,TransformUIScale.Tiny);
			display.transform.localScale = Vector3.zero;
			
			// The returned token lets the bob start only once this scale-in has finished.
			string token = CoAnimatorHelper.LerpLocalScaleTo(display.transform,Vector3.one,scaleInDuration,delay++ * scaleDelayAmount + initialDelay,scaleEasing);
			CoAnimator.SetCallbackAfter(token,delegate {
				
				// After popping in, each display bobs up and down by upwardsMovement in ping-pong;
				// the callback is tied to display.transform.
				CoAnimator.SetPingpong(CoAnimatorHelper.LerpLocalPositionTo(display.transform,Vector3.up * upwardsMovement,upwardsDuration,0,upwardsEase),true);
				
			},display.transform);

		});

		// score text
		scoreText.UnlocalizedTitle = "" + totalScore;
		scoreText.transform.localScale = Vector3.zero;
		// delay + 1 leaves one empty slot between the last icon and the score text.
		CoAnimatorHelper.LerpLocalScaleTo(scoreText.transform,Vector3.one,scaleInDuration,(delay + 1) * scaleDelayAmount + initialDelay,scaleEasing);
		
		currentDelay += end + 1; // for the score text

	}
	
	/// <summary>
	/// Same pattern as the monster rows, except the icon count comes from the coin total clamped to
	/// 1..40 (7 gives 7 icons, 120 gives 40) and the icons are pooled. A total of exactly zero
	/// hides the group.
	/// </summary>
	void PopulateCoinList(Transform container, CanvasGroup containerCanvasGroup, RentenorText scoreText, int totalScore)
	{
		var delay = currentDelay;
		
		container.DestroyChildren();
		
		// show display canvas group or not
		if(totalScore == 0) {
			
			containerCanvasGroup.SetVisibleAndInteractable(false,DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
			return;
			
		} else {
			
			containerCanvasGroup.SetVisibleAndInteractable(true,DalritoHelper.LayoutElementAction.IgnoreLayoutOnInvisible);
			
		}

		int displayNumber = Mathf.Clamp(totalScore,1,40);
		for (int i = 0; i < displayNumber; i++) {
			
			// display
			PoolableObject display = ResourcesManager.InstantiatePoolable<PoolableObject>(_coinDisplayPrefab);
			TransformUIContainer newContainer = Singleton<InterfaceManager>.Instance.GetNewTransformUIContainer();
			newContainer.AttachTo(container,true,true);
			newContainer.AttachChild(display.transform,TransformUIScale.Tiny);
			display.transform.localScale = Vector3.zero;

			string token = CoAnimatorHelper.LerpLocalScaleTo(display.transform,Vector3.one,scaleInDuration,delay++ * scaleDelayAmount + initialDelay,scaleEasing);
			CoAnimator.SetCallbackAfter(token,delegate {

				CoAnimator.SetPingpong(CoAnimatorHelper.LerpLocalPositionTo(display.transform,Vector3.up * upwardsMovement,upwardsDuration,0,upwardsEase),true);

			},display.transform);
		
		}

		// score text
		scoreText.UnlocalizedTitle = "" + totalScore;
		scoreText.transform.localScale = Vector3.zero;
		CoAnimatorHelper.LerpLocalScaleTo(scoreText.transform,Vector3.one,scaleInDuration,(delay + 1) * scaleDelayAmount + initialDelay,scaleEasing);

		currentDelay += displayNumber + 1; // for the score text
		
	}


	/// <summary>
	/// Background click, also reached through HandleEscape; its effect depends on the current step.
	/// </summary>
	public void BackgroundButtonClicked()
	{

		switch(step) {

		case WaitStep.WaitScore:

			CloseScore();

			break;

		case WaitStep.WaitExperience:

			MoveOnFromExperience();

			break;
		
		case WaitStep.WaitAnimation:

			// do nothing

			break;
		
		case WaitStep.Fixed:

			Debug.LogWarning("Some error happen, need to fix");
			// Skips any remaining wait and picks the same destination as MoveOnFromExperience.
			if(leveledUp && hero != null) {

				Singleton<InterfaceManager>.Instance.TransitionToLevelUp(hero);

			} else {

				Singleton<InterfaceManager>.Instance.TransitionToScreenType(InterfaceScreenType.GameOverActions);

			}

			break;

		default:

			break;
		}


	}

	/// <summary>
	/// The WaitScore guard lets this run once per score stage, whether a click or the timer
	/// triggers it; the switch to WaitAnimation blocks clicks during the collapse.
	/// </summary>
	void CloseScore()
	{

		if(step != WaitStep.WaitScore)
			return;
		
		step = WaitStep.WaitAnimation;
		
		// disband score collapsible
		var disbandCollapsibleScoreCoTween = _collapsibleScoreContainer.LerpLocalScaleTo(new Vector3(1,0,1),scaleInDuration,0,scaleEasing);
		LayoutElement scoreContainerLayout = _collapsibleScoreContainer.GetComponent<LayoutElement>();
		// The LayoutElement height is pinned to the current rect height so the tween to 0 starts
		// from a real value instead of the unset -1.
		scoreContainerLayout.preferredHeight = _collapsibleScoreContainer.rect.height;
		var disbandScoreContainerTween = scoreContainerLayout.LerpPreferredHeightTo(0,scaleInDuration,scaleScoreContainerDelay,Ease.EaseInOutCubic);
		// With the defaults, 0.25 + 0.25 + 0.05 = 0.55 s until the experience stage.
		float transitionToExperienceWaitingDelay = scaleScoreContainerDelay +  scaleInDuration + scaleDelayAmount;
		

		// hero, add experience
		int experienceToAdd = Singleton<PlayerManager>.Instance.GetTotalScoreForAllTypes();
		// The experience gained equals the run's total score. With zero experience or no hero,
		// only the wait stage below is scheduled and leveledUp stays false.
		if(experienceToAdd > 0 && hero != null) {
			
			var result = Singleton<SaveManager>.Instance.AddExperienceToHero(hero,experienceToAdd);
			
			if(result != HeroAddExperienceResult.HeroAlreadyMaxLevel) {
				// interface spawn
				CoAnimator.Callback(delegate {
					
					// The experience icons fly 0.5 s before the wait point (0.05 s with the
					// defaults); nothing is spawned for a hero already at max level.
					Singleton<InterfaceManager>.Instance.SpawnAnimation(InterfaceSpawnActionType.Frenzy,InterfaceSpawnIconType.Experience,experienceToAdd,
					                                                    experienceSpawn,_experienceDestinationA,_experienceDestinationB);
					
				},transitionToExperienceWaitingDelay - 0.5f);
			}

			
			int expValue = Singleton<SaveManager>.Instance.GetHeroExperience(hero);
			// Read after adding; after a level-up it is the old level's requirement, which the label
			// shows during the fill to 1.
			int expToGo = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(Singleton<SaveManager>.Instance.GetHeroLevel(hero) - (result == HeroAddExperienceResult.LeveledUp ? 1 : 0));
			
			
			switch(result) {
				
			case HeroAddExperienceResult.ExperienceAdded:

				// The label is derived from the bar fraction: x = 0.5 with expToGo 120 shows
				// "60/120".
				CoAnimator.Lerp(() => {return _newExperienceBar.value;},delegate(float x) {
					_newExperienceBar.value = x;
					_expValue.UnlocalizedTitle = Mathf.RoundToInt(expToGo * x) + "/" + expToGo;
				},expValue / (float)expToGo,1,transitionToExperienceWaitingDelay,Ease.EaseInOutQuad,true,_newExperienceBar);

				break;

			case HeroAddExperienceResult.HeroAlreadyMaxLevel:

				_levelText.LocalizationID = "character_level_max";

				int levelUpValue = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(Singleton<SaveManager>.Instance.GetHeroLevel(hero) - 1);
				_expValue.UnlocalizedTitle = levelUpValue + "/" + levelUpValue;

				break;
				
			case HeroAddExperienceResult.LeveledUp:
				
				// After a level-up the bar fills to 1 while the label counts up to the old level's
				// requirement. When this tween ends, lvlUp shows the new level number and plays
				// the level-up sound.
				string continueToFillCoToken = CoAnimator.Lerp(() => {return _newExperienceBar.value;},delegate(float x) {
					_newExperienceBar.value = x;
					_expValue.UnlocalizedTitle = Mathf.RoundToInt(expToGo * x) + "/" + expToGo;
				},1,1,transitionToExperienceWaitingDelay,Ease.EaseInOutQuad,true,_newExperienceBar);
				
				// level up
				System.Action lvlUp = delegate {
					
					_levelText.LocalizationID = "level_number";
					_levelText.ReplaceNumber100 = "" + Singleton<SaveManager>.Instance.GetHeroLevel(hero);
					
					Singleton<InterfaceSoundsList>.Instance.getLevelUp.Play();
					
				};
				CoAnimator.SetCallbackAfter(continueToFillCoToken,lvlUp,_newExperienceBar);
				
				// This sends MoveOnFromExperience and the Fixed case to the level-up screen.
				leveledUp = true;
				
				break;
				
			default:
				
				// Returns before the experience wait stage is scheduled.
				Debug.LogError("Unknown HeroAddExperienceResult! " + this);
				
				return;
			}
			
		}

		// hack
		CoAnimator.CallbackNamed(fixAnimId, delegate {
			// Fallback one second after the automatic move-on.
			step = WaitStep.Fixed;
		},transitionToExperienceWaitingDelay + waitOnExperienceDuration + 1);
		
		CoAnimator.Callback(delegate {
			
			// Clicks may move on once the bar animations have been scheduled; otherwise
			// MoveOnFromExperience runs after waitOnExperienceDuration.
			step = WaitStep.WaitExperience;
			
			// close ? and transition
			CoAnimator.Callback(delegate {
				MoveOnFromExperience();
			},waitOnExperienceDuration);
			
		},transitionToExperienceWaitingDelay);
	}

	/// <summary>
	/// The WaitExperience guard makes this run once per stage. WaitAnimation then ignores clicks
	/// during the transition, and the fallback one second later lets a click force the transition
	/// again.
	/// </summary>
	void MoveOnFromExperience()
	{

		if(step != WaitStep.WaitExperience)
			return;

		step = WaitStep.WaitAnimation;
		
		// hack
		CoAnimator.CallbackNamed(fixAnimId, delegate {
			step = WaitStep.Fixed;
		},1);

		// move on
		if(leveledUp && hero != null) {
			
			Singleton<InterfaceManager>.Instance.TransitionToLevelUp(hero);
			
		} else {
			
			Singleton<InterfaceManager>.Instance.TransitionToScreenType(InterfaceScreenType.GameOverActions);
			
		}

	}


	protected override void AfterExitTransitionCompleted ()
	{
		// The dummy hero goes back to the pool and the reference is cleared, so a later Fixed
		// click goes to game-over actions.
		if(hero != null) {

			// become poolable
			hero.BecomePoolableAndDisableComponents();
			hero = null;

		}

		// as panels can stay for a while
		_easyMonstersContainer.DestroyChildren();
		_mediumMonstersContainer.DestroyChildren();
		_hardMonstersContainer.DestroyChildren();
		_bossMonstersContainer.DestroyChildren();

		// coins
		foreach(var p in _coinsContainer.GetComponentsInChildren<PoolableObject>(true)) {
			p.BecomePoolableAndDisableComponents();
		}
		_coinsContainer.DestroyChildren();

		// clear fix
		CoAnimator.CancelAnimation(fixAnimId);
		// Cancelling the fallback and resetting to None makes clicks do nothing until the next
		// Enter.
		step = WaitStep.None;
	}


	public override void HandleEscape()
	{
		// Escape behaves exactly like a background click.
		BackgroundButtonClicked();
	}
}
