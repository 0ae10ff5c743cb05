// Stand-in for the store's expansion-file service, which can't be had. The expansion folder is a setting
// (null: no external storage); the main file's path is answered only where that file exists. FetchOBB
// records the request: the store (a test, here) puts the file in the folder.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static string ExpansionFolder;
	public static string MainFileName = "main.obb";
	public static string PatchFileName = "patch.obb";
	public static bool FetchRequested;

	public static string GetExpansionFilePath() { return ExpansionFolder; }

	public static string GetMainOBBPath(string expansionFilePath) { return Existing(expansionFilePath, MainFileName); }

	public static string GetPatchOBBPath(string expansionFilePath) { return Existing(expansionFilePath, PatchFileName); }

	public static string GetMainOBBPath_ifNoExist(string expansionFilePath) { return Path.Combine(expansionFilePath, MainFileName); }

	public static void FetchOBB()
	{
		FetchRequested = true;
		Debug.Log("[store] expansion file requested");
	}

	public static void resetPath() { }

	static string Existing(string folder, string file)
	{
		if (folder == null) return null;
		string path = Path.Combine(folder, file);
		return File.Exists(path) ? path : null;
	}
}
