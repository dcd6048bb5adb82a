using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hero screens as the scene holds them: the prize machine, the unlocked hero, the level up
/// and the costume rows.
/// </summary>
public class HeroScreensTests : GameTestBase
{
	SaveManager Save { get { return SaveManager.Instance; } }
	InterfaceManager Interface { get { return InterfaceManager.Instance; } }

	static readonly string[] UseMachine = { "0 Interface TransitionToScreen PrizeMachine Screen", "2 PrizeMachine Screen UseMachineButton" };

	Player Hero(string id) { return ResourcesManager.GetAllPlayers().Single(p => p.id == id); }

	string Text(string name) { return Interface.CurrentScreen.transform.Find(name).GetComponent<RentenorText>().TextMesh.text; }

	void BootAfterTutorial(int coins)
	{
		BootAfterTutorial();
		if (coins > 0) Save.AddCoins(coins, CoinSourceReason.Quest, "test");
	}

	[Fact]
	public void ThePrizeMachineSpendsTheCoinsAndShowsTheNewHero()
	{
		BootAfterTutorial(500);
		int coins = Save.Coins;
		// With this seed the machine draws a hero not yet unlocked.
		UnityEngine.Random.InitState(0);

		Taps.Run(UseMachine, 5);

		Assert.Equal(coins - 500, Save.Coins);
		Assert.Equal(InterfaceScreenType.CharacterUnlocked, Interface.CurrentScreen.type);
		var shown = Interface.CurrentScreen.GetComponentInChildren<Player>();
		Assert.True(shown.availableInVendingMachine && Save.IsHeroUnlocked(shown));
		Assert.Equal("New hero!", Text("title"));
		Assert.Equal(shown.id, Save.CurrentCharacterID);

		// Sharing sends the picture the share room took of the hero.
		Taps.Run(new[] { "0 CharacterUnlocked Screen Share" }, 1);
		Assert.Contains(Debug.Lines, l => l.Contains("shareMessageWithImage") && l.Contains("I just unlocked " + Interface.GetLocalizedString(shown.localizationID)));
	}

	[Fact]
	public void WithTooFewCoinsTheMachineGivesNothing()
	{
		BootAfterTutorial(0);

		Taps.Run(UseMachine, 5);

		Assert.Equal(150, Save.Coins);
		Assert.Equal(2, Save.GetAllUnlockedPlayers().Count);
		Assert.Equal(InterfaceScreenType.PrizeMachine, Interface.CurrentScreen.type);
	}

	[Fact]
	public void AnOldHeroWonAgainGivesExperienceAndItsLevelUpShows()
	{
		BootAfterTutorial(500);
		// Every hero the machine can draw is owned, one experience short of level 2.
		foreach (var p in ResourcesManager.GetAllPlayers().Where(p => p.availableInVendingMachine || Save.IsHeroUnlocked(p)))
		{
			Save.UnlockSpecificCharacter(p.id);
			Save.AddExperienceToHero(p, 99);
		}

		Taps.Run(UseMachine.Append("6 CharacterUnlocked Screen LevelUpTransitionButtonClicked"), 8);

		var shown = Interface.CurrentScreen.GetComponentInChildren<Player>();
		Assert.Equal(2, Save.GetHeroLevel(shown));
		Assert.Equal(99 + PlayerManager.Instance.GetExperienceToAddFromDuplicate(1) - 100, Save.GetHeroExperience(shown));
		Assert.Equal(InterfaceScreenType.LevelUp, Interface.CurrentScreen.type);
		Assert.Equal("2", Text("_levelText"));
	}

	[Fact]
	public void LevelUpShowsTheRewardOfTheLevelReached()
	{
		BootAfterTutorial(0);
		// The archer's fourth level brings its second costume.
		foreach (int experience in new[] { 100, 200, 350 }) Save.AddExperienceToHero(Hero("archer"), experience);

		Interface.TransitionToLevelUp(Hero("archer"));
		EngineLoop.RunFrames(60);

		Assert.Equal(InterfaceScreenType.LevelUp, Interface.CurrentScreen.type);
		Assert.Equal("4", Text("_levelText"));
		Assert.Equal("New costume", Text("_upgradeText"));
		Assert.Equal(1, Save.GetHeroCostumeIndex(Hero("archer")));
	}

	[Fact]
	public void ACostumeIsLockedBelowItsLevelAndWornOnceReached()
	{
		BootAfterTutorial(0);
		var archer = Hero("archer");
		// A row as character select makes it from its row prefab, wearing the costume it offers.
		var row = new GameObject("Costume Row", typeof(CostumeSelectRow)).GetComponent<CostumeSelectRow>();
		MainScene.FillReferences(row.gameObject, 0);
		row.OnCostumeSelected += r => Save.SetHeroCostumeIndex(r.hero, r.costumeIndex);
		var select = row.transform.Find("_selectButton").GetComponent<RentenorButton>();

		row.Init(archer, 4);
		Assert.True(select.disabledAndHidden);
		Assert.Equal("player_costume_unlock", row.transform.Find("_lockedText").GetComponent<RentenorText>().LocalizationID);

		foreach (int experience in new[] { 100, 200, 350 }) Save.AddExperienceToHero(archer, experience);
		row.Init(archer, 4);
		Assert.False(select.disabledAndHidden);
		row.SelectButtonClicked();
		Assert.Equal(1, Save.GetHeroCostumeIndex(archer));
	}
}
