/*
 * Plays the Runner scene through GameHost commands and reflection on private fields. It covers
 * single-player and LAN rounds, the start and end rules, team balancing, player limits,
 * object-pool overflow, level generation and themes. Most tests call Load first, which applies
 * setting changes before the start button is clicked, so the round begins under those settings.
 * Play then passes the ready and play steps. Round reads the controller's state after each step.
 */
using System;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

namespace Game.Tests
{
	// The Runner scene (J28-J30) and the rules under it; "LanPeer" is the plain second peer of the scene.
	public class RunnerTests : HostTest
	{
		/// <summary>
		/// This relies on the host finding objects by their type's name. The cast throws if another
		/// object comes back.
		/// </summary>
		private static T Find<T>() where T : Component { return (T)GameHost.Find(typeof(T).Name); }

		private static object Field(object tObject, string sName)
		{
			// Values come back boxed, so asserts compare against boxed ints, shorts and enums. A
			// missing field makes GetField return null, and GetValue then throws.
			return tObject.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(tObject);
		}

		private static NetworkSyncPlayer[] Players() { return UnityEngine.Object.FindObjectsOfType<NetworkSyncPlayer>(); }

		/// <summary>
		/// Single throws unless exactly one local player exists, so each call also checks that.
		/// </summary>
		private static NetworkSyncPlayer LocalPlayer() { return Players().Single(p => p.isLocalPlayer); }

		/// <summary>
		/// Reads the controller's private state field by its dotted path.
		/// </summary>
		private static ENetworkGameState Round() { return (ENetworkGameState)GameHost.Read("NetworkGameController.m_eNetworkGameState"); }

		// loads the scene, lets the test change its settings, picks the local horse by its button and starts the network
		private NetworkGameController Load(string sStart, Action<NetworkGameController> tSetUp = null, string sHorse = "RedHorse")
		{
			Run("load Runner", "frames 2");
			NetworkGameController tGame = Find<NetworkGameController>();
			// The setup runs before the horse and start buttons are clicked, so its changes apply
			// to the round being started.
			tSetUp?.Invoke(tGame);
			Run("click " + sHorse + "Button", "click " + sStart, "frames 2");
			return tGame;
		}

		private void Play()
		{
			Run("click ReadyButton", "click PlayButton", "frames 2");
		}

		[Fact]
		public void SinglePlayerHostsPlaysFailsEndsAndRestarts()
		{
			Load("SinglePlayerButton");
			// hosting a LAN game while playing alone is refused by the discovery's state
			Run("click HostButton", "frames 1");
			Assert.True(Find<NetworkDiscoveryController>().IsSinglePlayer());
			Assert.False(Find<NetworkDiscoveryController>().running);
			// The local player spawns at x = 1.
			Assert.Equal(new Vector3(1f, 0f, 0f), LocalPlayer().transform.position);
			Assert.Equal(ENetworkGameState.Waiting, Round());
			Play();
			Assert.Equal(ENetworkGameState.Playing, Round());
			Assert.Equal(1, SaveData.Instance.GetInt(ESaveDataKeyInt.Games));
			Assert.True(LocalPlayer().IsPlayerAlive());
			// A tap on the left at 200 moves the player one unit to x = 2. It scores 1 and adds 1
			// to the coin counter.
			Run("tap 200 900", "seconds 0.5");
			Player tPlayer = Find<Player>();
			Assert.Equal(2f, tPlayer.transform.position.x);
			Assert.Equal(1, Field(tPlayer, "m_iScore"));
			Assert.Equal("1", Find<UI_ScoreManager>().m_tScoreText.text);
			Assert.Equal(1, Find<UI_CoinCounterManager>().inGameCurrentSoftCurrency);
			// Output captures the console. Calling the animation event with 0 emits 5 particles.
			Assert.Contains("ParticleSystem.Emit: 5", Output(() => Run("call AnimEventHandler.PlayParticle 0")));
			// A tap on the right at 900 moves the player two units to x = 4 without scoring, and
			// the crowd switches to Neigh. Without further input the player dies within 1.5
			// seconds and the round ends.
			Run("tap 900 900", "seconds 0.7");
			Assert.Equal(4f, tPlayer.transform.position.x);
			Assert.Equal(1, Field(tPlayer, "m_iScore"));
			Assert.Equal(CrowdController.ECrowdState.Neigh, Field(Find<CrowdController>(), "m_eCrowdState"));
			Run("seconds 1.5");
			Assert.True(LocalPlayer().IsPlayerDead());
			Assert.Equal(ENetworkGameState.End, Round());
			// Restart goes back to Waiting and rebuilds the level from the Start piece. It returns
			// the player to x = 1 and the camera to (2, 4, -10).
			Run("click RestartButton", "frames 2");
			Assert.Equal(ENetworkGameState.Waiting, Round());
			Assert.Equal("Start(Clone)", ((LevelObject)((System.Collections.IList)Field(Find<LevelController>(), "m_tLevelObjects"))[0]).name);
			Assert.Equal(new Vector3(1f, 0f, 0f), tPlayer.transform.position);
			Assert.Equal(new Vector3(2f, 4f, -10f), Find<CameraController>().m_tCameraTransform.position);
			Play();
			// The second round repeats the first tap's results, which shows that the score and
			// coins were reset.
			Run("tap 200 900", "seconds 0.5");
			Assert.Equal(2f, tPlayer.transform.position.x);
			Assert.Equal("1", Find<UI_ScoreManager>().m_tScoreText.text);
			Assert.Equal(1, Find<UI_CoinCounterManager>().inGameCurrentSoftCurrency);
			// Seven seconds without input end the round by themselves.
			Run("seconds 7");
			Assert.Equal(ENetworkGameState.End, Round());
		}

