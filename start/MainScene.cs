using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The main scene as the engine would load it: the managers, the interface with its screens, and
/// the scene settings. Serialized references are filled the way a loaded scene holds them: a
/// reference to a component gets a child object holding that component (a prefab, an asset of its
/// own), art and sounds a blank placeholder.
/// </summary>
public static class MainScene
{
	public static void Build()
	{
		var objects = new List<GameObject>();
		Func<string, Type[], GameObject> make = (name, types) =>
		{
			var go = new GameObject(name);
			go.SetActive(false);
			foreach (var t in types) go.AddComponent(t);
			objects.Add(go);
			return go;
		};

		make("EventSystem", new[] { typeof(EventSystem) });
		var pool = make("Resources Manager", new[] { typeof(ResourcesManager) }).GetComponent<ResourcesManager>();
		var save = make("SaveManager", new[] { typeof(SaveManager) });
		make("CollusionManager", new[] { typeof(CollusionManager) });
		make("Yodo1Manager", new[] { typeof(Yodo1Manager) });
		make("UnbiasedTime", new[] { typeof(UnbiasedTime) });
		make("AudioManager", new[] { typeof(AudioManager) });
		make("InterfaceSoundsList", new[] { typeof(InterfaceSoundsList) });
		make("SoundEffectManager", new[] { typeof(SoundEffectManager) });
		make("QualityManager", new[] { typeof(QualityManager) });
		make("RecordingManager", new[] { typeof(RecordingManager) });
		make("PlayerManager", new[] { typeof(PlayerManager) });
		make("StartupManager", new[] { typeof(StartupManager) });
		make("PlayMovieManager", new[] { typeof(PlayMovieManager) });
		make("ProjectileHolder", new[] { typeof(ProjectileHolder) });
		var ambience = make("AmbientEffectsManager", new[] { typeof(AmbientEffectsManager) }).GetComponent<AmbientEffectsManager>();
		var theme = Resources.Load<EnvironmentTheme>("Lists/Environment/Standard/Dungeon/Dungeon Theme");
		ambience.DefaultEnvironmentTheme = theme;
		ambience.EnvironmentThemes = new[] { theme };
		make("MaterialManager", new[] { typeof(MaterialManager) }).GetComponent<MaterialManager>().Materials = new[] { theme.TileAndWallsMaterial, theme.ColorizableGridObjectsMaterial };
		var shareRoom = make("Hero Share Room", new[] { typeof(HeroShareRoom) }).GetComponent<HeroShareRoom>();
		var cameraPosition = new GameObject("Camera Position").transform;
		cameraPosition.SetParent(shareRoom.transform, false);
		cameraPosition.localPosition = new Vector3(0, 2, -4);
		SceneSettings.Set(shareRoom, "cameraPositions", new[] { cameraPosition });
		var capturer = make("Hero Death Capturer", new[] { typeof(HeroDeathCapturer) }).GetComponent<HeroDeathCapturer>();
		var angle = new GameObject("Camera Angle").transform;
		angle.SetParent(capturer.transform, false);
		angle.localPosition = new Vector3(1.5f, 2f, -2f);
		SceneSettings.Set(capturer, "cameraPositions", new[] { angle });
		var captureCamera = new GameObject("Camera").AddComponent<Camera>();
		captureCamera.transform.SetParent(capturer.transform, false);
		captureCamera.targetTexture = new RenderTexture(512, 512, 24);
		SceneSettings.Set(capturer, "Camera", captureCamera);
		SceneSettings.Set(make("LevelDirector", new[] { typeof(LevelDirector) }).GetComponent<LevelDirector>(), "heroDeathCapturer", capturer);
		// Character select's preview: the heroes' line at the world's origin, the 5 by 7 room rising around
		// the hero shown (its cell (2, 3) at the origin), and the camera's view of them.
		var cutout = make("Dungeon Cutout", new[] { typeof(DungeonCutout) }).GetComponent<DungeonCutout>();
		cutout.transform.SetParent(new GameObject("Character Select Preview").transform, false);
		cutout.transform.parent.position = new Vector3(-2, 0, -3);
		cutout.playerContainer = new GameObject("Character Select Heroes").transform;
		cutout.environmentTheme = theme;
		foreach (var id in new[] { ("dummyID", "preview_dummy"), ("slimeID", "preview_slime"), ("arrowTrapID", "preview_arrow_trap"), ("rockBlockerID", "preview_rock") }) SceneSettings.Set(cutout, id.Item1, id.Item2);
		var view = new GameObject("Character Select View").transform;
		view.position = new Vector3(0, 3, -8);
		view.rotation = Quaternion.Euler(15, 0, 0);
		// The camera looks down on the rooms at the angle that FaceCamera objects take (CameraAngle).
		var camera = make("Main Camera", new[] { typeof(Camera), typeof(CameraManager), typeof(RotateOnStart), typeof(CameraAngle) });
		camera.transform.position = new Vector3(2, 8, -4);
		SceneSettings.Set(camera.GetComponent<RotateOnStart>(), "rotation", new Vector3(55, 0, 0));
		SceneSettings.Set(camera.GetComponent<CameraManager>(), "characterSelectView", view);
		make("TouchParser", new[] { typeof(TouchParser) });
		BuildInterface(make("Interface", new[] { typeof(InterfaceManager) }), shareRoom, cutout, capturer);
		foreach (var go in objects) foreach (var t in go.GetComponentsInChildren<Transform>(true)) FillReferences(t.gameObject, 0);
		// The share picture is 512 x 512.
		((Camera)Get(shareRoom, "Camera")).targetTexture = new RenderTexture(512, 512, 16);
		SceneSettings.Apply(save.GetComponent<SaveManager>());
		pool.onPoolProgress += p => Debug.Log("Loading: " + (p * 100).ToString("F0") + "%");
		foreach (var go in objects) go.SetActive(true);
	}

