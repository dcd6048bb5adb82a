using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Character select as the scene holds it: browsing the heroes with the preview room, choosing one
/// for the next run, the special hero's offer with the unpaid store, and the costume list.
/// </summary>
public class CharacterSelectTests : GameTestBase
{
	SaveManager Save { get { return SaveManager.Instance; } }
	CharacterSelectInterfaceScreen Screen { get { return (CharacterSelectInterfaceScreen)InterfaceManager.Instance.CurrentScreen; } }

	static readonly string[] Open = { "0 Interface TransitionToScreen CharacterSelect Screen" };

	/// <summary>Past the tutorial, with the knight chosen.</summary>
	void BootWithKnight()
	{
		Boot();
		Save.SetTutorialCompleted(TutorialStage.Completed);
		TutorialManager.LoadTutorialCompleted(TutorialStage.Completed);
		Save.SetSelectedPlayer("knight");
	}

	T Find<T>(string name) where T : Component { return Screen.transform.Find(name).GetComponent<T>(); }

	[Fact]
	public void TheArrowKeysBrowseTheHeroesInThePreviewRoomAndEscapeKeepsTheChosenOne()
	{
		BootWithKnight();
		var camera = GameObject.Find("Main Camera").transform;
		Vector3 gameplayView = camera.position;

		Taps.Run(Open, 3);
		Assert.Equal("knight", Screen.SelectedPlayer.id);
		Assert.Equal(GameObject.Find("Character Select View").transform.position, camera.position);
		// The knight faces a dummy that steps up to him below.
		var cutout = Object.FindObjectOfType<DungeonCutout>();
		Assert.Contains(cutout.gridObjects, x => x.id == "preview_dummy" && x.facingDirection == IntVector2.up);
		Assert.Contains(Screen.SelectedPlayer, cutout.gridObjects);

		// Past the knight comes the random hero, then the first locked one.
		Taps.Run(new[] { "0 key RightArrow", "2 key RightArrow", "4 key LeftArrow" }, 6);
		Assert.Equal("random", Screen.SelectedPlayer.id);
		Assert.Equal("Random hero", Find<RentenorText>("characterName").TextMesh.text);
		Assert.Same(Screen.SelectedPlayer, PlayerManager.Instance.TemporarySelectedPlayer);

		Taps.Run(new[] { "0 key Escape" }, 2);
		Assert.Equal(InterfaceScreenType.StartOfRun, InterfaceManager.Instance.CurrentScreen.type);
		Assert.Equal("knight", Save.CurrentCharacterID);
		Assert.Equal(gameplayView, camera.position);
		Assert.Null(PlayerManager.Instance.TemporarySelectedPlayer);
	}

	[Fact]
	public void TheMovingDummyGlidesBackToItsCellAsItSteppedUp()
	{
		BootWithKnight();
		Taps.Run(Open, 1);
		var dummy = Object.FindObjectOfType<DungeonCutout>().gridObjects.Single(x => x.id == "preview_dummy" && x.facingDirection == IntVector2.up);
		IntVector2 start = dummy.gridPos;

		// Up to the knight, turned about, and back on its cell: the model is still on its way.
		Assert.True(EngineLoop.RunUntil(() => dummy.gridPos == start && dummy.facingDirection == IntVector2.down, 5));
		Assert.NotEqual(start.ToVector3X0Z(), dummy.transform.localPosition);
		EngineLoop.Run(0.5f);
		Assert.Equal(start.ToVector3X0Z(), dummy.transform.localPosition);
	}

	[Fact]
	public void SelectSavesTheHeroAndTheNextRunStartsWithIt()
	{
		BootWithKnight();

		Taps.Run(Open.Concat(new[] { "3 key LeftArrow", "5 CharacterSelect Screen Select" }), 7);

		Assert.Equal("archer", Save.CurrentCharacterID);
		Assert.Equal(InterfaceScreenType.StartOfRun, InterfaceManager.Instance.CurrentScreen.type);
		Assert.Equal("archer", PlayerManager.Instance.CurrentPlayer.id);
		Restart();
		Assert.Equal("archer", PlayerManager.Instance.CurrentPlayer.id);
	}

	[Fact]
	public void TheSpecialHeroStaysLockedWhenTheStoreAnswersUnpaid()
	{
		BootWithKnight();
		var pirate = ResourcesManager.GetAllPlayers().Single(p => p.id == "pirate");

		// Opened on the pirate, as a new hero is shown, without changing the chosen hero, once the
		// store has listed its products.
		EngineLoop.Run(5);
		InterfaceManager.Instance.TransitionToCharacterSelectWithNewCharacter(pirate);
		Taps.Run(new[] { "3 CharacterSelect Screen Select" }, 4);
		Assert.Equal("pirate", Screen.SelectedPlayer.id);
		Assert.Equal(1f, Find<CanvasGroup>("specialGroup").alpha);
		Assert.Equal("Pirate + bonus coins", Find<RentenorText>("specialTitle").TextMesh.text);

		Taps.Run(new[] { "0 CharacterSelect Screen BuySpecialHero" }, 2);

		Assert.False(Save.IsHeroUnlocked("pirate"));
		Assert.Contains("[Log] Yodo1U3dPayment.purchase: iap_player_pirate (paid: False)", Debug.Lines);
		Assert.Contains(Debug.Lines, l => l.Contains("Buying player failed: pirate_pack"));
		Assert.Equal("Comes with the pirate pack.", Find<RentenorText>("characterDescription").TextMesh.text);
		Assert.Equal("knight", Save.CurrentCharacterID);
	}

	[Fact]
	public void CostumesOpenARowPerLevelAndClose()
	{
		BootWithKnight();
		Taps.Run(Open, 3);
		var rows = Screen.transform.Find("costumesRowContainer");

		Taps.Run(new[] { "0 CharacterSelect Screen OpenCostumes" }, 1);
		Assert.Equal(PlayerManager.Instance.GetMaxLevel(Screen.SelectedPlayer), rows.childCount);
		Assert.True(Find<CanvasGroup>("costumeOverlayGroup").interactable);

		Taps.Run(new[] { "0 CharacterSelect Screen CloseCostumeOverlay" }, 1);
		Assert.Equal(0, rows.childCount);
		Assert.Equal(0f, Find<CanvasGroup>("costumeOverlayGroup").alpha);
	}

	[Fact]
	public void AChosenCostumeRowIsSavedAndKeptOnTheNextStart()
	{
		BootAfterTutorial();
		Save.SetSelectedPlayer("archer");
		var archer = ResourcesManager.GetAllPlayers().Single(p => p.id == "archer");
		// Level 4 gives the archer his second costume, which he wears.
		foreach (int experience in new[] { 100, 200, 350 }) Save.AddExperienceToHero(archer, experience);
		Save.SetHeroCostumeIndex(archer, 1);

		Taps.Run(Open.Concat(new[] { "3 CharacterSelect Screen OpenCostumes", "4 costumeSelectRowPrefab(Clone) SelectButtonClicked" }), 6);

		Assert.Equal(0, Save.GetHeroCostumeIndex(archer));
		Restart();
		Assert.Equal(0, Save.GetHeroCostumeIndex(archer));
	}
}