		[Fact]
		public void LanPeersHostDiscoverJoinReplaceRelayAndLeave()
		{
			Load("HostButton");
			NetworkDiscoveryController tDiscovery = Find<NetworkDiscoveryController>();
			Assert.True(tDiscovery.running);
			// The discovery broadcast carries the host's address ending in port 7777.
			Assert.EndsWith(":7777", tDiscovery.broadcastData);
			// A client started in the same process joins as the second peer.
			Run("call NetworkManager.StartClient", "frames 2");
			NetworkPlayerController tPlayers = Find<NetworkPlayerController>();
			Assert.Equal(2, tPlayers.GetNumberOfPlayers());
			// Local player 0 is replaced by the blue horse and the server is told. The player
			// count stays at 2.
			Run("call LocalPlayerController.ReplaceLocalPlayer 0 Blue BlueHorse", "call LocalPlayerController.TellServerToAddPlayers", "frames 2");
			Assert.Equal("BlueHorse(Clone)", LocalPlayer().name);
			Assert.Equal(2, tPlayers.GetNumberOfPlayers(1));
			Assert.Equal(2, Players().Length);
			// Stopping the client removes its player, which leaves one.
			Run("call NetworkManager.StopClient", "frames 2");
			Assert.Equal(1, tPlayers.GetNumberOfPlayers());
			Assert.Single(Players());
			Play();
			Run("tap 200 900", "seconds 0.5");
			Player tPlayer = Find<Player>();
			Assert.Equal(1, Field(tPlayer, "m_iScore"));
			// No frames run between the send and the assert, so the message is handled within the
			// call itself.
			Find<NetworkSyncMessage>().CmdOrDoSendMessageToOthers("ResetScore");
			Assert.Equal(0, Field(tPlayer, "m_iScore"));
			// Leaving stops discovery and removes every player.
			Run("click LeaveButton", "frames 2");
			Assert.False(tDiscovery.running);
			Assert.Empty(Players());

			// After Join, four seconds pass before the other peer starts announcing and hosting.
			// The joining side then connects as a client to 127.0.0.1.
			Run("click JoinButton", "seconds 4", "call NetworkDiscovery.StartAsServer", "call NetworkManager.StartHost", "frames 2");
			Assert.True(tDiscovery.IsClient());
			Assert.Equal("127.0.0.1", Find<NetworkManagerController>().networkAddress);
			Assert.Equal(2, Players().Length);
			Assert.NotNull(LocalPlayer());
			// When the client leaves, its side is no longer connected, and only the hosting peer's
			// player remains.
			Run("click LeaveButton", "frames 2");
			Assert.True(tDiscovery.IsNotConnected());
			Assert.Single(Players());
		}