	/// <summary>The screen types that have a class of their own.</summary>
	static readonly Dictionary<InterfaceScreenType, Type> ScreenClasses = new Dictionary<InterfaceScreenType, Type>
	{
		{ InterfaceScreenType.StartOfRun, typeof(StartOfRunInterfaceScreen) },
		{ InterfaceScreenType.Options, typeof(OptionsInterfaceScreen) },
		{ InterfaceScreenType.LanguageSelect, typeof(LanguageSelectInterfaceScreen) },
		{ InterfaceScreenType.PauseGameplay, typeof(PauseInterfaceScreen) },
		{ InterfaceScreenType.Cheat, typeof(CheatsInterfaceScreen) },
		{ InterfaceScreenType.Quests, typeof(QuestsInterfaceScreen) },
		{ InterfaceScreenType.GameTip, typeof(TipInterfaceScreen) },
		{ InterfaceScreenType.PrizeMachine, typeof(PrizeMachineInterfaceScreen) },
		{ InterfaceScreenType.CharacterUnlocked, typeof(CharacterUnlockedInterfaceScreen) },
		{ InterfaceScreenType.LevelUp, typeof(LevelUpInterfaceScreen) },
		{ InterfaceScreenType.CharacterSelect, typeof(CharacterSelectInterfaceScreen) },
		{ InterfaceScreenType.ScoreResults, typeof(ScoreResultsInterfaceScreen) },
		{ InterfaceScreenType.Highscore, typeof(HighscoreInterfaceScreen) },
	};

