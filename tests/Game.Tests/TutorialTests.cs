using UnityEngine;
using Xunit;

/// <summary>
/// The tutorial on a fresh save: the knight's run, the archer from the prize machine, the archer's
/// run, and the game after it.
/// </summary>
public class TutorialTests : GameTestBase
{
	InterfaceManager Interface { get { return InterfaceManager.Instance; } }

	/// <summary>A run from the start screen up to the second room's slime, which kills the hero; the results move on to the game over actions.</summary>
	string RunAndDie()
	{
		EndOfRunTests.DieInTheSecondRoom();
		Taps.Run(new[] { "1 key Escape", "2 key Escape" }, 3);
		Assert.Equal(InterfaceScreenType.GameOverActions, Interface.CurrentScreen.type);
		return PlayerManager.Instance.PreviousPlayerPrefab.id;
	}

	[Fact]
	public void TheKnightsDeathBringsTheArcherWhoseDeathCompletesTheTutorial()
	{
		Boot();
		Assert.Equal("knight", RunAndDie());
		Assert.Equal((int)TutorialStage.KnightDied, SaveManager.Instance.TutorialCompleted);

		// The prize machine gives the archer; the back key on it goes to character select, which picks it.
		Taps.Run(new[] { "0 Interface TransitionToScreen PrizeMachine Screen", "2 PrizeMachine Screen UseMachineButton" }, 5);
		Assert.Equal("archer", Interface.CurrentScreen.GetComponentInChildren<Player>().id);
		Taps.Run(new[] { "0 key Escape", "2 CharacterSelect Screen Select" }, 4);
		Assert.Equal(TutorialStage.ArcherTutorial, TutorialManager.CurrentStage);

		Assert.Equal("archer", RunAndDie());
		Assert.Equal(TutorialStage.Completed, TutorialManager.CurrentStage);
		Assert.Equal((int)TutorialStage.Completed, SaveManager.Instance.TutorialCompleted);

		// The start screen shows the prize machine and the archer's run as the best score.
		int score = PlayerManager.Instance.GetTotalScoreForAllTypes();
		Taps.Run(new[] { "0 Interface BackButtonClicked" }, 3);
		Assert.Equal(1, Interface.CurrentScreen.transform.Find("prizeMachineContainer").GetComponent<CanvasGroup>().alpha);
		Assert.Equal("" + score, Interface.CurrentScreen.transform.Find("rentenorScoreText").GetComponent<RentenorText>().TextMesh.text);
	}
}
