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
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own host.
		/// </summary>
		protected GameHost m_tHost = new GameHost();
		/// <summary>
		/// Each test gets its own folder, so saved data never carries over from one test to the
		/// next.
		/// </summary>
		private readonly string m_sDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

		protected HostTest()
		{
			// This must be set before Start, which reads it. It stays set, so Restart uses the
			// same folder.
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
			// FTUEset False marks the tutorial as seen.
			Run("seconds 3.1", "call SaveData.SetBool FTUEset False", "seconds 0.5", "click PlayButton", "seconds 0.5");
		}

		// the game scene, a run started and tapped, a caravan smashed, the car let go: it spins out
		protected void ARun()
		{
			StartRun();
			Run("tap");
			DriveInto(Logic.caravanPrefab);
			Run("seconds 4");
			Assert.True(Logic.bGameOver);
		}

		// the results screen's animation events, as its clip fires them
		protected void Results()
		{
			// Nothing plays the clip here, so its events are called in the clip's order.
			Run("call GameOverScoreEvent.GoingIn", "call GameOverScoreEvent.TextSetEvent", "call GameOverScoreEvent.ScoreAnimationEvent");
		}

		protected static float Volume(UnityEngine.Audio.AudioMixer tMixer)
		{
			float fVolume;
			tMixer.GetFloat("Volume", out fVolume);
			return fVolume;
		}

		// what the game logs while the action runs; m_tLog holds it as it comes
		protected StringWriter m_tLog;

		protected string Output(Action tAction)
		{
			// m_tLog is set before the action runs, so a wait inside the action can read the log
			// as it grows.
			m_tLog = new StringWriter();
			TextWriter tOut = Console.Out;
			Console.SetOut(m_tLog);
			try
			{
				tAction();
			}
			finally
			{
				// The console is put back even when the action throws.
				Console.SetOut(tOut);
			}
			return m_tLog.ToString();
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
			// The old host quits before the new one starts on the same folder.
			m_tHost.Quit();
			m_tHost = new GameHost();
			m_tHost.Start();
		}

		public void Dispose()
		{
			// Only this test's own folder is removed, with everything under it.
			if (Directory.Exists(m_sDataPath))
			{
				Directory.Delete(m_sDataPath, true);
			}
		}
	}
}
