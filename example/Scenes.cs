using UnityEngine;

// The objects the game's scenes hold, wired as the inspector would: the engine's scenes are not written,
// so the host builds them when a scene loads.
public static class Scenes
{
	public static void Register()
	{
		EngineHost.RegisterResource("00_GameGlobal", EngineHost.Prefab("00_GameGlobal", go =>
		{
			go.AddComponent<GameProgress>();
			go.AddComponent<Translate>();
			go.AddComponent<GameManagerGlobal>();
		}));
		EngineHost.RegisterScene("DownloadOBB", () => StartUp());
	}

	// Scene 0: the expansion-file check, its two screens, the loading bars and the text with its shadow.
	public static DownloadOBB StartUp()
	{
		GameObject camera = new GameObject("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>().enabled = false;
		DownloadOBB download = camera.AddComponent<DownloadOBB>();
		download.screen01 = new GameObject("screen01");
		download.screen02 = new GameObject("screen02");
		download.loadingObject = new GameObject("loadingObject");
		download.loadingObject2 = new GameObject("loadingObject2");
		download.loadingBar = new GameObject("loadingBar").transform;
		download.loadingBar.parent = download.loadingObject.transform;
		download.textObject = new GameObject("textObject");
		download.textObject.AddComponent<TextMesh>();
		GameObject shadow = new GameObject("shadow");
		shadow.AddComponent<TextMesh>();
		shadow.transform.parent = download.textObject.transform;
		download.background = new Texture2D();
		return download;
	}
}
