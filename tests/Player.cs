using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the program as a player would: the host's typed commands, with what it prints captured.
/// Each New() starts a fresh install (an empty data folder); Restart() starts the program again
/// over the same data, as a second run.
/// </summary>
public static class Player {
	public static void New() {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "cardgames-" + Guid.NewGuid().ToString("N")));
		Restart();
	}

	public static void Restart() {
		Engine.Reset();
		PlayerPrefs.Load();
		PluginScript.AnswerPaid = false;
		Forth.paused = false;
		Forth.overrideFilenames = null;
		SpawnLoading.sceneToLoad = "home";
		typeof(HomeManager).GetField("promo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(AndroidPlugin.GameServices).GetField("signedIn", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Program.Start();
	}

	/// <summary>
	/// Runs the commands and returns what the program printed.
	/// </summary>
	public static string Do(params string[] commands) {
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try {
			foreach (string c in commands) Program.Execute(c);
		}
		finally {
			Console.SetOut(old);
		}
		return w.ToString();
	}

	public static T Find<T>(string name) where T : Component {
		return Program.Find(name).GetComponent<T>();
	}
}
