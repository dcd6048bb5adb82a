using System;
using System.Collections.Generic;
using System.Linq;
using RentenorDungeon;
using TMPro;
using UnityEngine;

/// <summary>
/// Runs the interface: the screens (the InterfaceScreen components under this object, one per
/// InterfaceScreenType) and the pieces shown around them (underlay, gameplay interface, logo
/// overlay, dialog, waiting overlay, in-game push), and the localization of every text.
/// Once the resource pool is populated (and so the save loaded) it enters StartOfRun.
/// </summary>
public class InterfaceManager : Singleton<InterfaceManager>
{
	[Serializable]
	public class LanguageFont
	{
		public SystemLanguage language;
		public TMP_FontAsset font;
	}

	[Header("Interface pieces")]
	[SerializeField]
	private InterfaceUnderlay underlay;
	[SerializeField]
	private GameplayInterface gameplayInterface;
	[SerializeField]
	private RestartOverlay restartOverlay;
	[SerializeField]
	private DialogOverlay dialogOverlay;
	[SerializeField]
	private CanvasGroup waitingOverlay;
	[SerializeField]
	private InGamePushOverlay inGamePushOverlay;
	/// <summary>White over the whole interface, shown for a moment by FlashWhite.</summary>
	[SerializeField]
	private CanvasGroup flashWhiteOverlay;
	[SerializeField]
	private float flashWhiteDuration = 0.5f;
	/// <summary>The room where a newly unlocked hero is posed for the picture its share sends.</summary>
	[SerializeField]
	private HeroShareRoom heroShareRoom;
	/// <summary>Holds the picture of the hero's death that sharing the run sends.</summary>
	[SerializeField]
	private HeroDeathCapturer heroDeathCapturer;
	/// <summary>Shown on screens with displayBackButton; its click calls BackButtonClicked.</summary>
	[SerializeField]
	private CanvasGroup backButton;
	/// <summary>Shown on screens with displayOptionsButton; its click calls OptionsButtonClicked.</summary>
	[SerializeField]
	private CanvasGroup optionsButton;

	[Header("Spawn animation")]
	/// <summary>Where the flying icons live, above the screens; its position is the default start.</summary>
	[SerializeField]
	private RectTransform spawnContainer;
	[SerializeField]
	private RectTransform coinIconPrefab;
	[SerializeField]
	private RectTransform experienceIconPrefab;
	[SerializeField]
	private RectTransform keyIconPrefab;
	/// <summary>At most this many icons fly, whatever the amount they stand for.</summary>
	[SerializeField]
	private int maxSpawnIcons = 20;
	[SerializeField]
	private float frenzyRadius = 120f;
	[SerializeField]
	private float spawnFlightDuration = 0.6f;
	[SerializeField]
	private float lineInterval = 0.08f;

	[Header("Localization")]
	/// <summary>The table in Resources: tab-separated, a row per id, a column per language (header: id, then SystemLanguage names).</summary>
	[SerializeField]
	private string localizationTable = "Localization";
	[SerializeField]
	private TMP_FontAsset defaultFont;
	/// <summary>Fonts for languages the default font has no glyphs for.</summary>
	[SerializeField]
	private LanguageFont[] languageFonts;

	[Header("Colours")]
	/// <summary>The colour of a highlighted icon, e.g. a quest key once earned.</summary>
	public Color lightColor = Color.white;
	/// <summary>The fill of a hero's experience bar, and of the bar of a hero at the highest level.</summary>
	public Color ExperienceBarNormalColor = new Color(0.3f, 0.75f, 1f);
	public Color ExperienceBarMaxedColor = new Color(1f, 0.8f, 0.2f);

	[Header("Heroes")]
	/// <summary>The icon and text of each level-up reward type (Unknown: no reward, and a locked one).</summary>
	public LevelUpRewardInfo[] rewardInfos = new LevelUpRewardInfo[0];
	/// <summary>Ids of heroes whose custom unlock (CustomHeroUnlock) was earned during the run.</summary>
	public List<string> PlayersToUnlockAtEndOfRun = new List<string>();

	[Header("Debug")]
	/// <summary>Lets unfinished quests pay out their keys, so a new set of quests comes at once; only in builds with cheats.</summary>
	[SerializeField]
	private bool forceNewQuests;

