using System;
using UnityEngine;

// Starts the game as the engine would: scene 0, then frames until the main menu has loaded and shows.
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
		EngineHost.Run(0.5f);
		GuiMainManager menu = (GuiMainManager)UnityEngine.Object.FindObjectOfType(typeof(GuiMainManager));
		if (menu == null) return 1;
		Console.WriteLine("Shown: " + menu.name + ", taking taps on: " + menu.tapToStartCollider.name + ", " + menu.optionsCollider.name
			+ ", " + menu.moreGamesCollider.name + ", " + menu.privacyCollider.name + "; Escape for the exit pop-up");
		return 0;
	}
}
