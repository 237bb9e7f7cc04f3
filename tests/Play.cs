// Test helper: a fresh player (engine, save file) and the host's actions, as a player runs the game.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
	public readonly string savePath;
	public Host host;

	public Play(bool debug = false, string save = null)
	{
		savePath = save ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", savePath);
		Engine.output = null;
		Engine.Reset();
		host = new Host(debug);
	}

	// Quits (saving) and starts the player again on the same save file.
	public void Restart(bool debug = false)
	{
		host.Quit();
		Engine.Reset();
		host = new Host(debug);
	}

	public void Click(string path) => Assert.True(host.Click(path), "no active object at " + path);
	public void Wait(float seconds) => host.Wait(seconds);
	public static GameObject Find(string path) => Host.Find(path);
	public static T Get<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>(true);
	public bool Logged(string text) => Engine.log.Any(l => l.Contains(text));

	public void Dispose()
	{
		Engine.Reset();
		if (File.Exists(savePath)) File.Delete(savePath);
	}
}
