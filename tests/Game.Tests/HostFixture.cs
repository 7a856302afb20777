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
