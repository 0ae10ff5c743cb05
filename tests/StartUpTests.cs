/*
 * Checks the routes of the start-up scene "DownloadOBB". Off Android it waits five seconds before
 * loading "Main_GUI". On Android it loads the menu at once when the main expansion file is already
 * there; otherwise it waits for the store downloader or downloads the file from its own server,
 * served here by a loopback server. StartOnAndroid sets the platform and the expansion folder
 * before it loads the scene.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Scene 0: the expansion-file check, then the main menu.
public class StartUpTests : Rig
{
	/// <summary>
	/// Address the downloader requests; each server test maps it in UrlRedirects to the loopback
	/// server's Url.
	/// </summary>
	const string ServerFile = "https://cdn.download.example/maya/android/";

	DownloadOBB StartOnAndroid(bool ownServer)
	{
		EngineHost.Platform = RuntimePlatform.Android;
		GooglePlayDownloader.ExpansionFolder = Path.Combine(folder, "obb");
		DownloadOBB download = null;
		// The flag is set in the scene's builder, right after Scenes.StartUp creates the
		// component, so it is in place before the scene runs a step.
		EngineHost.RegisterScene("DownloadOBB", () => { download = Scenes.StartUp(); download.loadFromOwnServer = ownServer; });
		EngineHost.LoadScene("DownloadOBB");
		return download;
	}

	static string Text(DownloadOBB download) { return ((TextMesh)download.textObject.GetComponent(typeof(TextMesh))).text; }

	[Fact]
	public void OffAndroidTheMenuLoadsAfterFiveSeconds()
	{
		EngineHost.LoadScene("DownloadOBB");
		// Running 4.9 s and then 0.2 s brackets the five-second wait.
		EngineHost.Run(4.9f);
		Assert.Equal("DownloadOBB", EngineHost.LoadedScene);
		EngineHost.Run(0.2f);
		Assert.Equal("Main_GUI", EngineHost.LoadedScene);
	}

	[Fact]
	public void OnAndroidWithTheExpansionFileTheMenuLoadsAtOnce()
	{
		Directory.CreateDirectory(Path.Combine(folder, "obb"));
		File.WriteAllText(Path.Combine(folder, "obb", GooglePlayDownloader.MainFileName), "data");
		StartOnAndroid(false);
		EngineHost.Step();
		Assert.Equal("Main_GUI", EngineHost.LoadedScene);
	}

	[Fact]
	public void TheStoreRouteWaitsForTheFetchedFileThenLoadsTheMenu()
	{
		DownloadOBB download = StartOnAndroid(false);
		EngineHost.Run(2);
		Assert.True(GooglePlayDownloader.FetchRequested);
		Assert.True(download.screen01.active);
		Assert.Equal("DownloadOBB", EngineHost.LoadedScene);
		Directory.CreateDirectory(GooglePlayDownloader.ExpansionFolder);
		File.WriteAllText(Path.Combine(GooglePlayDownloader.ExpansionFolder, GooglePlayDownloader.MainFileName), "data");
		Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == "Main_GUI", 200));
	}

	[Fact]
	public void TheOwnServerDownloadIsWrittenAndTheMenuLoads()
	{
		// 200000 bytes where byte i holds i mod 256, compared byte for byte with the written file
		// at the end.
		byte[] expansion = Enumerable.Range(0, 200000).Select(i => (byte)i).ToArray();
		using (LoopbackServer server = new LoopbackServer(200, expansion))
		{
			EngineHost.UrlRedirects[ServerFile] = server.Url;
			DownloadOBB download = StartOnAndroid(true);
			EngineHost.Step();
			Assert.StartsWith("Downloading... ", Text(download));
			// The bar's z scale tracks progress; a value strictly between 0 and 1 shows a download
			// caught part-way.
			Assert.True(EngineHost.RunUntil(() => download.loadingBar.localScale.z > 0 && download.loadingBar.localScale.z < 1, 200));
			Assert.True(EngineHost.RunUntil(() => EngineHost.LoadedScene == "Main_GUI", 200));
		}
		Assert.Equal(expansion, File.ReadAllBytes(Path.Combine(folder, "obb", GooglePlayDownloader.MainFileName)));
	}

	[Fact]
	public void AFailedDownloadShowsTheErrorAndStays()
	{
		using (LoopbackServer server = new LoopbackServer(404, new byte[0]))
		{
			EngineHost.UrlRedirects[ServerFile] = server.Url;
			DownloadOBB download = StartOnAndroid(true);
			Assert.True(EngineHost.RunUntil(() => Text(download).StartsWith("There has been an error"), 200));
			// After the error the scene stays for three more seconds and writes no file.
			EngineHost.Run(3);
		}
		Assert.Equal("DownloadOBB", EngineHost.LoadedScene);
		Assert.False(File.Exists(Path.Combine(folder, "obb", GooglePlayDownloader.MainFileName)));
	}
}