	/// <summary>The interface: a screen per screen type (a plain InterfaceScreen where the type has no
	/// class of its own) and the pieces the interface manager shows for every screen.</summary>
	static void BuildInterface(GameObject root, HeroShareRoom shareRoom, DungeonCutout cutout, HeroDeathCapturer capturer)
	{
		var manager = root.GetComponent<InterfaceManager>();
		Func<string, Type[], Component> child = (name, types) =>
		{
			var go = new GameObject(name);
			go.transform.SetParent(root.transform, false);
			foreach (var t in types) go.AddComponent(t);
			return go.GetComponent(types[types.Length - 1]);
		};
		foreach (InterfaceScreenType type in Enum.GetValues(typeof(InterfaceScreenType)))
		{
			if (type == InterfaceScreenType.Unknown) continue;
			var screen = (InterfaceScreen)child(type + " Screen", new[] { ScreenClasses.TryGetValue(type, out var screenClass) ? screenClass : typeof(InterfaceScreen) });
			screen.type = type;
			screen.displayGameplayInterface = type == InterfaceScreenType.Gameplay;
			if (type == InterfaceScreenType.Gameplay) screen.underlayType = InterfaceUnderlayType.NoUnderlay;
			screen.displayCoins = screen.displayLevel = screen.displayLogo = screen.requiresLogoTransition = type == InterfaceScreenType.StartOfRun;
			if (type == InterfaceScreenType.GameOverActions) { screen.displayBackButton = true; screen.backButtonDestinationOverride = InterfaceScreenType.StartOfRun; }
			if (type == InterfaceScreenType.Credits) screen.displayBackButton = true;
		}
		var quests = root.GetComponentInChildren<QuestsInterfaceScreen>(true);
		var questPanel = new GameObject("Quest Panel", typeof(RectTransform), typeof(CanvasGroup), typeof(QuestPanel));
		questPanel.transform.SetParent(quests.transform, false);
		// The prefab's progress text reads "<progress> / <goal>".
		FillReferences(questPanel, 0);
		SceneSettings.Set(Get(questPanel.GetComponent<QuestPanel>(), "progressTitle"), "localizationID", "slash");
		EngineLoop.MakeAsset(questPanel);
		SceneSettings.Set(quests, "questPanelPrefab", questPanel.GetComponent<QuestPanel>());
		var underlay = (InterfaceUnderlay)child("Underlay", new[] { typeof(UnityEngine.UI.Image), typeof(InterfaceUnderlay) });
		SceneSettings.Set(underlay, "lightUnderlayColor", new Color(0, 0, 0, 0.3f));
		SceneSettings.Set(underlay, "darkUnderlayColor", new Color(0, 0, 0, 0.6f));
		SceneSettings.Set(underlay, "opaqueUnderlayColor", Color.black);
		SceneSettings.Set(manager, "underlay", underlay);
		var gameplay = (GameplayInterface)child("Gameplay Interface", new[] { typeof(CanvasGroup), typeof(GameplayInterface) });
		SceneSettings.Set(gameplay, "group", gameplay.GetComponent<CanvasGroup>());
		SceneSettings.Set(manager, "gameplayInterface", gameplay);
		// Six hearts in the gameplay interface, each an image in a group of its own.
		var hearts = Enumerable.Range(0, 6).Select(i => { var go = new GameObject("Heart", typeof(RectTransform), typeof(CanvasGroup), typeof(UnityEngine.UI.Image)); go.transform.SetParent(gameplay.transform, false); return go; }).ToArray();
		SceneSettings.Set(gameplay, "heartGroups", hearts.Select(x => x.GetComponent<CanvasGroup>()).ToArray());
		SceneSettings.Set(gameplay, "heartImages", hearts.Select(x => x.GetComponent<UnityEngine.UI.Image>()).ToArray());
		SceneSettings.Set(manager, "restartOverlay", child("Restart Overlay", new[] { typeof(RestartOverlay) }));
		var dialog = (DialogOverlay)child("Dialog", new[] { typeof(CanvasGroup), typeof(DialogOverlay) });
		FillReferences(dialog.gameObject, 1);
		((RentenorButton)Get(dialog, "confirmButton")).onClick.AddListener(dialog.Confirm);
		((RentenorButton)Get(dialog, "cancelButton")).onClick.AddListener(dialog.Cannel);
		SceneSettings.Set(manager, "dialogOverlay", dialog);
		SceneSettings.Set(manager, "inGamePushOverlay", child("In Game Push", new[] { typeof(CanvasGroup), typeof(InGamePushOverlay) }));
		SceneSettings.Set(manager, "heroShareRoom", shareRoom);
		SceneSettings.Set(manager, "heroDeathCapturer", capturer);
		// The select button's notice badge is a pulsing "!".
		var startScreen = root.GetComponentInChildren<StartOfRunInterfaceScreen>(true);
		FillReferences(startScreen.gameObject, 0);
		var notice = (GameObject)Get(Get(startScreen, "selectButton"), "notice");
		notice.AddComponent<TMPro.TextMeshProUGUI>().text = "!";
		notice.AddComponent<PulseText>();
		// The touch hint's hand, shown (and pulsing) while its animator plays a hint.
		var hinter = (TouchHinter)child("Touch Hinter", new[] { typeof(Animator), typeof(UnityEngine.UI.Image), typeof(PulseImage), typeof(TouchHinter) });
		SceneSettings.Set(hinter, "animator", hinter.GetComponent<Animator>());
		hinter.GetComponent<PulseImage>().image = hinter.GetComponent<UnityEngine.UI.Image>();
		hinter.GetComponent<PulseImage>().image.enabled = false;
		manager.rewardInfos = Enum.GetValues(typeof(LevelUpRewardType)).Cast<LevelUpRewardType>()
			.Select(t => new LevelUpRewardInfo { RewardType = t, Icon = Resources.Load<Sprite>("Interface/Reward " + t) }).ToArray();
		// The prize machine stands in its poser's first child.
		var prize = root.GetComponentInChildren<PrizeMachineInterfaceScreen>(true);
		var poser = new GameObject("Machine Poser", typeof(RectTransform));
		poser.transform.SetParent(prize.transform, false);
		new GameObject("Machine Stand", typeof(RectTransform)).transform.SetParent(poser.transform, false);
		SceneSettings.Set(prize, "machinePoserPrefab", poser.GetComponent<RectTransform>());
		// Character select: its preview room, the random and offerwall entries, six heart and sword icons,
		// and the special offer's fade (an image on its group).
		var select = root.GetComponentInChildren<CharacterSelectInterfaceScreen>(true);
		SceneSettings.Set(select, "dungeonCutout", cutout);
		SceneSettings.Set(select, "randomCharacterPrefab", Resources.Load<Player>("GridObjects/Preview/Random Hero"));
		SceneSettings.Set(select, "offerwallCharacterPrefab", Resources.Load<Player>("GridObjects/Preview/Offerwall Hero"));
		Func<string, GameObject> image = name => { var go = new GameObject(name, typeof(RectTransform), typeof(UnityEngine.UI.Image)); go.transform.SetParent(select.transform, false); return go; };
		foreach (var icons in new[] { "hearts", "swords" }) SceneSettings.Set(select, icons, Enumerable.Range(0, 6).Select(i => image(icons).GetComponent<UnityEngine.UI.Image>()).ToArray());
		SceneSettings.Set(select, "specialGroup", image("specialGroup").AddComponent<CanvasGroup>());
		// The results' scores fold away through the layout height of their container.
		var results = root.GetComponentInChildren<ScoreResultsInterfaceScreen>(true);
		var scores = new GameObject("Collapsible Score Container", typeof(RectTransform), typeof(UnityEngine.UI.LayoutElement));
		scores.transform.SetParent(results.transform, false);
		SceneSettings.Set(results, "_collapsibleScoreContainer", scores.GetComponent<RectTransform>());
	}