	public Action<SystemLanguage> onLanguageChange;
	/// <summary>Sent when a run ends: the first screen after the run that is not part of it (results, game over, start).</summary>
	public Action onRunComplete;

	private InterfaceScreen[] screens = new InterfaceScreen[0];
	/// <summary>Screens whose exit transition is still running; one entered meanwhile waits for it.</summary>
	private readonly HashSet<InterfaceScreen> exitingScreens = new HashSet<InterfaceScreen>();
	private InterfaceScreen enterAfterExit;
	private InterfaceScreen enterAfterExitPrevious;
	/// <summary>The screens the player came through to the current one, each once: going back returns along it.</summary>
	private readonly List<InterfaceScreen> backPath = new List<InterfaceScreen>();

	private Dictionary<SystemLanguage, Dictionary<string, string>> table;
	private SystemLanguage? currentLanguage;

	public InterfaceScreen CurrentScreen { get; private set; }
	public InterfaceScreen PreviousScreen { get; private set; }
	public RestartOverlay RestartOverlay { get { return restartOverlay; } }
	public HeroShareRoom HeroShareRoom { get { return heroShareRoom; } }

	/// <summary>Before a run, during one (Running), or after it ended on its results.</summary>
	public InterfaceState currentState { get; private set; }

	/// <summary>Whether the hero takes the player's moves; the pause screen sets it.</summary>
	public bool PlayerCanMove { get; set; } = true;

	/// <summary>Whether the player was revived (Continue, then back to Gameplay) in the current run.</summary>
	public bool ContinueUsed { get; private set; }

	public bool ForceNewQuests { get { return forceNewQuests && RentenorEnvironment.isUseCheats; } }

	protected override void Awake()
	{
		base.Awake();
		screens = GetComponentsInChildren<InterfaceScreen>(true);
		foreach (var group in screens.GroupBy(x => x.type).Where(x => x.Count() > 1))
		{
			Debug.LogError("More than one screen of type " + group.Key + ": " + string.Join(", ", group.Select(x => x.name).ToArray()));
		}
		foreach (InterfaceScreen screen in screens)
		{
			screen.onExitTransitionComplete += OnScreenExitCompleted;
			// No screen shows until the first transition enters one.
			screen.gameObject.SetActive(false);
		}
	}

	void Start()
	{
		// The overlays start hidden; the logo overlay covers everything while the game loads.
		if (dialogOverlay != null)
		{
			dialogOverlay.GetComponent<CanvasGroup>().SetVisibleAndInteractable(false);
		}
		if (waitingOverlay != null)
		{
			waitingOverlay.SetVisibleAndInteractable(false);
		}
		if (inGamePushOverlay != null)
		{
			inGamePushOverlay.gameObject.SetActive(false);
		}
		if (flashWhiteOverlay != null)
		{
			flashWhiteOverlay.SetVisibleAndInteractable(false);
		}
		if (backButton != null)
		{
			backButton.SetVisibleAndInteractable(false);
		}
		if (optionsButton != null)
		{
			optionsButton.SetVisibleAndInteractable(false);
		}
		if (gameplayInterface != null)
		{
			gameplayInterface.SetVisible(false);
			SaveManager.Instance.onCoinsChanged += coins => gameplayInterface.coins = coins;
			SaveManager.Instance.onLevelChanged += level => gameplayInterface.Level = level;
			PlayerManager.Instance.onRunChanged += gameplayInterface.ShowRun;
		}

		// The save is loaded when the pool is ready, so by the time it is populated everything the
		// first screen reads is there.
		if (ResourcesManager.Instance.Populated)
		{
			ShowFirstScreen();
		}
		else
		{
			ResourcesManager.Instance.onPoolPopulated += ShowFirstScreen;
		}
	}

	void ShowFirstScreen()
	{
		ResourcesManager.Instance.onPoolPopulated -= ShowFirstScreen;
		TransitionToScreenType(InterfaceScreenType.StartOfRun);
	}

