using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine for each test: its state, GameGlobal's singleton and the store's settings reset, and
// PlayerPrefs kept in a folder of the test's own.
public abstract class Rig : IDisposable
{
	protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected Rig()
	{
		EngineHost.Reset();
		EngineHost.Echo = false;
		EngineHost.PrefsFolder = Path.Combine(folder, "prefs");
		GameGlobal.Instance = null;
		GooglePlayDownloader.ExpansionFolder = null;
		GooglePlayDownloader.FetchRequested = false;
		Scenes.Register();
	}

	// A new start of the program over the same saved prefs.
	protected void Restart()
	{
		string prefs = EngineHost.PrefsFolder;
		EngineHost.Reset();
		EngineHost.Echo = false;
		EngineHost.PrefsFolder = prefs;
		GameGlobal.Instance = null;
		Scenes.Register();
	}

	public virtual void Dispose()
	{
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
	}
}

// A loopback HTTP server answering every request with one status and body, sent in ten parts.
public sealed class LoopbackServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	public readonly string Url;

	public LoopbackServer(int status, byte[] body)
	{
		int port = new System.Random().Next(20000, 60000);
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(async () =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				context.Response.StatusCode = status;
				context.Response.ContentLength64 = body.Length;
				for (int sent = 0, part = body.Length / 10 + 1; sent < body.Length; sent += part)
				{
					await context.Response.OutputStream.WriteAsync(body, sent, System.Math.Min(part, body.Length - sent));
					await Task.Delay(30);
				}
				context.Response.Close();
			}
		});
	}

	public void Dispose() { listener.Close(); }
}
