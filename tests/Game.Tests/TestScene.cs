using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh scene for each test, with its own PlayerPrefs file.
public static class TestScene {

	public static Scene New() {
		string file = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");
		PlayerPrefs.FilePath = file;
		return Scene.Build();
	}

	// The same save file, as after a restart of the program.
	public static Scene Restart() {
		return Scene.Build();
	}

	// Host commands, as typed.
	public static void Go(params string[] commands) {
		foreach(string c in commands) {
			Program.Run(c);
		}
	}

	public static void Frames(int n) {
		Program.Frames(n);
	}
}
