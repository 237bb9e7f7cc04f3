// Test helper: a fresh player (engine, save file) and the host's actions, as a player runs the game.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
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

	// The title's logo wait, then a tap opens scene "main".
	public void Enter()
	{
		Wait(3);
		host.Tap();
		Wait(1);
		Assert.Equal("main", SceneManager.GetActiveScene().name);
	}

	// A save past the tutorial (its last step turns isTutorial off; the game saves on quit), in scene "main".
	public static Play Played(bool debug = false)
	{
		var p = new Play(debug);
		p.Enter();
		GameManager.instance.isTutorial = false;
		p.Restart(debug);
		p.Enter();
		Assert.False(GameManager.instance.isTutorial);
		return p;
	}

	public static string Text(string path) => Find(path).GetComponent<Text>().text;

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
