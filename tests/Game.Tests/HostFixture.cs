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
		protected readonly GameHost m_tHost = new GameHost();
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

		public void Dispose()
		{
			if (Directory.Exists(m_sDataPath))
			{
				Directory.Delete(m_sDataPath, true);
			}
		}
	}
}
