/*
 * Runs the Loading scene against a copy of the asset server folder. Checks that each of the four
 * bundles lands in BundleDatabase once, that a failed request is counted in m_failCount and asked
 * for again, and that loading gives up after ten failures. Downloads finish on background tasks,
 * so the tests step frames with a 1 ms sleep between them.
 */
using System;
using System.IO;
using System.Threading;
using Host;
using UnityShared.AssetServer;
using Xunit;

namespace Game.Tests
{
	public class LoadingTests : HostTest
	{
		private static readonly string[] s_tBundles = { "cars", "tracks", "textures", "sounds" };

		private DummyTestLoading Loading { get { return (DummyTestLoading)GameHost.Find("DummyTestLoading"); } }
		private int Failures { get { return (int)GameHost.Read("DummyTestLoading.m_failCount"); } }

		// downloads end on a background task
		private void StepUntil(Func<bool> tDone)
		{
			// Up to 5000 frames, with at least 5 s of sleeping in all, before the condition must
			// hold.
			for (int i = 0; i < 5000 && !tDone(); i++)
			{
				Run("frames 1");
				Thread.Sleep(1);
			}
			Assert.True(tDone());
		}

		// a copy of the stand-in asset server without one file
		private string ServerWithout(string sFile)
		{
			// Under the fresh save folder, which HostTest's Dispose deletes.
			string sServer = Path.Combine(Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH"), "server");
			foreach (string sPath in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "AssetServer"), "*", SearchOption.AllDirectories))
			{
				string sCopy = Path.Combine(sServer, Path.GetRelativePath(Path.Combine(AppContext.BaseDirectory, "AssetServer"), sPath));
				Directory.CreateDirectory(Path.GetDirectoryName(sCopy));
				File.Copy(sPath, sCopy);
			}
			// Renamed rather than deleted, so it can be moved back to let the retry succeed.
			File.Move(Path.Combine(sServer, sFile), Path.Combine(sServer, sFile + ".gone"));
			Run("load Loading");
			// A file URI ending in a slash, so the bundle paths resolve inside the copy.
			Loading.m_server = new Uri(sServer + "/").AbsoluteUri;
			return sServer;
		}

		private void AssertEachBundleOnce()
		{
			// Four entries, one per name, so no bundle or dependency was added twice.
			Assert.Equal(s_tBundles.Length, ((System.Collections.IList)GameHost.Read("BundleDatabase.m_bundles")).Count);
			foreach (string sName in s_tBundles)
			{
				Assert.Equal(sName, BundleDatabase.Get().GetBundleByName(sName).name);
			}
		}

		[Fact]
		public void TheBundlesAndTheirDependenciesEndInTheDatabaseOnceEach()
		{
			Run("load Loading");
			StepUntil(() => Loading.IsComplete());
			Run("frames 10");
			AssertEachBundleOnce();
			Assert.Equal("100%", Loading.m_loadingTextInfo.text);
			Assert.Equal(1f, Loading.m_loadingBar.transform.localScale.x);
		}

		[Fact]
		public void AFailedBundleIsRequestedAnewAndCountedThenAddedOnce()
		{
			string sServer = ServerWithout("version_1/Android/sounds");
			StepUntil(() => Failures >= 2);
			File.Move(Path.Combine(sServer, "version_1/Android/sounds.gone"), Path.Combine(sServer, "version_1/Android/sounds"));
			StepUntil(() => Loading.IsComplete());
			AssertEachBundleOnce();
			// At least the two failures waited for, and fewer than ten, as the file came back
			// before the limit.
			Assert.InRange(Failures, 2, 9);
		}

		[Theory]
		[InlineData("version")]
		[InlineData("version_1/Android/Android")]
		[InlineData("version_1/Android/sounds")]
		public void AFailingServerStopsAfterTenFailures(string sMissing)
		{
			ServerWithout(sMissing);
			StepUntil(() => Failures >= 10);
			// Fifty more frames show that no request is counted past ten.
			for (int i = 0; i < 50; i++)
			{
				Run("frames 1");
				Thread.Sleep(1);
			}
			Assert.Equal(10, Failures);
			Assert.False(Loading.IsComplete());
		}
	}
}
