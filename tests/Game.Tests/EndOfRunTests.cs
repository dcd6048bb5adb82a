/*
 * Plays a run until the hero dies and checks what follows: the score results, the score turned
 * into hero experience and levels, heroes unlocked during the run, the game over actions and the
 * highscore screen. Each test boots, then calls DieInTheSecondRoom and drives the screens with
 * Escape presses or named button taps. It then reads the current screen type, on-screen texts and
 * the SaveManager, and uses Restart where a result has to outlive the session.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a run: the score results, the hero's experience, the heroes earned in the run, the
/// game over actions and the highscore screen.
/// </summary>
public class EndOfRunTests : GameTestBase
{
	InterfaceScreenType Screen { get { return Interface.CurrentScreen.type; } }
	InterfaceManager Interface { get { return InterfaceManager.Instance; } }
	SaveManager Save { get { return SaveManager.Instance; } }

	Player Hero(string id) { return ResourcesManager.GetAllPlayers().Single(p => p.id == id); }

	/// <summary>
	/// Finds a child of the current screen by name and reads its text; if no child has that name,
	/// GetComponent is called on null and the test fails with an exception.
	/// </summary>
	string Text(string name) { return Interface.CurrentScreen.transform.Find(name).GetComponent<RentenorText>().TextMesh.text; }

	/// <summary>Into the second room (a slime defeated, a coin picked up), up to its slime, which kills the hero.</summary>
	internal static void DieInTheSecondRoom()
	{
		// Adds one more UpArrow at second 8 to the shared route into the second room, which walks
		// the hero into the slime; the taps run for 9 seconds.
		Taps.Run(RunTests.ToSecondRoom.Append("8 key UpArrow"), 9);
		// The test fails unless the hero is dead within the limit, so a slime that doesn't kill
		// makes a clear failure rather than a later, confusing one.
		Assert.True(EngineLoop.RunUntil(() => PlayerManager.Instance.CurrentPlayer.health.dead, 20));
		// The extra frames let the interface move on from the death before callers read the
		// screen.
		EngineLoop.RunFrames(30);
	}

	[Fact]
	public void TheResultsShowTheRunThenItsScoreBecomesExperienceAndTheGameOverActionsLeadBackToTheStart()
	{
		Boot();
		DieInTheSecondRoom();

		// The HUD's hearts followed the slime's hits on the tutorial's knight.
		Assert.Equal(new[] { "emptyHeart", "emptyHeart", "emptyHeart" }, Interface.transform.Find("Gameplay Interface").GetComponentsInChildren<CanvasGroup>().Where(x => x.name == "Heart" && x.alpha == 1).Select(x => x.GetComponent<UnityEngine.UI.Image>().sprite.name));
		Assert.Equal(InterfaceScreenType.ScoreResults, Screen);
		// The one easy monster is the slime defeated in the first room.
		Assert.Equal(1, Interface.CurrentScreen.transform.Find("_easyMonstersContainer").childCount);
		Assert.Equal("5", Text("_easyScoreText"));
		Assert.Equal("1", Text("_coinScoreText"));
		int score = PlayerManager.Instance.GetTotalScoreForAllTypes();

		// The first Escape leaves the results and the second moves on; between them the run's
		// score is added as experience.
		Taps.Run(new[] { "0 key Escape", "1 key Escape" }, 3);
		// The score read on the results screen must arrive whole as experience on the hero who
		// just played.
		Assert.Equal(score, Save.GetHeroExperience(PlayerManager.Instance.PreviousPlayerPrefab));
		Assert.Equal(InterfaceScreenType.GameOverActions, Screen);
		Assert.Equal(1, Interface.transform.Find("backButton").GetComponent<CanvasGroup>().alpha);

		Taps.Run(new[] { "0 Interface BackButtonClicked" }, 3);
		Assert.Equal(InterfaceScreenType.StartOfRun, Screen);
	}

	[Fact]
	public void AScoreThatFillsTheBarLeadsToTheLevelUp()
	{
		Boot();
		// Starting at 99 experience, any positive run score pushes the knight past his first level
		// threshold, so the level-up screen follows.
		Save.AddExperienceToHero(Hero("knight"), 99);
		DieInTheSecondRoom();

		Taps.Run(new[] { "0 key Escape", "1 key Escape" }, 3);

		Assert.Equal(2, Save.GetHeroLevel(Hero("knight")));
		Assert.Equal(InterfaceScreenType.LevelUp, Screen);
	}

	[Fact]
	public void AHeroWhoseUnlockIsReachedInTheRunIsUnlockedAndShownAfterTheResults()
	{
		BootAfterTutorial();
		var rogue = Hero("rogue");
		// One monster short: the first room's slime completes the count.
		Save.Stats.SetStatAmount(QuestEventType.DefeatMonster, "skeleton", rogue.GetComponent<CustomHeroUnlock>().TotalAmountRequired - 1);
		DieInTheSecondRoom();
		// At the results the unlock is only queued; it is saved after the results are left.
		Assert.Contains("rogue", Interface.PlayersToUnlockAtEndOfRun);
		Assert.False(Save.IsHeroUnlocked(rogue));

		Taps.Run(new[] { "0 key Escape", "1 key Escape" }, 3);

		Assert.Equal(InterfaceScreenType.CharacterUnlocked, Screen);
		Assert.Equal("rogue", Interface.CurrentScreen.GetComponentInChildren<Player>().id);
		Assert.True(Save.IsHeroUnlocked(rogue));
		// Showing the unlocked hero clears the queue, so he is not shown twice.
		Assert.Empty(Interface.PlayersToUnlockAtEndOfRun);

		Taps.Run(new[] { "0 key Escape" }, 2);
		Assert.Equal(InterfaceScreenType.GameOverActions, Screen);
	}

	[Fact]
	public void TheRunsScoreIsKeptAsTheHerosHighscoreAndShownOnTheNextStart()
	{
		BootAfterTutorial();
		DieInTheSecondRoom();
		int score = PlayerManager.Instance.GetTotalScoreForAllTypes();
		// A positive score keeps the highscore check from passing on an empty highscore.
		Assert.True(score > 0);
		Assert.Equal(score, Save.GetHighscore(PlayerManager.Instance.PreviousPlayerPrefab));

		Restart();
		// After the restart, the start screen shows the kept highscore.
		Assert.Equal("" + score, Text("rentenorScoreText"));
	}

	[Fact]
	public void TheHighscoreScreenSavesTheRunsScoreSharesTheDeathAndMovesOn()
	{
		BootAfterTutorial();
		DieInTheSecondRoom();
		int score = PlayerManager.Instance.GetTotalScoreForAllTypes();

		// Opens the highscore screen, shares, then asks for the ticket ad, which hides its button.
		Taps.Run(new[] { "0 Interface TransitionToScreenType Highscore", "2 Highscore Screen ShareButtonClicked", "3 Highscore Screen ShowTicketAd" }, 4);

		Assert.Equal(InterfaceScreenType.Highscore, Screen);
		Assert.Equal("" + score, Text("scoreText"));
		Assert.Equal(score, Save.GetHighscore(PlayerManager.Instance.PreviousPlayerPrefab));
		// The share goes through the logged SDK call, with the score in its message.
		Assert.Contains(Debug.Lines, l => l.Contains("shareMessageWithImage") && l.Contains("I scored " + score));
		Assert.True(Interface.CurrentScreen.transform.Find("ticketButton").GetComponent<RentenorButton>().disabledAndHidden);

		Taps.Run(new[] { "0 Highscore Screen ContinueButtonClicked" }, 2);
		Assert.Equal(InterfaceScreenType.GameOverActions, Screen);
	}
}
