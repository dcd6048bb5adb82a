using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the main scene's objects and runs frames on the engine stand-in's clock until
/// Application.Quit() or until the game seconds given on the command line have passed.
///   dotnet run --project start -- [seconds] [save folder]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
		Application.persistentDataPath = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(Environment.CurrentDirectory, "save");
		Debug.Log("Save folder: " + Application.persistentDataPath);

		MainScene.Build();
		bool quit = EngineLoop.Run(seconds);
		Debug.Log(quit ? "Application quit." : "Stopped after " + seconds + " game seconds.");
		var save = SaveManager.Instance;
		Debug.Log("Coins: " + save.Coins + ", heroes: " + string.Join(", ", save.GetAllUnlockedPlayers().Select(p => p.id)) + ", quality: " + save.optionSettings.quality + ", language: " + save.PreferredLanguage);
		if (!quit)
		{
			Application.Quit();
			EngineLoop.Step();
		}
		return 0;
	}
}
