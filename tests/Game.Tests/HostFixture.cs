using System;
using System.IO;
using Host;
using Xunit;

// the engine stand-in is one static world: tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Starts the program as `dotnet run --project host` does, with its saved data in a fresh folder.
	public abstract class HostTest : IDisposable
	{
		protected GameHost m_tHost = new GameHost();
		private readonly string m_sDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected HostTest()
		{
			Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", m_sDataPath);
			m_tHost.Start();
		}

		protected void Run(params string[] tLines)
		{
			foreach (string sLine in tLines)
			{
				m_tHost.Run(sLine);
			}
		}

		protected static TheLogic Logic { get { return TheLogic.Instance; } }
		protected static UI_Controller Ui { get { return UI_Controller.Instance; } }

		// the game scene, the tutorial seen, the tap-to-start button pressed: the run waits for its first tap
		protected void StartRun()
		{
			Run("seconds 3.1", "call SaveData.SetBool FTUEset False", "seconds 0.5", "call UI_Controller.ShowInterstitialAdAndStartTheGame False", "seconds 0.5");
		}

		// a copy of the prefab put where the car is, as driving into it would
		protected void DriveInto(UnityEngine.GameObject tPrefab)
		{
			UnityEngine.Object.Instantiate(tPrefab, Logic.TheCar.transform.position, UnityEngine.Quaternion.identity);
			Run("frames 1");
		}

		// quits, then starts the program again on the same saved data
		protected void Restart()
		{
			m_tHost.Quit();
			m_tHost = new GameHost();
			m_tHost.Start();
		}

		public void Dispose()
		{
			if (Directory.Exists(m_sDataPath))
			{
				Directory.Delete(m_sDataPath, true);
			}
		}
	}
}
