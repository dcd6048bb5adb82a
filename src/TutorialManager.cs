using System.Linq;
using UnityEngine;

/// <summary>
/// The tutorial's progress. It plays as the knight first, then, once the knight has died and the
/// archer is picked, as the archer. The stage reached is kept in the save
/// (SaveManager.TutorialCompleted) and read back at load with LoadTutorialCompleted; until a save
/// says Completed, the tutorial is in progress.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
	[Header("Tutorial heroes")]
	public string KnightId = "knight";
	public string ArcherId = "archer";

	public static TutorialStage CurrentStage { get; private set; }

	/// <summary>
	/// True until the saved stage is Completed; the NoTutorial cheat (only where cheats are used)
	/// skips it.
	/// </summary>
	public static bool IsTutorialInProgress
	{
		get
		{
			if (CheatsManager.GetSwitch(CheatSwitchType.NoTutorial))
			{
				return false;
			}
			return CurrentStage != TutorialStage.Completed;
		}
	}

	/// <summary>
	/// Resumes at the stage the save holds. A tutorial that has not started begins with the
	/// knight.
	/// </summary>
	public static void LoadTutorialCompleted(TutorialStage completedStage)
	{
		CurrentStage = completedStage == TutorialStage.NotStarted ? TutorialStage.KnightTutorial : completedStage;
		Debug.Log("Tutorial stage: " + CurrentStage);
	}

	/// <summary>
	/// The hero the tutorial's run plays: the knight until the archer is picked, then the archer;
	/// null once the tutorial is over, when the save's chosen hero plays.
	/// </summary>
	public static Player Hero
	{
		get
		{
			if (!IsTutorialInProgress)
			{
				return null;
			}
			string id = CurrentStage < TutorialStage.ArcherTutorial ? Instance.KnightId : Instance.ArcherId;
			return ResourcesManager.GetAllPlayers().FirstOrDefault(x => x.id == id);
		}
	}

	/// <summary>
	/// Picking the archer after the knight's death starts the archer's part, and the save keeps
	/// it.
	/// </summary>
	public static void ArcherSelected()
	{
		if (CurrentStage == TutorialStage.KnightDied)
		{
			SetStage(TutorialStage.ArcherTutorial);
		}
	}

	/// <summary>
	/// The hero's death ends the knight's part (KnightDied), or the archer's (ArcherDied) and with
	/// it the tutorial (Completed); the save keeps each stage.
	/// </summary>
	public static void HeroDied()
	{
		if (CurrentStage == TutorialStage.KnightTutorial)
		{
			SetStage(TutorialStage.KnightDied);
		}
		else if (CurrentStage == TutorialStage.ArcherTutorial)
		{
			SetStage(TutorialStage.ArcherDied);
			SetStage(TutorialStage.Completed);
		}
	}

	private static void SetStage(TutorialStage stage)
	{
		CurrentStage = stage;
		SaveManager.Instance.SetTutorialCompleted(stage);
		Debug.Log("Tutorial stage: " + stage);
	}
}