		[Fact]
		public void WorldIsGeneratedAheadOfTheScrollingCameraAndThemesSwitch()
		{
			// The Manual end type keeps the round going through twelve seconds of scrolling.
			Load("SinglePlayerButton", g => g.m_eEndType = NetworkGameController.EEndType.Manual);
			LevelController tLevel = Find<LevelController>();
			// The second level piece holds a bush on the obstacle layer.
			Transform tBush = ((LevelObject)((System.Collections.IList)Field(tLevel, "m_tLevelObjects"))[1]).transform.Find("Bush(Clone)");
			Assert.Equal(RunnerScene.c_iObstacleLayer, tBush.gameObject.layer);
			CloudObject tCloud = Find<CloudObject>();
			Assert.Equal(ECloudPositionPivot.Top, Field(tCloud, "m_ePivot"));
			Assert.Equal(Vector3.one, tCloud.m_tTexturesTransform.localScale);
			Play();
			Run("seconds 12");
			CameraController tCamera = Find<CameraController>();
			Vector3 vPosition = (Vector3)Field(tCamera, "m_vPosition");
			float fExpected = 2f;
			// Rebuilds the camera's x from its timer, one 1/60 s step at a time. Each step adds
			// (0.5 + curve at i/60/20) / 60 to the start of 2. With the curve at 0, 720 steps
			// would give 2 + 720 * 0.5 / 60 = 8.
			for (int i = 0; i < Math.Round((float)Field(tCamera, "m_fTimer") * 60f); i++)
			{
				fExpected += (0.5f + tCamera.m_tSpeedAnimCurve.Evaluate(i / 60f / 20f)) / 60f;
			}
			Assert.Equal(fExpected, vPosition.x, 2);
			Assert.Equal(vPosition, tCamera.m_tCameraTransform.position);
			System.Collections.IList tObjects = (System.Collections.IList)Field(tLevel, "m_tLevelObjects");
			// The first piece ends no more than 4 units behind the camera, and the last reaches
			// past 2.8 units ahead. So pieces behind were recycled and new ones were generated
			// ahead.
			Assert.True(((LevelObject)tObjects[0]).MyBounds.max.x >= tCamera.m_tCameraTransform.position.x - 4f);
			Assert.True(((LevelObject)tObjects[tObjects.Count - 1]).MyBounds.max.x > tCamera.m_tCameraTransform.position.x + 2.8f);
			NetworkObjectPoolController tPool = Find<NetworkObjectPoolController>();
			Assert.False(tPool.m_tNetworkPoolObjects[0].ObjectPool[0].IsUsed());
			// Pool 0's first object is free again, and pool 3 holds two objects.
			Assert.Equal(2, tPool.m_tNetworkPoolObjects[3].ObjectPool.Count);

			// Each click moves to the next theme: first Winter, where the clouds pivot at the
			// middle, then Racing with its green crowd.
			Run("click ThemeButton");
			ThemeObject tGround = UnityEngine.Object.FindObjectsOfType<ThemeObject>().First(t => t.m_ePieceType == EPieceType.Ground);
			Assert.Equal("Themes/Winter/Ground", tGround.m_tMyRenderer.sprite.name);
			Assert.Equal(ECloudPositionPivot.Middle, Field(Find<CloudObject>(), "m_ePivot"));
			Run("click ThemeButton");
			Assert.Equal("Themes/Racing/Ground", tGround.m_tMyRenderer.sprite.name);
			Assert.Equal(new Color(0.2f, 0.6f, 0.2f, 1f), Find<CrowdPiece>().m_tRenderer.color);
		}

