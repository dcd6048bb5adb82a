using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the main scene's objects (or the SDK's demo scene) and runs frames on the engine
/// stand-in's clock until Application.Quit() or until the game seconds given on the command line have
/// passed, doing the taps of the taps file on the way.
///   dotnet run --project start -- [seconds] [save folder] [taps file] [--scene Yodo1SampleDemo]
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		int sceneAt = Array.IndexOf(args, "--scene");
		string scene = sceneAt >= 0 && sceneAt + 1 < args.Length ? args[sceneAt + 1] : null;
		if (sceneAt >= 0) args = args.Take(sceneAt).Concat(args.Skip(sceneAt + 2)).ToArray();
		if (scene != null && scene != "Yodo1SampleDemo")
		{
			Console.Error.WriteLine("No scene " + scene + "; the scenes are the main one and Yodo1SampleDemo.");
			return 1;
		}
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
		Application.persistentDataPath = args.Length > 1 ? Path.GetFullPath(args[1]) : Path.Combine(Environment.CurrentDirectory, "save");
		Debug.Log("Save folder: " + Application.persistentDataPath);

		Text demoLog = null;
		if (scene == null) MainScene.Build();
		else demoLog = DemoScene.Build();
		bool quit = Taps.Run(args.Length > 2 ? Taps.Load(args[2]) : new string[0], seconds);
		Debug.Log(quit ? "Application quit." : "Stopped after " + seconds + " game seconds.");
		if (demoLog != null)
		{
			Debug.Log("Demo log text:\n" + demoLog.text);
		}
		else
		{
			var save = SaveManager.Instance;
			Debug.Log("Coins: " + save.Coins + ", level: " + save.Level + ", level keys: " + save.LevelKeys + ", best score: " + save.GetRentenorScore() + ", heroes: " + string.Join(", ", save.GetAllUnlockedPlayers().Select(p => p.id + (save.GetHeroCostumeIndex(p) > 0 ? " (costume " + (save.GetHeroCostumeIndex(p) + 1) + ")" : ""))) + ", quality: " + save.optionSettings.quality + ", language: " + save.PreferredLanguage);
		}
		if (!quit)
		{
			Application.Quit();
			EngineLoop.Step();
		}
		return 0;
	}
}
