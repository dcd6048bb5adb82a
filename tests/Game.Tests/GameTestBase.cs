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
	}

	public virtual void Dispose()
	{
		EngineLoop.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
