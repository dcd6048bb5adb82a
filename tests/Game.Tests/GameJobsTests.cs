/*
 * Checks the game's core services after Boot: the resource pool and save file of a first run, the
 * save across a restart, coin arithmetic, random hero unlocks, experience and levels, confirm
 * dialogs, screen transitions and store purchases. Each test starts from Boot, reads state mostly
 * through the SaveManager and InterfaceManager singletons, and runs engine frames so that
 * transitions and callbacks finish before the asserts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Yodo1U3d;

/// <summary>
/// The jobs of the program as the start joins it: boot, save, coins, heroes, dialogs, screens and
/// purchases.
/// </summary>
public class GameJobsTests : GameTestBase
{
	SaveManager Save { get { return SaveManager.Instance; } }
	InterfaceManager Interface { get { return Singleton<InterfaceManager>.Instance; } }

	Player Hero(string id) { return ResourcesManager.GetAllPlayers().Single(p => p.id == id); }

	[Fact]
	public void FirstRunFillsThePoolMakesTheSaveStartsTheSdksAndShowsStartOfRun()
	{
		Boot();

		Assert.True(ResourcesManager.Instance.Populated);
		Assert.True(File.Exists(Save.SaveDataPath));
		Assert.Contains(Debug.Lines, l => l.Contains("Creating save data"));
		Assert.Contains(Debug.Lines, l => l.Contains("Yodo1U3dAccount.submitUser"));
		Assert.Equal(InterfaceScreenType.StartOfRun, Interface.CurrentScreen.type);
		Assert.Equal(150, Save.Coins);
		// Sorting makes the check independent of the order in which the two starting heroes were
		// unlocked.
		Assert.Equal(new[] { "archer", "knight" }, Save.GetAllUnlockedPlayers().Select(p => p.id).OrderBy(x => x));
	}

	[Fact]
	public void TheSaveSurvivesARestart()
	{
		Boot();
		Save.AddCoins(500, CoinSourceReason.Quest, "test");
		Save.UnlockSpecificCharacter("rogue");
		Save.PreferredLanguage = (int)SystemLanguage.ChineseSimplified;

		// Only lines logged after this count are searched, which proves the restart loaded the
		// existing save instead of creating a new one.
		int logged = Debug.Lines.Count;
		Restart();

		Assert.DoesNotContain(Debug.Lines.Skip(logged), l => l.Contains("Creating save data"));
		// The 150 starting coins plus the 500 added give 650.
		Assert.Equal(650, Save.Coins);
		Assert.True(Save.IsHeroUnlocked("rogue"));
		Assert.Equal((int)SystemLanguage.ChineseSimplified, Save.PreferredLanguage);
	}

	[Fact]
	public void CoinRules()
	{
		Boot();
		int start = Save.Coins;
		Assert.True(TutorialManager.IsTutorialInProgress);
		// Marking the package bought directly sets it up without going through the store.
		Save.GetPurchasePackage("pirate_pack").purchased = true;

		// During the tutorial the tripled-pickup package does not multiply.
		Save.AddCoins(10, CoinSourceReason.Pickup, "test");
		Assert.Equal(start + 10, Save.Coins);

		Save.SetTutorialCompleted(TutorialStage.Completed);
		TutorialManager.LoadTutorialCompleted(TutorialStage.Completed);
		Save.AddCoins(10, CoinSourceReason.Pickup, "test");
		Save.AddCoins(10, CoinSourceReason.Quest, "test");
		// After the tutorial a pickup of 10 becomes 30 under the package, while a quest reward of
		// 10 stays 10.
		Assert.Equal(start + 10 + 30 + 10, Save.Coins);

		// Removing more than the balance leaves it at 0 and does not go negative.
		Save.RemoveCoins(100000, CoinSinkReason.HeroRaffle, "test");
		Assert.Equal(0, Save.Coins);
	}

	[Fact]
	public void UnlockingARandomHero()
	{
		Boot();
		Assert.Equal(PlayerUnlockResultType.CannotAfford, Save.UnlockNewRandomCharacter().type);

		// With every vending-machine hero already owned, a random unlock can only return one
		// already owned, yet the coin cost is still charged.
		foreach (var p in ResourcesManager.GetAllPlayers().Where(p => p.availableInVendingMachine)) Save.UnlockSpecificCharacter(p.id);
		Save.AddCoins(Save.CostToUnlockNewCharacter, CoinSourceReason.Quest, "test");
		int coins = Save.Coins;
		var old = Save.UnlockNewRandomCharacter();
		Assert.Equal(PlayerUnlockResultType.OldCharacterUnlocked, old.type);
		Assert.Equal(coins - Save.CostToUnlockNewCharacter, Save.Coins);

		var fresh = Save.UnlockNewRandomCharacter(useCoins: false);
		Assert.Equal(PlayerUnlockResultType.OldCharacterUnlocked, fresh.type);
	}

	[Fact]
	public void HeroExperienceAndLevels()
	{
		Boot();
		var knight = Hero("knight");
		int level = Save.GetHeroLevel(knight);
		int needed = Singleton<PlayerManager>.Instance.GetExperienceToLevelUp(level);

		Assert.Equal(HeroAddExperienceResult.ExperienceAdded, Save.AddExperienceToHero(knight, needed - 1));
		// Adding needed - 1 stays just below the threshold; adding 3 more crosses it by 2, so
		// (needed - 1) + 3 - needed = 2 experience carries over into the new level.
		Assert.Equal(HeroAddExperienceResult.LeveledUp, Save.AddExperienceToHero(knight, 3));
		Assert.Equal(level + 1, Save.GetHeroLevel(knight));
		Assert.Equal(2, Save.GetHeroExperience(knight));

		// Large chunks are added until a call stops reporting a level-up, which must leave the
		// hero at his max level.
		while (Save.AddExperienceToHero(knight, 100000) == HeroAddExperienceResult.LeveledUp) { }
		Assert.Equal(Singleton<PlayerManager>.Instance.GetMaxLevel(knight), Save.GetHeroLevel(knight));
		Assert.Equal(HeroAddExperienceResult.HeroAlreadyMaxLevel, Save.AddExperienceToHero(knight, 1));
	}

	[Fact]
	public void AConfirmDialogCallsTheAnswerGiven()
	{
		Boot();
		int yes = 0, no = 0;
		Interface.ShowConfirmDialog("quit_confirm", () => yes++, noAction: () => no++);
		EngineLoop.RunFrames(30);
		var dialog = Interface.GetComponentInChildren<DialogOverlay>();
		Assert.True(dialog.IsActive);

		dialog.Confirm();
		EngineLoop.RunFrames(30);
		// Confirm ran only the yes action.
		Assert.Equal((1, 0), (yes, no));

		Interface.ShowConfirmDialog("quit_confirm", () => yes++, noAction: () => no++);
		EngineLoop.RunFrames(30);
		dialog.Cannel();
		// Cannel runs the no action at once; no frames are run before the check.
		Assert.Equal((1, 1), (yes, no));
	}

	[Fact]
	public void AScreenTransitionExitsTheCurrentScreenAndEntersTheNext()
	{
		Boot();
		var start = Interface.CurrentScreen;

		Interface.TransitionToScreenType(InterfaceScreenType.Options);
		EngineLoop.RunFrames(60);
		Assert.Equal(InterfaceScreenType.Options, Interface.CurrentScreen.type);
		// The screen that was left is recorded as the previous one and deactivated.
		Assert.Same(start, Interface.PreviousScreen);
		Assert.False(start.gameObject.activeSelf);
		Assert.True(Interface.CurrentScreen.Active);

		Interface.TransitionBackToPreviousScreen();
		EngineLoop.RunFrames(60);
		// Going back brings up the same screen instance, not a new one.
		Assert.Same(start, Interface.CurrentScreen);
	}

	[Fact]
	public void APurchaseIsRefusedByTheStoreAndCompletedWhenPaid()
	{
		Boot();
		string lastResult = null;
		Singleton<CollusionManager>.Instance.onPurchaseResult += (id, ok) => lastResult = id + ":" + ok;

		Yodo1Manager.Instance.Purchase("player_pirate");
		EngineLoop.RunFrames(5);
		// A store answer for the product player_pirate is reported under the package id
		// pirate_pack.
		Assert.Equal("pirate_pack:False", lastResult);
		Assert.False(Save.IsHeroUnlocked("pirate"));

		try
		{
			Yodo1U3dPayment.TestAnswersPaid = true;
			Yodo1Manager.Instance.Purchase("player_pirate");
			EngineLoop.RunFrames(5);
		}
		finally { Yodo1U3dPayment.TestAnswersPaid = false; }
		Assert.Equal("pirate_pack:True", lastResult);
		Assert.True(Save.IsHeroUnlocked("pirate"));
		Assert.True(Save.GetPurchasePackage("pirate_pack").purchased);
	}
}