		[Theory]
		[InlineData(true, true, ENetworkGameState.Waiting)]
		[InlineData(false, true, ENetworkGameState.Ready)]
		[InlineData(false, false, ENetworkGameState.Playing)]
		public void RoundStartsByItsWaitSettings(bool bWaitForReady, bool bWaitForStart, ENetworkGameState eExpected)
		{
			// With both waits on, the round stays Waiting. With only the ready wait it reaches
			// Ready, and with neither it goes straight to Playing.
			Load("SinglePlayerButton", g => { g.m_bWaitForPlayersReady = bWaitForReady; g.m_bWaitForPlayerStart = bWaitForStart; });
			Run("frames 2");
			Assert.Equal(eExpected, Round());
		}

		[Fact]
		public void LanRoundWaitsForTheMinimumOfPlayers()
		{
			// With a minimum of 2 players, the host alone stays Connecting. Three frames after a
			// second peer joins, the round is Playing.
			Load("HostButton", g => { g.m_iMinPlayers = 2; g.m_bWaitForPlayersReady = g.m_bWaitForPlayerStart = false; });
			Run("frames 2");
			Assert.Equal(ENetworkGameState.Connecting, Round());
			Run("call NetworkManager.StartClient", "frames 3");
			Assert.Equal(ENetworkGameState.Playing, Round());
		}

		[Theory]
		[InlineData(NetworkGameController.EEndType.Manual, true, true, false)]
		[InlineData(NetworkGameController.EEndType.EveryoneDead, true, false, false)]
		[InlineData(NetworkGameController.EEndType.EveryoneDead, true, true, true)]
		[InlineData(NetworkGameController.EEndType.OneDead, true, false, true)]
		[InlineData(NetworkGameController.EEndType.OneAlive, false, false, false)]
		[InlineData(NetworkGameController.EEndType.OneAlive, false, true, true)]
		[InlineData(NetworkGameController.EEndType.OneTeamAlive, false, false, false)]
		[InlineData(NetworkGameController.EEndType.OneTeamAlive, true, false, true)]
		[InlineData(NetworkGameController.EEndType.OneTeamDead, false, false, false)]
		[InlineData(NetworkGameController.EEndType.OneTeamDead, false, true, true)]
		public void RoundEndsByItsEndRule(NetworkGameController.EEndType eEnd, bool bKillHost, bool bKillPeer, bool bEnds)
		{
			Load("HostButton", g => { g.m_eEndType = eEnd; g.m_bWaitForPlayersReady = false; });
			// The ready wait is off, so the Play click starts the round with both players alive.
			Run("call NetworkManager.StartClient", "frames 2", "click PlayButton", "frames 1");
			Assert.Equal(2, Players().Count(p => p.IsPlayerAlive()));
			// Kills the host's player when bKillHost is set and the peer's player when bKillPeer
			// is set. Per the rows, Manual never ends and EveryoneDead needs both deaths. OneDead
			// ends on the host's death, OneAlive and OneTeamDead end on the peer's death, and
			// OneTeamAlive ends on the host's death.
			foreach (NetworkSyncPlayer tPlayer in Players().Where(p => p.isLocalPlayer ? bKillHost : bKillPeer))
			{
				tPlayer.CmdOrDoKill();
			}
			Run("frames 2");
			Assert.Equal(bEnds ? ENetworkGameState.End : ENetworkGameState.Playing, Round());
		}

		[Fact]
		public void TeamlessPlayerLeavesNoTeamDead()
		{
			Run("load Runner", "frames 2");
			NetworkManagerController tManager = Find<NetworkManagerController>();
			// The first prefab entry is rebuilt with team -1 and keeps its player object, so a
			// player spawned from it has no team.
			tManager.m_tNetworkPlayerPrefabs[0] = new NetworkManagerController.TNetworkPlayerPrefab { m_tNetworkSyncPlayer = tManager.m_tNetworkPlayerPrefabs[0].m_tNetworkSyncPlayer, m_iTeam = -1 };
			NetworkGameController tGame = Find<NetworkGameController>();
			tGame.m_eEndType = NetworkGameController.EEndType.OneTeamDead;
			tGame.m_bWaitForPlayersReady = tGame.m_bWaitForPlayerStart = false;
			Run("call LocalPlayerController.AddLocalPlayer Red Horse", "click SinglePlayerButton", "frames 2");
			LocalPlayer().CmdOrDoKill();
			Run("frames 2");
			// Killing that player must log no exception and must leave the round Playing.
			Assert.Equal(0, EngineLoop.ExceptionsLogged);
			Assert.Equal(ENetworkGameState.Playing, Round());
		}