	void Update()
	{
		// The device's back key goes to the dialog first, else to the screen once it has entered;
		// in gameplay (no screen class of its own) it pauses the run.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (dialogOverlay != null && dialogOverlay.IsActive)
			{
				dialogOverlay.Cannel();
			}
			else if (CurrentScreen != null && CurrentScreen.Active && CurrentScreen.type == InterfaceScreenType.Gameplay)
			{
				TransitionToScreenType(InterfaceScreenType.PauseGameplay);
			}
			else if (CurrentScreen != null && CurrentScreen.Active)
			{
				CurrentScreen.HandleEscape();
			}
		}
	}

	#region Screens

	InterfaceScreen GetScreen(InterfaceScreenType type)
	{
		return screens.FirstOrDefault(x => x.type == type);
	}

	public void TransitionToScreenType(InterfaceScreenType type)
	{
		// The heroes earned in the run are unlocked and shown one after another before the game over actions.
		if (type == InterfaceScreenType.GameOverActions && PlayersToUnlockAtEndOfRun.Count > 0)
		{
			string id = PlayersToUnlockAtEndOfRun[0];
			PlayersToUnlockAtEndOfRun.RemoveAll(x => x == id);
			TransitionToCharacterUnlock(id, SaveManager.Instance.UnlockSpecificCharacter(id).type == PlayerUnlockResultType.NewCharacterUnlocked);
			return;
		}
		InterfaceScreen screen = GetScreen(type);
		if (screen == null)
		{
			Debug.LogError("No screen of type " + type + " under " + name);
			return;
		}
		TransitionToScreen(screen);
	}

	/// <summary>
	/// Shows the screen that announces an unlocked hero, new or old: it spawns the hero (with
	/// skipIntro its parts come in at once) before it enters.
	/// </summary>
	public void TransitionToCharacterUnlock(string playerID, bool newCharacter = true, bool skipIntro = false)
	{
		Debug.Log("Hero unlocked: " + playerID + (newCharacter ? " (new)" : " (already owned)"));
		var unlockScreen = (CharacterUnlockedInterfaceScreen)GetScreen(InterfaceScreenType.CharacterUnlocked);
		unlockScreen.PrepareToDisplayPlayer(playerID, newCharacter, skipIntro);
		TransitionToScreen(unlockScreen);
	}

	/// <summary>Shows the reward of the level the hero has just reached.</summary>
	public void TransitionToLevelUp(Player hero)
	{
		Debug.Log("Level up: " + hero.id);
		var levelUpScreen = (LevelUpInterfaceScreen)GetScreen(InterfaceScreenType.LevelUp);
		levelUpScreen.SetHero(hero);
		TransitionToScreen(levelUpScreen);
	}

	/// <summary>Opens character select on the hero, leaving the save's selected hero as it is.</summary>
	public void TransitionToCharacterSelectWithNewCharacter(Player hero)
	{
		((CharacterSelectInterfaceScreen)GetScreen(InterfaceScreenType.CharacterSelect)).TemporaryStartCharacterID = hero.id;
		TransitionToScreenType(InterfaceScreenType.CharacterSelect);
	}

	/// <summary>Shows a tip (localization ids of its title and text) on the GameTip screen.</summary>
	public void TransitionToTip(string title, string content)
	{
		var tipScreen = (TipInterfaceScreen)GetScreen(InterfaceScreenType.GameTip);
		tipScreen.SetTip(title, content);
		TransitionToScreen(tipScreen);
	}

	/// <summary>Goes back to the screen the player came to the current one from.</summary>
	public void TransitionBackToPreviousScreen()
	{
		if (backPath.Count == 0)
		{
			Debug.LogWarning("No previous screen to go back to.");
			return;
		}
		TransitionToScreen(backPath[backPath.Count - 1]);
	}

	/// <summary>
	/// Exits the current screen and enters the next one (PrepareToEnter with the screen left
	/// behind, then Enter). A screen that requires the logo transition is entered behind the logo
	/// overlay once it covers the interface.
	/// </summary>
	public void TransitionToScreen(InterfaceScreen next)
	{
		if (next == null)
		{
			Debug.LogError("Cannot transition to a missing screen.");
			return;
		}
		if (next == CurrentScreen)
		{
			Debug.LogWarning("Already on screen " + next.type);
			return;
		}
		InterfaceScreen previous = CurrentScreen;
		PreviousScreen = previous;
		// A screen already on the way back cuts the way there; any other screen adds the one left.
		int onPath = backPath.IndexOf(next);
		if (onPath >= 0)
		{
			backPath.RemoveRange(onPath, backPath.Count - onPath);
		}
		else if (previous != null)
		{
			backPath.Add(previous);
		}
		CurrentScreen = next;
		Debug.Log("Interface: " + (previous != null ? previous.type.ToString() : "(none)") + " -> " + next.type);

		if (previous != null)
		{
			exitingScreens.Add(previous);
			previous.Exit(false);
			previous.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Exit(previous));
		}
		UpdateRun(previous, next);

		if (next.requiresLogoTransition && restartOverlay != null && !restartOverlay.IsCovering)
		{
			restartOverlay.TransitionIn(() =>
			{
				// Only if no other transition came while the overlay was closing.
				if (CurrentScreen == next)
				{
					EnterScreen(next, previous);
				}
			});
		}
		else
		{
			EnterScreen(next, previous);
		}
	}

	void EnterScreen(InterfaceScreen next, InterfaceScreen previous)
	{
		if (exitingScreens.Contains(next))
		{
			// Its exit would deactivate it after it entered, so it enters once the exit is done.
			enterAfterExit = next;
			enterAfterExitPrevious = previous;
			return;
		}
		next.PrepareToEnter(previous);
		ApplyScreenSettings(next);
		next.Enter();
		next.GetComponentsInChildren<AnimateInterfaceElement>().ForEach(x => x.Enter(next));
	}

	void OnScreenExitCompleted(InterfaceScreen screen)
	{
		exitingScreens.Remove(screen);
		if (screen == enterAfterExit)
		{
			enterAfterExit = null;
			InterfaceScreen previous = enterAfterExitPrevious;
			// The screen deactivates itself right after this call, so it enters at the end of the frame.
			CoAnimator.CallbackAtEndOfFrame(() =>
			{
				if (screen == CurrentScreen && !exitingScreens.Contains(screen))
				{
					EnterScreen(screen, previous);
				}
			});
		}
	}

	/// <summary>The pieces around the screen follow its settings: underlay, gameplay interface, logo and buttons.</summary>
	void ApplyScreenSettings(InterfaceScreen screen)
	{
		if (underlay != null)
		{
			underlay.TransitionTo(screen.underlayType);
		}
		if (gameplayInterface != null)
		{
			if (screen.displayGameplayInterface)
			{
				gameplayInterface.SetVisible(true);
			}
			else if (screen.displayCoins || screen.displayLevel)
			{
				gameplayInterface.SetOnlyGroupVisible();
				gameplayInterface.coinsGroup.SetVisibleAndInteractable(screen.displayCoins);
				gameplayInterface.levelGroup.SetVisibleAndInteractable(screen.displayLevel);
			}
			else
			{
				gameplayInterface.SetVisible(false);
			}
		}
		if (restartOverlay != null)
		{
			if (screen.displayLogo)
			{
				if (restartOverlay.State != RestartOverlayState.WaitAtTop)
				{
					restartOverlay.TransitionToTop();
				}
			}
			else if (restartOverlay.State != RestartOverlayState.Outro)
			{
				restartOverlay.TransitionOut();
			}
		}
		DisplayBackButton(screen.displayBackButton);
		if (optionsButton != null)
		{
			optionsButton.SetVisibleAndInteractable(screen.displayOptionsButton);
		}
	}

	/// <summary>
	/// A run starts when gameplay is entered outside a run, and so does every current quest's
	/// (Quest.StartOfRun); gameplay entered from Continue means the player was revived. The first
	/// screen that is not part of the run ends it.
	/// </summary>
	void UpdateRun(InterfaceScreen previous, InterfaceScreen next)
	{
		if (next.type == InterfaceScreenType.Gameplay)
		{
			if (currentState != InterfaceState.Running)
			{
				currentState = InterfaceState.Running;
				ContinueUsed = false;
				QuestsManager.CurrentQuests.ForEach(x => x.StartOfRun());
			}
			else if (previous != null && previous.type == InterfaceScreenType.Continue)
			{
				ContinueUsed = true;
			}
		}
		else if (currentState == InterfaceState.Running && (next.type == InterfaceScreenType.ScoreResults || next.type == InterfaceScreenType.GameOverActions || next.type == InterfaceScreenType.StartOfRun))
		{
			currentState = next.type == InterfaceScreenType.StartOfRun ? InterfaceState.ReadyToStart : InterfaceState.AfterDeath;
			if (onRunComplete != null)
			{
				onRunComplete();
			}
		}
		else if (next.type == InterfaceScreenType.StartOfRun)
		{
			currentState = InterfaceState.ReadyToStart;
		}
	}

	public void BackButtonClicked()
	{
		if (CurrentScreen != null && CurrentScreen.backButtonDestinationOverride != InterfaceScreenType.Unknown)
		{
			TransitionToScreenType(CurrentScreen.backButtonDestinationOverride);
		}
		else
		{
			TransitionBackToPreviousScreen();
		}
	}

	/// <summary>Shows or hides the back button over the current screen.</summary>
	public void DisplayBackButton(bool show)
	{
		if (backButton != null)
		{
			backButton.SetVisibleAndInteractable(show);
		}
	}

	public void OptionsButtonClicked()
	{
		TransitionToScreenType(InterfaceScreenType.Options);
	}

	#endregion

	#region Overlays

	/// <summary>A question (and its content below it, if any) with yes and no; without a callback a button just closes the dialog, with one the callback must (HideDialog).</summary>
	public void ShowConfirmDialog(string message, Action yesAction, string content = null, string yesText = null, string noText = null, Action noAction = null)
	{
		dialogOverlay.SetupConfirmDialog(message, yesAction, content, yesText, noText, noAction);
		dialogOverlay.Enter();
	}

	/// <summary>A message with one button; without an action the button just closes the dialog.</summary>
	public void ShowNoticeDialog(string message, Action action = null)
	{
		dialogOverlay.SetupNoticeDialog(message, action);
		dialogOverlay.Enter();
	}

	/// <summary>Closes the dialog, with its exit animation shown or (show false) at once.</summary>
	public void HideDialog(bool show = true)
	{
		dialogOverlay.Exit(!show);
	}

	/// <summary>Shows or hides the overlay that blocks the interface while something (a purchase, a sign-in, a sync) is under way.</summary>
	public void ShowWaiting(bool show)
	{
		waitingOverlay.SetVisibleAndInteractable(show);
	}

	/// <summary>
	/// Schedules the local notifications again: that the daily gift is ready and that new quests
	/// have come, at their times. None while the player turned notifications off.
	/// </summary>
	public void ScheduleQuestNotifications()
	{
		Yodo1Manager.Instance.CancelAllNotification();
		if (SaveManager.Instance.DisabledNotifications)
		{
			return;
		}
		if (SaveManager.Instance.DailyChestTimer.HasValue)
		{
			Yodo1Manager.Instance.SendNotification(GetLocalizedString("gift_notifications_body"), SaveManager.Instance.DailyChestTimer.Value);
		}
		if (QuestsManager.NewQuestsTime.HasValue)
		{
			Yodo1Manager.Instance.SendNotification(GetLocalizedString("quest_notifications_body"), QuestsManager.NewQuestsTime.Value);
		}
	}

	public void TryShowInGamePush()
	{
		inGamePushOverlay.Show();
	}

	/// <summary>Covers the interface in white at once, then fades the white out.</summary>
	public void FlashWhite()
	{
		flashWhiteOverlay.alpha = 1f;
		flashWhiteOverlay.LerpAlphaTo(0f, flashWhiteDuration);
	}

	/// <summary>Poses the hero in the share room for the picture that sharing the unlock sends.</summary>
	public void CaptureSnapshotOfNewUnlockedHero(Player hero)
	{
		heroShareRoom.TakeSnapshot(hero);
	}

	/// <summary>The share dialog with the picture of the newly unlocked hero.</summary>
	public void OpenShareNewHeroOverlay()
	{
		heroShareRoom.Share();
	}

	/// <summary>The share dialog with the picture of the hero's death and the run's score.</summary>
	public void OpenShareDeathOverlay()
	{
		heroDeathCapturer.Share();
	}

	/// <summary>A new stand that shows a 3D object in the interface; the caller attaches it where it shows.</summary>
	public TransformUIContainer GetNewTransformUIContainer()
	{
		return new GameObject("Transform UI Container", typeof(RectTransform)).AddComponent<TransformUIContainer>();
	}

	/// <summary>
	/// Icons (coins, experience, keys) flying to where they are counted: from canvas (the middle of
	/// the interface if none) to target (the coins or keys counter if none), or to a point between
	/// target and targetB (e.g. along a bar). Frenzy bursts them out around the start first; Line
	/// sends them one after another. One icon flies per unit, up to maxSpawnIcons.
	/// </summary>
	public void SpawnAnimation(InterfaceSpawnActionType startType, InterfaceSpawnIconType type, int count, Transform canvas = null, Transform target = null, Transform targetB = null)
	{
		RectTransform prefab = GetSpawnIconPrefab(type);
		if (target == null)
		{
			target = GetDefaultSpawnTarget(type);
		}
		if (prefab == null || spawnContainer == null || target == null || count <= 0)
		{
			return;
		}
		Vector3 start = canvas != null ? canvas.position : spawnContainer.position;
		int icons = Mathf.Min(count, maxSpawnIcons);
		for (int i = 0; i < icons; i++)
		{
			RectTransform icon = DalritoHelper.Instantiate(prefab, spawnContainer);
			icon.gameObject.SetActive(true);
			icon.position = start;

			Vector3 end = targetB == null ? target.position : Vector3.Lerp(target.position, targetB.position, UnityEngine.Random.value);
			float delay;
			if (startType == InterfaceSpawnActionType.Frenzy)
			{
				float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI);
				Vector3 burst = start + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * UnityEngine.Random.Range(0.3f, 1f) * frenzyRadius;
				CoAnimatorHelper.LerpPositionTo(icon, burst, 0.25f, 0f, Ease.EaseOutCubic);
				delay = 0.25f + UnityEngine.Random.Range(0f, 0.3f);
			}
			else
			{
				delay = i * lineInterval;
			}
			string flight = CoAnimatorHelper.LerpPositionTo(icon, end, spawnFlightDuration, delay, Ease.EaseInCubic);
			CoAnimator.SetCallbackAfter(flight, () =>
			{
				PlaySpawnArrivalSound(type);
				Destroy(icon.gameObject);
			}, icon);
		}
	}

	RectTransform GetSpawnIconPrefab(InterfaceSpawnIconType type)
	{
		switch (type)
		{
			case InterfaceSpawnIconType.Coin: return coinIconPrefab;
			case InterfaceSpawnIconType.Experience: return experienceIconPrefab;
			case InterfaceSpawnIconType.Key: return keyIconPrefab;
			default:
				Debug.LogError("Unknown InterfaceSpawnIconType " + type);
				return null;
		}
	}

	Transform GetDefaultSpawnTarget(InterfaceSpawnIconType type)
	{
		if (gameplayInterface == null)
		{
			return null;
		}
		switch (type)
		{
			case InterfaceSpawnIconType.Coin: return gameplayInterface.coinsGroup.transform;
			case InterfaceSpawnIconType.Key: return gameplayInterface.keysAndDoorsGroup.transform;
			default:
				Debug.LogWarning("Spawn animation of " + type + " needs a target.");
				return null;
		}
	}

	void PlaySpawnArrivalSound(InterfaceSpawnIconType type)
	{
		switch (type)
		{
			case InterfaceSpawnIconType.Coin:
				InterfaceSoundsList.Instance.getACoin.Play();
				break;
			case InterfaceSpawnIconType.Experience:
				InterfaceSoundsList.Instance.getXP.Play();
				break;
			case InterfaceSpawnIconType.Key:
				InterfaceSoundsList.Instance.questProgress.Play();
				break;
		}
	}

	#endregion

	#region Localization

	/// <summary>The localization table by language, then id; read from Resources on first use.</summary>
	Dictionary<SystemLanguage, Dictionary<string, string>> Table
	{
		get
		{
			if (table == null)
			{
				table = LoadTable(localizationTable);
			}
			return table;
		}
	}

	static Dictionary<SystemLanguage, Dictionary<string, string>> LoadTable(string path)
	{
		var result = new Dictionary<SystemLanguage, Dictionary<string, string>>();
		TextAsset asset = Resources.Load<TextAsset>(path);
		if (asset == null)
		{
			Debug.LogError("Localization table '" + path + "' not found in Resources.");
			return result;
		}
		string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
		string[] header = lines[0].Split('\t');
		var columns = new SystemLanguage?[header.Length];
		for (int i = 1; i < header.Length; i++)
		{
			SystemLanguage language;
			if (Enum.TryParse(header[i].Trim(), out language))
			{
				columns[i] = language;
				result[language] = new Dictionary<string, string>();
			}
			else
			{
				Debug.LogError("Localization table: unknown language column '" + header[i] + "'");
			}
		}
		for (int row = 1; row < lines.Length; row++)
		{
			string line = lines[row];
			// Blank lines and # comments are skipped.
			if (line.Trim().Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] cells = line.Split('\t');
			string id = cells[0].Trim();
			for (int i = 1; i < cells.Length && i < columns.Length; i++)
			{
				// An empty cell leaves the id untranslated in that language (English is used).
				if (columns[i].HasValue && cells[i].Length > 0)
				{
					result[columns[i].Value][id] = cells[i].Replace("\\n", "\n").Replace("\\t", "\t");
				}
			}
		}
		return result;
	}

	/// <summary>Each language of the table with its own name for itself (its text of language_name).</summary>
	public Dictionary<SystemLanguage, string> LanguageNames
	{
		get { return Table.ToDictionary(x => x.Key, x => x.Value.TryGetValue("language_name", out string name) ? name : x.Key.ToString()); }
	}

	/// <summary>The language texts are shown in; setting it saves it as the player's choice and refreshes every text.</summary>
	public SystemLanguage CurrentLanguage
	{
		get { return currentLanguage ?? GetDeviceLanguage(); }
		set
		{
			if (!Table.ContainsKey(value))
			{
				Debug.LogWarning("No texts in " + value + ", language stays " + CurrentLanguage);
				return;
			}
			SaveManager.Instance.PreferredLanguage = (int)value;
			ChangeLanguage(value);
		}
	}

	/// <summary>Applies the language saved as the player's choice, or (none saved, or not in the table) the device's.</summary>
	public void LoadPreferredLanguage(int? preferredLanguage)
	{
		if (preferredLanguage.HasValue && Table.ContainsKey((SystemLanguage)preferredLanguage.Value))
		{
			ChangeLanguage((SystemLanguage)preferredLanguage.Value);
		}
		else
		{
			ChangeLanguage(GetDeviceLanguage());
		}
	}

	void ChangeLanguage(SystemLanguage language)
	{
		// Until the first load only the device's language is read, so that load counts as a change.
		bool changed = currentLanguage != language;
		currentLanguage = language;
		if (changed && onLanguageChange != null)
		{
			onLanguageChange(language);
		}
	}

	/// <summary>The device's language if the table has it (any Chinese reads as simplified Chinese when only that is there), else English.</summary>
	SystemLanguage GetDeviceLanguage()
	{
		SystemLanguage language = Application.systemLanguage;
		if (!Table.ContainsKey(language) && language == SystemLanguage.Chinese)
		{
			language = SystemLanguage.ChineseSimplified;
		}
		return Table.ContainsKey(language) ? language : SystemLanguage.English;
	}

	public bool DoesLocalizationIDExist(string localizationID)
	{
		if (string.IsNullOrEmpty(localizationID))
		{
			return false;
		}
		return HasText(CurrentLanguage, localizationID) || HasText(SystemLanguage.English, localizationID);
	}

	/// <summary>
	/// The text of the id in the current language (in English with enforceEnglish, or when the
	/// language has none). An unknown id is logged and given back as it is.
	/// </summary>
	public string GetLocalizedString(string localizationID, bool enforceEnglish = false)
	{
		if (string.IsNullOrEmpty(localizationID))
		{
			return string.Empty;
		}
		string text;
		if (!enforceEnglish && TryGetText(CurrentLanguage, localizationID, out text))
		{
			return text;
		}
		if (TryGetText(SystemLanguage.English, localizationID, out text))
		{
			return text;
		}
		Debug.LogWarning("Missing localization id '" + localizationID + "'");
		return localizationID;
	}

	bool HasText(SystemLanguage language, string localizationID)
	{
		string text;
		return TryGetText(language, localizationID, out text);
	}

	bool TryGetText(SystemLanguage language, string localizationID, out string text)
	{
		Dictionary<string, string> texts;
		text = null;
		return Table.TryGetValue(language, out texts) && texts.TryGetValue(localizationID, out text);
	}

	/// <summary>The font that has the glyphs of the language.</summary>
	public TMP_FontAsset GetLocalizedFont(SystemLanguage language)
	{
		if (languageFonts != null)
		{
			foreach (LanguageFont languageFont in languageFonts)
			{
				if (languageFont.language == language && languageFont.font != null)
				{
					return languageFont.font;
				}
			}
		}
		return defaultFont;
	}

	public TMP_FontAsset GetCurrentLanguageFont()
	{
		return GetLocalizedFont(CurrentLanguage);
	}

	#endregion
}
