/*
 * Checks that the splash scene stays active through 2.9 simulated seconds and has switched to the
 * game scene by 3.1.
 */
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class StartTests : HostTest
	{
		[Fact]
		public void SplashLoadsTheGameSceneOnceThreeSecondsHavePassed()
		{
			Assert.Equal("Splash", SceneManager.GetActiveScene().name);
			Run("seconds 2.9");
			Assert.Equal("Splash", SceneManager.GetActiveScene().name);
			Run("seconds 0.2");
			Assert.Equal("Game", SceneManager.GetActiveScene().name);
		}
	}
}
