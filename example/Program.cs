using System;
using UnityEngine;

// Starts the game as the engine would: scene 0, then frames until the main menu has loaded.
public static class Program
{
	public static int Main()
	{
		Scenes.Register();
		EngineHost.LoadScene("DownloadOBB");
		if (!EngineHost.RunUntil(() => EngineHost.LoadedScene == "Main_GUI", 30))
		{
			Console.WriteLine("The main menu did not load.");
			return 1;
		}
		Console.WriteLine("Loaded: " + EngineHost.LoadedScene);
		return 0;
	}
}
