/*
 * Drives the Prototype scene through GameHost with scripted input commands, then checks steering,
 * scoring, game over, the best-score display and restart. Each private property looks up or reads
 * the game's state anew on every access, so it always shows the state after the latest frames that
 * were run.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class PrototypeTests : HostTest
	{
		/// <summary>
		/// The object is looked up by name on every read. The cast throws if the host returns
		/// another type.
		/// </summary>
		private GameLogic Prototype { get { return (GameLogic)GameHost.Find("GameLogic"); } }
		private int Score { get { return (int)GameHost.Read("GameLogic.Score"); } }
		private float BarX { get { return Prototype.Bar.transform.localPosition.x; } }
		private bool Over { get { return (bool)GameHost.Read("GameLogic.GameOver"); } }

		[Fact]
		public void DraggingSteersTheScoreGrowsAndLeavingTheLimitsEndsTheGameWithTheBestUntilRestart()
		{
			// Thirty frames with the bar centred give 120, which fits 4 points a frame. After a
			// restart, one frame with the bar at 0 likewise scores 4.
			Run("load Prototype", "frames 30");
			Assert.NotEqual(0f, Prototype.Sphere.transform.localRotation.eulerAngles.y);
			Assert.Equal(120, Score);
			// The press at 540 and the drag to 432, 108 pixels left, move the bar into -0.3 to
			// -0.2. The next press at 648 is 216 pixels right of that and brings it back to just
			// left of centre.
			Run("press 540 960", "frames 1", "press 432 960", "frames 30");
			Assert.InRange(BarX, -0.3f, -0.2f);
			Run("press 648 960", "frames 30");
			Assert.InRange(BarX, -0.05f, 0f);
			// After release the bar drifts past 0.4 within three seconds, which ends the game.
			// This first score becomes the best one.
			Run("release", "seconds 3");
			Assert.True(Over);
			Assert.True(BarX >= 0.4f);
			int iBest = Score;
			Assert.True(Prototype.HighScoreText.activeSelf);
			Assert.Equal(iBest.ToString(), Prototype.Best.text);
			Assert.Equal(iBest.ToString(), Prototype.ScoreNum.text);
			// Once the game is over, later frames leave the score unchanged.
			Run("frames 10");
			Assert.Equal(iBest, Score);

			Assert.True(Prototype.RestartButton.gameObject.activeSelf);
			Prototype.RestartButton.onClick.Invoke();
			Assert.False(Over);
			Assert.False(Prototype.GameOverText.activeSelf || Prototype.HighScoreText.activeSelf || Prototype.RestartButton.gameObject.activeSelf);
			Assert.Equal(0f, BarX);
			Run("frames 1");
			Assert.Equal(4, Score);

			// A long drag left ends the game at or below -0.4 with a lower score. So the "your
			// score" text shows instead of the high-score text, and Best keeps the first run's
			// value.
			Run("press 540 960", "frames 1", "press 100 960", "seconds 2");
			Assert.True(Over);
			Assert.True(BarX <= -0.4f);
			Assert.InRange(Score, 1, iBest - 1);
			Assert.True(Prototype.YourScoreText.activeSelf);
			Assert.False(Prototype.HighScoreText.activeSelf);
			Assert.Equal(Score.ToString(), Prototype.ScoreNum.text);
			Assert.Equal(iBest.ToString(), Prototype.Best.text);
		}

		// points in a frame by the bar's offset, the same on both sides
		[Theory]
		[InlineData(0.35f, 1)]
		[InlineData(-0.35f, 1)]
		[InlineData(-0.15f, 3)]
		[InlineData(-0.05f, 4)]
		public void TheScoreGrowsByTheBarsOffset(float fOffset, int iPoints)
		{
			Run("load Prototype", "frames 1");
			// The y angle is 180 - offset * 100. For example, 0.35 gives 145 and -0.35 gives 215,
			// and both earn 1 point.
			Prototype.CarScript.transform.localRotation = Quaternion.Euler(0f, 180f - fOffset * 100f, 0f);
			int iScore = Score;
			Run("frames 1");
			Assert.Equal(iScore + iPoints, Score);
		}
	}
}
