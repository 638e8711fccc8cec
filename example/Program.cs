// The start: plays the game from its first scene for a few seconds of game time, then shows where it is and the saved progress.
// Its save folder is the first argument, else ./save. A first run goes to Level1, a later one shows the main menu.
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		Application.persistentDataPath = Path.GetFullPath(args.Length > 0 ? args[0] : "save");
		Console.WriteLine("Save folder: " + Application.persistentDataPath);
		int problems = 0;
		Application.RegisterLogCallback((text, stack, type) => { if (type != LogType.Log) problems++; });

		Scenes.Register();
		Application.LoadLevel("Splash");
		EngineHost.Run(6f);

		Console.WriteLine("---");
		Console.WriteLine("Game time: " + Time.time.ToString("0.0") + " s, warnings and errors logged: " + problems);
		MainMenu menu = UnityEngine.Object.FindObjectOfType(typeof(MainMenu)) as MainMenu;
		Console.WriteLine("Loaded scene: " + Application.loadedLevelName + (menu != null ? ", with the main menu added" : ""));
		if (menu != null)
			foreach (WorldInfo world in menu.worlds)
				Console.WriteLine("Main menu: " + world.worldName.GetText() + (world.transform.FindChild("Locked").gameObject.activeSelf ? " locked" : " open, helmets " + world.currentStars.GetText()));
		GameMode mode = UnityEngine.Object.FindObjectOfType(typeof(GameMode)) as GameMode;
		if (mode != null) Console.WriteLine("Game state: " + mode.GetState());
		foreach (var level in Blackboard.Instance.saveData.levelsData)
			Console.WriteLine("Saved: " + level.Key + " " + level.Value.state + ", score " + level.Value.mainScore);
	}
}