		[Theory]
		[InlineData("RedHorse", 1)]
		[InlineData("BlueHorse", 0)]
		public void JoiningPlayerBalancesTheTeamsAtAFreeSpawnPoint(string sHostHorse, int iPeerTeam)
		{
			// The peer joins the team the host does not hold: team 1 against a red host and team 0
			// against a blue one. It spawns at that team's point, which takes network id 1 while
			// the peer is there and returns to -1 when it leaves.
			Load("HostButton", null, sHostHorse);
			Run("call NetworkManager.StartClient", "frames 2");
			NetworkSyncPlayer tPeer = Players().Single(p => !p.isLocalPlayer);
			Assert.Equal(iPeerTeam, Field(tPeer, "m_iTeam"));
			NetworkManagerController tManager = Find<NetworkManagerController>();
			Assert.Equal(tManager.m_tSpawnPoints[iPeerTeam].m_tTransform.position, tPeer.transform.position);
			Assert.Equal(1, tManager.m_tSpawnPoints[iPeerTeam].m_iNetworkId);
			Run("call NetworkManager.StopClient", "frames 2");
			Assert.Equal(-1, tManager.m_tSpawnPoints[iPeerTeam].m_iNetworkId);
		}

		[Theory]
		[InlineData(1, 1)]
		[InlineData(2, 2)]
		public void MaximumOfPlayersRefusesTheJoiningPeer(int iMaxPlayers, int iPlayers)
		{
			// With a maximum of 1, the joining peer is refused, so both the player count and the
			// server connections stay at 1. With 2, it is let in.
			Load("HostButton", g => g.m_iMaxPlayers = iMaxPlayers);
			Run("call NetworkManager.StartClient", "frames 2");
			Assert.Equal(iPlayers, Find<NetworkPlayerController>().GetNumberOfPlayers());
			Assert.Equal(iPlayers, NetworkServer.connections.Count);
		}

		[Theory]
		[InlineData(0, NetworkObjectPoolController.EOverflowType.None)]
		[InlineData(1, NetworkObjectPoolController.EOverflowType.Expand)]
		[InlineData(3, NetworkObjectPoolController.EOverflowType.Overwrite)]
		public void FullPoolOverflowsByItsType(int iPool, NetworkObjectPoolController.EOverflowType eOverflow)
		{
			Load("SinglePlayerButton");
			NetworkObjectPoolController tPool = Find<NetworkObjectPoolController>();
			NetworkObjectPoolController.CNetworkPoolObject tEntry = tPool.m_tNetworkPoolObjects[iPool];
			Assert.Equal(eOverflow, tEntry.m_eOverflowType);
			// Takes free objects until the entry has none. Spawn on the controller returns a pool
			// object, and that object's Spawn places it.
			while (tEntry.ObjectPool.Any(o => !o.IsUsed()))
			{
				tPool.Spawn(tEntry.m_sObjectName).Spawn(Vector3.zero);
			}
			int iCount = tEntry.ObjectPool.Count;
			// The oldest object is the one with the lowest id.
			NetworkPoolObject tOldest = tEntry.ObjectPool.OrderBy(o => o.GetId()).First();
			NetworkPoolObject tGot = tPool.Spawn(tEntry.m_sObjectName);
			// None returns null. Expand adds one object and returns it while it spawns. Overwrite
			// hands back the oldest object without growing and gives it an id above every other.
			switch (eOverflow)
			{
				case NetworkObjectPoolController.EOverflowType.None:
					Assert.Null(tGot);
					break;
				case NetworkObjectPoolController.EOverflowType.Expand:
					Assert.Equal(iCount + 1, tEntry.ObjectPool.Count);
					Assert.Equal(NetworkPoolObject.ESpawnState.Spawning, Field(tGot, "m_eSpawnState"));
					break;
				case NetworkObjectPoolController.EOverflowType.Overwrite:
					Assert.Same(tOldest, tGot);
					Assert.Equal(iCount, tEntry.ObjectPool.Count);
					Assert.Equal(NetworkPoolObject.ESpawnState.Spawning, Field(tGot, "m_eSpawnState"));
					Assert.True(tGot.GetId() > tEntry.ObjectPool.Where(o => o != tGot).Max(o => o.GetId()));
					break;
			}
		}

