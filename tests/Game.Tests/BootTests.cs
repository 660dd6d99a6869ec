/*
 * Boots the scene, then checks that the server and account are ready and that Program.Run serves
 * commands: commands return true to keep going, show prints a node's name and components to the
 * console, and quit returns false.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests {

	[Fact]
	public void BootBuildsTheSceneAndServesCommands() {
		TestScene.New();
		Assert.True(((EarthRushServer) EarthRushServer.Instance).IsReady);
		Assert.True(PlayerAccount.Instance.IsReady);
		Assert.True(Program.Run("frames 3"));
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Program.Run("show Gui/MainMenu");
		} finally {
			Console.SetOut(console);
		}
		Assert.StartsWith("MainMenu", output.ToString());
		Assert.Contains("  [GUI3D]", output.ToString());
		Assert.False(Program.Run("quit"));
	}
}
