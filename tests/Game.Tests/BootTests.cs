using UnityEngine;
using Xunit;

public class BootTests {

	[Fact]
	public void BootBuildsTheSceneAndServesCommands() {
		TestScene.New();
		Assert.True(((EarthRushServer) EarthRushServer.Instance).IsReady);
		Assert.True(PlayerAccount.Instance.IsReady);
		Assert.True(Program.Run("frames 3"));
		Assert.False(Program.Run("quit"));
	}
}