		[Fact]
		public void LevelWaitsWhileItsNextPiecesPoolIsSpentOut()
		{
			Load("SinglePlayerButton", g => g.m_eEndType = NetworkGameController.EEndType.Manual);
			NetworkObjectPoolController tPool = Find<NetworkObjectPoolController>();
			// Pool 2 is emptied before play, so eight seconds of scrolling must run without a
			// logged exception while no piece can come from it.
			while (tPool.m_tNetworkPoolObjects[2].ObjectPool.Any(o => !o.IsUsed()))
			{
				tPool.Spawn(tPool.m_tNetworkPoolObjects[2].m_sObjectName).Spawn(Vector3.zero);
			}
			Play();
			Run("seconds 8");
			Assert.Equal(0, EngineLoop.ExceptionsLogged);
		}

		[Fact]
		public void StartingCloudsKeepTheirMinimumDistanceFromEachOther()
		{
			Load("SinglePlayerButton", g =>
			{
				// The Clouds level gets 4 starting objects at least 2 apart. Pool 3 is set to
				// Expand so that it can grow if it holds fewer objects than needed.
				LevelController tClouds = UnityEngine.Object.FindObjectsOfType<LevelController>().Single(l => l.name == "Clouds");
				tClouds.m_iStartingObjects = 4;
				tClouds.m_fStartingMinDistance = 2f;
				Find<NetworkObjectPoolController>().m_tNetworkPoolObjects[3].m_eOverflowType = NetworkObjectPoolController.EOverflowType.Expand;
			});
			LevelObject[] tObjects = ((System.Collections.Generic.List<LevelObject>)Field(UnityEngine.Object.FindObjectsOfType<LevelController>().Single(l => l.name == "Clouds"), "m_tLevelObjects")).ToArray();
			Assert.Equal(4, tObjects.Length);
			foreach (LevelObject tObject in tObjects)
			{
				// Every pair is checked in both directions, and each distance must be strictly
				// greater than 2.
				Assert.All(tObjects.Where(o => o != tObject), o => Assert.True(Vector3.Distance(o.MyTransform.position, tObject.MyTransform.position) > 2f));
			}
		}

		[Fact]
		public void SpawnMessagesCarryEachLocalPlayersTeam()
		{
			// The blue horse is added before the red one. Ordered by local id, the players get
			// teams 1 and 0.
			Run("load Runner", "frames 2", "call LocalPlayerController.AddLocalPlayer Blue Horse", "call LocalPlayerController.AddLocalPlayer Red Horse",
				"click SinglePlayerButton", "frames 2");
			NetworkSyncPlayer[] tPlayers = Players().OrderBy(p => Field(p, "m_iLocalId")).ToArray();
			Assert.Equal(new object[] { 1, 0 }, tPlayers.Select(p => Field(p, "m_iTeam")));
			Assert.Equal(new[] { "BlueHorse(Clone)", "RedHorse(Clone)" }, tPlayers.Select(p => p.name));
			// Replacing local player 1 with a blue horse gives team 1 and network id 1, and the
			// player count stays at 2.
			Run("call LocalPlayerController.ReplaceLocalPlayer 1 Blue Horse", "call LocalPlayerController.TellServerToAddPlayers", "frames 2");
			NetworkSyncPlayer tReplaced = Players().Single(p => (short)Field(p, "m_iLocalId") == 1);
			Assert.Equal(1, Field(tReplaced, "m_iTeam"));
			Assert.Equal((short)1, tReplaced.GetNetworkId());
			Assert.Equal(2, Players().Length);
		}
	}
}