	static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	/// <summary>Fills each unset serialized reference of the object's components, as a saved scene holds them.</summary>
	public static void FillReferences(GameObject go, int depth)
	{
		if (depth > 3) return;
		foreach (var c in go.GetComponents<Component>().ToList())
		{
			for (var t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized) continue;
					// An interface sound gets a blank clip, as missing art does.
					if (f.GetValue(c) is InterfaceSound sound && sound.possibleSounds.Length == 0) sound.possibleSounds = new[] { (AudioClip)Placeholder(go, f.Name, typeof(AudioClip), depth) };
					if (!typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract) continue;
					if ((UnityEngine.Object)f.GetValue(c) != null) continue;
					f.SetValue(c, Placeholder(go, f.Name, f.FieldType, depth));
				}
			}
		}
	}

	static UnityEngine.Object Placeholder(GameObject owner, string name, Type type, int depth)
	{
		if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))
		{
			var child = new GameObject(name);
			child.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) return child;
			// Interface pieces sit on a RectTransform; a progress bar sizes its bar, its first child.
			if (typeof(UIBehaviour).IsAssignableFrom(type)) child.AddComponent<RectTransform>();
			if (type == typeof(ProgressBar)) new GameObject("Bar", typeof(RectTransform)).transform.SetParent(child.transform, false);
			var component = type == typeof(Transform) ? child.transform : child.AddComponent(type);
			FillReferences(child, depth + 1);
			// A prefab is an asset, as the Resources prefabs are: its copies come out active.
			if (name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase)) EngineLoop.MakeAsset(child);
			return component;
		}
		var blank = (UnityEngine.Object)Activator.CreateInstance(type, true);
		blank.name = name;
		return blank;
	}
}
