using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test as a fresh run of the program: an empty scene, the clock at zero and its own
/// save folder.
/// </summary>
public abstract class GameTestBase : IDisposable
{
	protected readonly string DataPath;

	protected GameTestBase()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Application.persistentDataPath = DataPath;
		EngineLoop.Reset();
		UnityEngine.Random.InitState(1234);
		// A fresh program starts with the tutorial not yet done; the stage is static.
		TutorialManager.LoadTutorialCompleted(TutorialStage.NotStarted);
	}

	/// <summary>Starts the program as the start does: the main scene, then frames until the first screen shows.</summary>
	protected void Boot()
	{
		MainScene.Build();
		Assert.True(EngineLoop.RunUntil(() => Singleton<InterfaceManager>.Instance.CurrentScreen != null, 30), "no first screen");
		EngineLoop.RunFrames(30);
	}

	/// <summary>Boots on a save whose tutorial is done: some code skips things while it is in progress.</summary>
	protected void BootAfterTutorial()
	{
		Boot();
		SaveManager.Instance.SetTutorialCompleted(TutorialStage.Completed);
		TutorialManager.LoadTutorialCompleted(TutorialStage.Completed);
	}

	/// <summary>Ends the program and starts it again on the same save folder.</summary>
	protected void Restart()
	{
		Application.Quit();
		EngineLoop.Step();
		EngineLoop.Reset();
		Application.persistentDataPath = DataPath;
		Boot();
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
