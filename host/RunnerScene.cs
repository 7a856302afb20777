/*
 * Build makes the whole scene in one pass, in an order the later steps lean on. s_tPrefabs is set
 * first because every Prefab call parents under it. The network controllers are created and
 * cross-wired before any horse or spawn point is registered with them. The pieces exist before the
 * pool and level controllers list them. AddSceneHelpers runs last, so it finds every template
 * already under the prefab root. The small private helpers below build the templates, and Box, Art
 * and Child are shared by all of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Host
{
	// The scene `Runner`: the networked runner (single player or LAN), its level generated from a network pool ahead
	// of the scrolling camera, crowd, clouds and themes, and the plain UI the player calls. "LanPeer", a plain
	// NetworkManager and NetworkDiscovery, stands for a second device on the LAN. The track is a row of 1-unit cells
	// along x (a player at x stands on the cell that ends at x), the ground's top at y 0.
	public static partial class RunnerScene
	{
		/// <summary>
		/// Layer numbers for the colliders, which Horse turns into masks by shifting: obstacle 8
		/// and water 9 together give 256 | 512 = 768, and coin 10 gives 1024. They and the helpers'
		/// ground layer 11 must stay distinct for those masks to keep apart.
		/// </summary>
		public const int c_iObstacleLayer = 8;
		public const int c_iWaterLayer = 9;
		public const int c_iCoinLayer = 10;

		/// <summary>
		/// Root of every template made by Prefab. It is only valid once Build has set it, and the
		/// helpers' file reads it again to find the pieces and players.
		/// </summary>
		private static Transform s_tPrefabs;

		// the scene helpers' file (RunnerScene.Helpers.cs) adds them
		static partial void AddSceneHelpers();

		public static void Build()
		{
			// Made and deactivated before any template is parented to it, so each template sits
			// inactive in the hierarchy once it is under this root.
			GameObject tPrefabs = new GameObject("Prefabs");
			tPrefabs.SetActive(false);
			s_tPrefabs = tPrefabs.transform;

			// One mission, two ints and two bools, each an enum key paired with the string it is
			// stored under.
			SaveData tSaveData = new GameObject("SaveData").AddComponent<SaveData>();
			tSaveData.m_tSaveDataInfoMission = new[] { new SaveData.TSaveDataInfoMission { m_eKey = ESaveDataKeyMission.Rated, m_sKey = "Rated" } };
			tSaveData.m_tSaveDataInfoInt = new[]
			{
				new SaveData.TSaveDataInfoInt { m_eKey = ESaveDataKeyInt.Coins, m_sKey = "Coins" },
				new SaveData.TSaveDataInfoInt { m_eKey = ESaveDataKeyInt.Games, m_sKey = "Games" }
			};
			tSaveData.m_tSaveDataInfoBool = new[]
			{
				new SaveData.TSaveDataInfoBool { m_eKey = ESaveDataKeyBool.Music, m_sKey = "Music", m_bDefault = true },
				new SaveData.TSaveDataInfoBool { m_eKey = ESaveDataKeyBool.Sfx, m_sKey = "Sfx", m_bDefault = true }
			};
			AudioHandler tAudio = new GameObject("AudioHandler").AddComponent<AudioHandler>();
			tAudio.MusicMixer = new AudioMixer();
			tAudio.SfxMixer = new AudioMixer();
			// One local source per key, each holding a single clip of length 2. Array.ConvertAll
			// keeps the array in the order of the key list.
			tAudio.m_tAudioSources = Array.ConvertAll(new[] { "amb_misc", "vox_comm_start", "vox_comm_finish", "vox_comm_race" },
				s => new AudioHandler.LocalAudioSource { m_sKey = s, m_tAudioClips = new[] { new AudioClip { length = 2f } } });
			GameController tGameController = new GameObject("GameController").AddComponent<GameController>();

			// the UI the player calls: no screens; the in-game coin counter, the score, and buttons
			GameObject tCanvas = new GameObject("Canvas", typeof(RectTransform));
			// Sized once to the screen's pixel size at the moment Build runs.
			tCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
			UI_ScreenManager tScreens = tCanvas.AddComponent<UI_ScreenManager>();
			tScreens.m_tDebugCanvas = Ui("DebugCanvas", tCanvas.transform).AddComponent<Canvas>();
			new GameObject("Leaderboards").AddComponent<LeaderboardsManager>();
			UI_CoinCounterManager tCoinCounter = tCanvas.AddComponent<UI_CoinCounterManager>();
			tCoinCounter.m_tHomingCoin = Prefab("HomingCoin", typeof(RectTransform), typeof(Image)).AddComponent<UI_HomingCoin>();
			// Through the chained assignment, one RectTransform serves as both the in-game coin
			// target and the results target.
			tCoinCounter.m_tCoinTarget = tCoinCounter.resultsScreenTarget = Ui("CoinTarget", tCanvas.transform).GetComponent<RectTransform>();
			tCoinCounter.inGameCurrentSoftCurrencyText = Ui("Coins", tCanvas.transform).AddComponent<Text>();
			tCoinCounter.inGameTotalSoftCurrencyText = Ui("TotalCoins", tCanvas.transform).AddComponent<Text>();
			tCoinCounter.m_fTime = 0.5f;
			// UI_Controller lives on its own object but takes the canvas's screen manager, Canvas,
			// coin counter and score manager. The Canvas component is added here, after the screen
			// manager and coin counter already sit on that object.
			UI_Controller tUI = new GameObject("UI_Controller").AddComponent<UI_Controller>();
			tUI.m_tScreenManager = tScreens;
			tUI.m_tCanvas = tCanvas.AddComponent<Canvas>();
			tUI.m_tCoinCounterManager = tCoinCounter;
			tUI.m_tScoreManager = tCanvas.AddComponent<UI_ScoreManager>();
			tUI.m_tScoreManager.m_tScoreText = Ui("Score", tCanvas.transform).AddComponent<Text>();
			new GameObject("TheLogic_Hi"); // UI_ScoreManager.Start looks it up by name (the donut game's logic: none here)
			// restart: the scores and the coin counter back to 0, then the round and the world back to their start
			Button tRestart = GameScene.Press("RestartButton", tCanvas.transform, tGameController.ResetScores);
			tRestart.onClick.AddListener(() => tCoinCounter.SetInGameSoftCurrencyText(0));
			tRestart.onClick.AddListener(tUI.RestartGame);

			// the network: the game's controllers (the NetworkManagerController wakes first, as the singleton)
			GameObject tNetwork = new GameObject("NetworkController");
			// All seven controllers sit on one object and are added in this order. The chained
			// assignments below then give each the references it reads.
			NetworkManagerController tManager = tNetwork.AddComponent<NetworkManagerController>();
			NetworkDiscoveryController tDiscovery = tNetwork.AddComponent<NetworkDiscoveryController>();
			NetworkGameController tGame = tNetwork.AddComponent<NetworkGameController>();
			NetworkPlayerController tPlayers = tNetwork.AddComponent<NetworkPlayerController>();
			LocalPlayerController tLocal = tNetwork.AddComponent<LocalPlayerController>();
			NetworkUIManager tNetworkUI = tNetwork.AddComponent<NetworkUIManager>();
			NetworkController tController = tNetwork.AddComponent<NetworkController>();
			// Each chained line hands one controller to several others; here the manager reaches
			// the main, discovery, player and local controllers. The wiring is not symmetric: the
			// local controller, for example, gets only the manager. A new reference therefore
			// belongs on the line of the controller it points to.
			tController.m_tNetworkManagerController = tDiscovery.m_tNetworkManagerController = tPlayers.m_tNetworkManagerController = tLocal.m_tNetworkManagerController = tManager;
			tController.m_tNetworkDiscoveryController = tManager.m_tNetworkDiscoveryController = tGame.m_tNetworkDiscoveryController = tDiscovery;
			tManager.m_tNetworkGameController = tDiscovery.m_tNetworkGameController = tPlayers.m_tNetworkGameController = tGame;
			tManager.m_tNetworkPlayerController = tDiscovery.m_tNetworkPlayerController = tGame.m_tNetworkPlayerController = tPlayers;
			tManager.m_tLocalPlayerController = tLocal;
			tManager.m_tNetworkUIManager = tDiscovery.m_tNetworkUIManager = tGame.m_tNetworkUIManager = tNetworkUI;
			tDiscovery.m_tNetworkController = tGame.m_tNetworkController = tController;
			// Discovery goes through the network manager, with connecting and listening timeouts
			// of 3000 and 10000 in the discovery controller's own units. Status and ping are
			// switched on in the network UI.
			tDiscovery.useNetworkManager = true;
			tDiscovery.m_iConnectingTimeout = 3000;
			tDiscovery.m_iListenTimeout = 10000;
			tNetworkUI.m_bStatus = tNetworkUI.m_bPing = true;
			// The round ends when every player is dead. It waits for all players to be ready and
			// to start, and allows four players, one for each of the four spawn points added
			// below.
			tGame.m_eEndType = NetworkGameController.EEndType.EveryoneDead;
			tGame.m_bWaitForPlayersReady = tGame.m_bWaitForPlayerStart = true;
			tGame.m_iMaxPlayers = 4;
			// Team and type names by index. The prefab entries below use these indices (RedHorse
			// is team 0 and type 0, BlueHorse team 1 and type 1), and the horse buttons are made
			// from the type list.
			tManager.m_tTeams = new List<string> { "Red", "Blue" };
			tManager.m_tTypes = new List<string> { "RedHorse", "BlueHorse" };
			// The red horse is kept in a variable because LanPeer's NetworkManager uses the same
			// prefab as its player.
			NetworkSyncPlayer tRedHorse = Horse("RedHorse", Color.red);
			tManager.m_tNetworkPlayerPrefabs.Add(new NetworkManagerController.TNetworkPlayerPrefab { m_tNetworkSyncPlayer = tRedHorse, m_iTeam = 0, m_iType = 0 });
			tManager.m_tNetworkPlayerPrefabs.Add(new NetworkManagerController.TNetworkPlayerPrefab { m_tNetworkSyncPlayer = Horse("BlueHorse", new Color(0f, 0f, 1f, 1f)), m_iTeam = 1, m_iType = 1 });
			// a button per horse (the character screen's choice): the horse's name is its type, the team left to the server
			foreach (string sHorse in tManager.m_tTypes)
			{
				// The lambda captures the foreach variable, which C# makes fresh on each pass. So
				// RedHorseButton adds RedHorse and BlueHorseButton adds BlueHorse.
				GameScene.Press(sHorse + "Button", tCanvas.transform, () => tGameController.AddPlayer(sHorse));
			}
			// the menu's buttons: play alone, host a LAN game, join one, leave; then ready, and play (the game's own start)
			GameScene.Press("SinglePlayerButton", tCanvas.transform, tDiscovery.StartSinglePlayer);
			GameScene.Press("HostButton", tCanvas.transform, tDiscovery.StartBroadcasting);
			GameScene.Press("JoinButton", tCanvas.transform, tDiscovery.StartListening);
			GameScene.Press("LeaveButton", tCanvas.transform, tDiscovery.StopBroadcastingOrListening);
			GameScene.Press("ReadyButton", tCanvas.transform, tGame.SetReady);
			GameScene.Press("PlayButton", tCanvas.transform, tUI.StartGame);
			// Two spawn points per team: the A points at x 1 and the B points at x 0, all on the
			// ground's top at y 0. SpawnPoint leaves their network id and type at -1.
			tManager.m_tSpawnPoints.Add(SpawnPoint("SpawnRedA", 1f, 0));
			tManager.m_tSpawnPoints.Add(SpawnPoint("SpawnBlueA", 1f, 1));
			tManager.m_tSpawnPoints.Add(SpawnPoint("SpawnRedB", 0f, 0));
			tManager.m_tSpawnPoints.Add(SpawnPoint("SpawnBlueB", 0f, 1));
			GameObject tPeer = new GameObject("LanPeer");
			// The peer's discovery broadcasts LanPeer: followed by the manager's port, so with
			// port 7777 it sends LanPeer:7777.
			tPeer.AddComponent<NetworkManager>().playerPrefab = tRedHorse.gameObject;
			tPeer.AddComponent<NetworkDiscovery>().broadcastData = "LanPeer:" + tManager.networkPort;

			// the camera, scrolled by the server
			GameObject tCamera = new GameObject("Main Camera");
			// Tagged MainCamera so Camera.main finds it. It is orthographic at z -10, so children
			// placed at local z 10 lie on the world's z 0 plane with the track.
			tCamera.tag = "MainCamera";
			tCamera.transform.position = new Vector3(2f, 4f, -10f);
			tCamera.AddComponent<Camera>().orthographic = true;
			GameObject tCameraRig = new GameObject("CameraController");
			// The scroller's rig has its own NetworkIdentity and drives the camera object, which
			// is not its child.
			tCameraRig.AddComponent<NetworkIdentity>();
			CameraController tScroll = tCameraRig.AddComponent<CameraController>();
			tScroll.m_tCameraTransform = tCamera.transform;
			// The curve is a straight line from (0, 0) to (1, 1), the duration is 20, and the
			// speeds run between 0.5 and 1.5 on x. Both speed vectors are 0 on y and z, so the
			// camera moves only along the track.
			tScroll.m_tSpeedAnimCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
			tScroll.m_fSpeedDuration = 20f;
			tScroll.m_vMinSpeed = new Vector3(0.5f, 0f, 0f);
			tScroll.m_vMaxSpeed = new Vector3(1.5f, 0f, 0f);

			// the world's controllers, then the crowd in front of the camera
			new GameObject("CoinController").AddComponent<CoinController>();
			// The cloud, particle and crowd controllers are kept for the theme controller further
			// down; the coin controller is only created.
			CloudController tCloudController = new GameObject("CloudController").AddComponent<CloudController>();
			ParticleController tParticleController = new GameObject("ParticleController").AddComponent<ParticleController>();
			CrowdController tCrowdController = new GameObject("CrowdController").AddComponent<CrowdController>();
			tCrowdController.m_fNeighTime = 1f;
			tCrowdController.m_fYayTime = 0.5f;
			SectionController tSections = new GameObject("SectionController").AddComponent<SectionController>();
			// The bush is an obstacle-layer section and is also themed, after Section has given it
			// its sprite renderer. Water sits on the water layer and gets no ThemeObject.
			GameObject tBush = Section("Bush", ESectionType.Bush, c_iObstacleLayer, EParticleType.Bush);
			Themed(tBush, EPieceType.Bush);
			GameObject tWater = Section("Water", ESectionType.Water, c_iWaterLayer, EParticleType.Water);
			// Maps each section type to its prefab; the placeholders made by Piece carry these
			// same types.
			tSections.m_tSectionPiecePrefabsInfo = new[]
			{
				new SectionController.TSectionPiecePrefab { m_eSectionType = ESectionType.Bush, m_tPrefab = tBush },
				new SectionController.TSectionPiecePrefab { m_eSectionType = ESectionType.Water, m_tPrefab = tWater }
			};
			// A child of the camera, so it scrolls with it: local (0, -2, 10) from the camera at
			// (2, 4, -10) places it at world (2, 2, 0).
			GameObject tCrowd = Child("Crowd", tCamera.transform, new Vector3(0f, -2f, 10f));
			CrowdObject tCrowdObject = tCrowd.AddComponent<CrowdObject>();
			// Front and back rows; Crowd raises the back one by 0.5.
			tCrowdObject.m_tCrowdPieces = new[] { Crowd(tCrowd, ECrowdType.Front), Crowd(tCrowd, ECrowdType.Back) };

			// the pool and its pieces: a start piece, two tracks (a bush and a coin, water and a coin), clouds
			NetworkPoolObject tStart = Piece("Start", 4, 0, ESectionType.Bush);
			NetworkPoolObject tTrackA = Piece("TrackA", 4, 2, ESectionType.Bush);
			NetworkPoolObject tTrackB = Piece("TrackB", 3, 1, ESectionType.Water);
			NetworkPoolObject tCloud = Cloud();
			GameObject tPool = new GameObject("NetworkObjectPool");
			tPool.AddComponent<NetworkIdentity>();
			NetworkObjectPoolController tPoolController = tPool.AddComponent<NetworkObjectPoolController>();
			Transform tPoolParent = new GameObject("PoolObjects").transform;
			// Start gets one copy and no overflow, TrackA one copy that may expand, TrackB three
			// with no overflow, and clouds two that overwrite. Pool sets capacity and starting
			// count to the same number.
			tPoolController.m_tNetworkPoolObjects = new[]
			{
				Pool(tStart, tPoolParent, NetworkObjectPoolController.EOverflowType.None, 1),
				Pool(tTrackA, tPoolParent, NetworkObjectPoolController.EOverflowType.Expand, 1),
				Pool(tTrackB, tPoolParent, NetworkObjectPoolController.EOverflowType.None, 3),
				Pool(tCloud, tPoolParent, NetworkObjectPoolController.EOverflowType.Overwrite, 2)
			};
			// The track's level spawns TrackA and TrackB at y 0, with the constant spawn type and
			// the sequence probability type. It begins from the Start piece placed at (-2, 0, 0).
			LevelController tLevel = Level("Level", tCamera.transform, 0f, tTrackA, tTrackB);
			tLevel.m_eSpawnType = LevelController.ESpawnType.Constant;
			tLevel.m_eProbabilityType = LevelController.EProbabilityType.Sequence;
			tLevel.m_tStartObject = tStart.GetComponent<LevelObject>();
			tLevel.m_vStartPosition = new Vector3(-2f, 0f, 0f);
			tLevel.m_fStartDistance = 1f;
			// Clouds spawn at y 4, spaced by a distance whose minimum and maximum are both 3, so
			// the gap is fixed; one cloud is there to begin with.
			LevelController tClouds = Level("Clouds", tCamera.transform, 4f, tCloud);
			tClouds.m_eSpawnType = LevelController.ESpawnType.Distance;
			tClouds.m_fSpawnMin = tClouds.m_fSpawnMax = 3f;
			tClouds.m_iStartingObjects = 1;

			// the themes: the pieces of each under its Resources path, and what else each theme changes
			ThemeController tThemes = new GameObject("ThemeController").AddComponent<ThemeController>();
			tThemes.m_tParticleController = tParticleController;
			tThemes.m_tCrowdController = tCrowdController;
			tThemes.m_tCloudController = tCloudController;
			// Every template the themes may change: the four pool pieces and the two section
			// prefabs.
			tThemes.m_tThemePrefabs = new[] { tStart.transform, tTrackA.transform, tTrackB.transform, tCloud.transform, tBush.transform, tWater.transform };
			// Racing puts clouds on a top pivot with offset -1 at scale 1; Winter puts them on a
			// middle pivot with offset 0.5 at scale 1.5. Each Theme call also registers that
			// theme's ground and bush pieces.
			tThemes.m_tThemes = new[]
			{
				Theme(EThemeType.Racing, ECloudPositionPivot.Top, -1f, 1f, new Color(0.2f, 0.6f, 0.2f, 1f)),
				Theme(EThemeType.Winter, ECloudPositionPivot.Middle, 0.5f, 1.5f, new Color(0.9f, 0.95f, 1f, 1f))
			};
			// the cloud prefab saved with the start theme's (Racing's) placement, and a button to the next theme
			ThemeController.TTheme tStartTheme = tThemes.m_tThemes[0];
			tCloud.GetComponent<CloudObject>().ResetCloud(tStartTheme.m_eCloudPositionPivot, tStartTheme.m_fCloudYPositionOffset, tStartTheme.m_vCloudScale);
			GameScene.Press("ThemeButton", tCanvas.transform, tThemes.ChangeTheme);
			// The helpers walk every NetworkPoolObject and Player under s_tPrefabs, so all
			// templates must exist before this call.
			AddSceneHelpers();
		}

		/// <summary>
		/// A template parented under the inactive root with its local values kept. Its world
		/// position equals its local one only because the root sits at the origin.
		/// </summary>
		private static GameObject Prefab(string sName, params Type[] tComponents)
		{
			GameObject tObject = new GameObject(sName, tComponents);
			tObject.transform.SetParent(s_tPrefabs, false);
			return tObject;
		}

		/// <summary>
		/// Parented with local values kept, then moved, so vLocalPosition is relative to the
		/// parent.
		/// </summary>
		private static GameObject Child(string sName, Transform tParent, Vector3 vLocalPosition)
		{
			GameObject tObject = new GameObject(sName);
			tObject.transform.SetParent(tParent, false);
			tObject.transform.localPosition = vLocalPosition;
			return tObject;
		}

		/// <summary>
		/// A RectTransform child for UI, with no graphic of its own.
		/// </summary>
		private static GameObject Ui(string sName, Transform tParent)
		{
			GameObject tObject = new GameObject(sName, typeof(RectTransform));
			tObject.transform.SetParent(tParent, false);
			return tObject;
		}

		// a blank sprite of this size in world units
		private static SpriteRenderer Art(GameObject tObject, float fWidth, float fHeight)
		{
			// The bounds are centred on the object, so a 4 by 1 sprite reaches 2 to either side in
			// x and 0.5 above and below.
			SpriteRenderer tRenderer = tObject.AddComponent<SpriteRenderer>();
			tRenderer.sprite = new Sprite { bounds = new Bounds(Vector3.zero, new Vector3(fWidth, fHeight, 0f)) };
			return tRenderer;
		}

		/// <summary>
		/// Sets the layer, then adds a square collider of side fSize. Callers that need a rectangle
		/// resize it afterwards, as the helpers do with the ground.
		/// </summary>
		private static BoxCollider2D Box(GameObject tObject, float fSize, int iLayer)
		{
			tObject.layer = iLayer;
			BoxCollider2D tBox = tObject.AddComponent<BoxCollider2D>();
			tBox.size = new Vector2(fSize, fSize);
			return tBox;
		}

		private static NetworkManagerController.TSpawnPoint SpawnPoint(string sName, float fX, int iTeam)
		{
			// It has no parent, so it stands at world (fX, 0, 0). It takes the given team, with
			// network id and type -1.
			Transform tPoint = new GameObject(sName).transform;
			tPoint.position = new Vector3(fX, 0f, 0f);
			return new NetworkManagerController.TSpawnPoint { m_tTransform = tPoint, m_iNetworkId = -1, m_iTeam = iTeam, m_iType = -1 };
		}

		// a horse and its jockey: a move is one cell, a jump two; the collider is the cell the player stands on
		private static NetworkSyncPlayer Horse(string sName, Color tColor)
		{
			GameObject tHorse = Prefab(sName);
			tHorse.AddComponent<NetworkIdentity>().localPlayerAuthority = true;
			NetworkSyncPlayer tSync = tHorse.AddComponent<NetworkSyncPlayer>();
			Player tPlayer = tHorse.AddComponent<Player>();
			tHorse.AddComponent<NetworkSyncMessage>();
			// On layer 0, a 0.9 square offset by (-0.45, 0.45) spans x from -0.9 to 0 and y from 0
			// to 0.9. A horse at x 3 therefore covers the cell from 2 to 3 and stands on the
			// ground's top.
			BoxCollider2D tBox = Box(tHorse, 0.9f, 0);
			tBox.offset = new Vector2(-0.45f, 0.45f);
			tHorse.AddComponent<Rigidbody2D>();
			// Jockey, horse and shadow all sit at x -0.45, the middle of that cell, at heights
			// 0.7, 0.35 and 0.05.
			tPlayer.m_tJockeyAnimator = Child("Jockey", tHorse.transform, new Vector3(-0.45f, 0.7f, 0f)).AddComponent<Animator>();
			tPlayer.m_tHorseAnimator = Child("Horse", tHorse.transform, new Vector3(-0.45f, 0.35f, 0f)).AddComponent<Animator>();
			tPlayer.m_tHorseRenderer = Art(tPlayer.m_tHorseAnimator.gameObject, 0.9f, 0.7f);
			tPlayer.m_tHorseRenderer.color = tColor;
			tPlayer.m_tHorseShadowRenderer = Art(Child("Shadow", tHorse.transform, new Vector3(-0.45f, 0.05f, 0f)), 0.9f, 0.1f);
			// the horse model's animation events, and the dust they emit at its hooves
			tPlayer.m_tHorseAnimator.gameObject.AddComponent<AnimEventHandler>();
			// The dust template is made under the prefab root. It emits 5 particles at the bottom
			// pivot of the horse's animator object.
			tPlayer.m_tPlayerParticles = new[] { new Player.TPlayerParticle { m_tParticleSystemPrefab = Prefab(sName + "Dust").AddComponent<ParticleSystem>(),
				m_tParent = tPlayer.m_tHorseAnimator.transform, m_ePosition = Player.EPivot.Bottom, m_iNumParticles = 5, m_iId = 0 } };
			// One material for each value of EMaterialState, named by the horse's name, a space
			// and the value.
			tPlayer.m_tPlayerMaterials = Array.ConvertAll((Player.EMaterialState[])Enum.GetValues(typeof(Player.EMaterialState)),
				e => new Player.TPlayerMaterials { m_eMaterialState = e, m_tMaterial = new Material { name = sName + " " + e } });
			// Both length curves are the same AnimationCurve object, a straight line from (0, 0)
			// to (1, 1).
			tPlayer.m_tJumpLengthAnimCurve = tPlayer.m_tMoveLengthAnimCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			tPlayer.m_fJumpDuration = 0.5f;
			// A jump covers 2 cells in 0.5 and a move covers 1 cell in 0.3; they score 2 and 1.
			tPlayer.m_fJumpLength = 2f;
			tPlayer.m_fMoveDuration = 0.3f;
			tPlayer.m_fMoveLength = 1f;
			tPlayer.m_tBaseJumpAnimation = new AnimationClip { length = 0.5f };
			tPlayer.m_tBaseMoveAnimation = new AnimationClip { length = 0.5f };
			tPlayer.m_fFailTimer = 1f;
			// Obstacles and water together give mask 768, water alone 512, and coins 1024.
			tPlayer.m_tObjectLayers = (1 << c_iObstacleLayer) | (1 << c_iWaterLayer);
			tPlayer.m_tWaterLayer = 1 << c_iWaterLayer;
			tPlayer.m_tCoinLayer = 1 << c_iCoinLayer;
			tPlayer.m_iJumpScore = 2;
			tPlayer.m_iMoveScore = 1;
			return tSync;
		}

		// a section prefab: an obstacle that bursts its particles when run into
		private static GameObject Section(string sName, ESectionType eType, int iLayer, EParticleType eParticle)
		{
			// The section gets a 0.8 sprite and a 0.8 collider on the given layer, smaller than a
			// 1-unit cell. A Burst child holds its particle system, which emits 10.
			GameObject tSection = Prefab(sName);
			tSection.AddComponent<SectionPiece>().m_eSectionType = eType;
			Art(tSection, 0.8f, 0.8f);
			Box(tSection, 0.8f, iLayer);
			ParticlePiece tParticle = tSection.AddComponent<ParticlePiece>();
			tParticle.m_eParticleType = eParticle;
			tParticle.m_tParticleSystem = Child("Burst", tSection.transform, Vector3.zero).AddComponent<ParticleSystem>();
			tParticle.m_tParticleSystem.gameObject.AddComponent<Renderer>();
			tParticle.m_iNumParticles = 10;
			return tSection;
		}

		private static void Themed(GameObject tObject, EPieceType ePiece)
		{
			// Reads the SpriteRenderer already on the object, so Art must run before Themed, as it
			// does for the bush and the ground.
			ThemeObject tTheme = tObject.AddComponent<ThemeObject>();
			tTheme.m_tMyRenderer = tObject.GetComponent<SpriteRenderer>();
			tTheme.m_ePieceType = ePiece;
		}

		private static CrowdPiece Crowd(GameObject tCrowd, ECrowdType eType)
		{
			// Named after the crowd type, with the back row raised 0.5. Each row is a 6 by 1
			// sprite with an animator.
			GameObject tObject = Child(eType.ToString(), tCrowd.transform, new Vector3(0f, eType == ECrowdType.Back ? 0.5f : 0f, 0f));
			Art(tObject, 6f, 1f);
			tObject.AddComponent<Animator>();
			CrowdPiece tPiece = tObject.AddComponent<CrowdPiece>();
			tPiece.m_eCrowdType = eType;
			return tPiece;
		}

		// a 4-cell piece of track from its start to its next point, with a coin and a section placeholder (cell 0: none)
		private static NetworkPoolObject Piece(string sName, int iCoinCell, int iSectionCell, ESectionType eSection)
		{
			GameObject tPiece = Prefab(sName);
			tPiece.AddComponent<NetworkIdentity>();
			NetworkPoolObject tPoolObject = tPiece.AddComponent<NetworkPoolObject>();
			LevelObject tLevelObject = tPiece.AddComponent<LevelObject>();
			SectionObject tSectionObject = tPiece.AddComponent<SectionObject>();
			CoinObject tCoinObject = tPiece.AddComponent<CoinObject>();
			tSectionObject.m_tParticleObject = tPiece.AddComponent<ParticleObject>();
			tSectionObject.m_tNetworkPoolObject = tPoolObject;
			tSectionObject.m_tCoinObject = tCoinObject;
			// Start and Next are 4 apart, the piece's length along x.
			tLevelObject.m_tStartTransform = Child("Start", tPiece.transform, Vector3.zero).transform;
			tLevelObject.m_tNextTransform = Child("Next", tPiece.transform, new Vector3(4f, 0f, 0f)).transform;
			// Centred at (2, -0.5) with a 4 by 1 sprite, the ground spans x 0 to 4 and y -1 to 0,
			// so its top is at y 0.
			GameObject tGround = Child("Ground", tPiece.transform, new Vector3(2f, -0.5f, 0f));
			Art(tGround, 4f, 1f);
			Themed(tGround, EPieceType.Ground);
			// Cell n spans x from n - 1 to n, so its centre is n - 0.5. Cell 4 puts the coin at x
			// 3.5, half a unit above the ground.
			GameObject tCoin = Child("Coin", tPiece.transform, new Vector3(iCoinCell - 0.5f, 0.5f, 0f));
			BoxCollider2D tCoinBox = Box(tCoin, 0.5f, c_iCoinLayer);
			// The coin's 0.5 square on the coin layer is a trigger.
			tCoinBox.isTrigger = true;
			CoinPiece tCoinPiece = tCoin.AddComponent<CoinPiece>();
			// Minimum and maximum probability are both 1.
			tCoinPiece.m_fMinProbability = tCoinPiece.m_fMaxProbability = 1f;
			tCoinObject.m_tCoinPieces = new[] { tCoinPiece };
			// Only the ground and coin renderers are listed, and only the coin's collider; the
			// helpers' file appends the ground's box to the colliders.
			tPoolObject.m_tShowHideRenderers = new Renderer[] { tGround.GetComponent<SpriteRenderer>(), Art(tCoin, 0.5f, 0.5f) };
			tPoolObject.m_tShowHideColliders = new Collider2D[] { tCoinBox };
			// Cell 0 means no section and leaves m_tSectionPieces unassigned. Otherwise one
			// placeholder of the section type sits at the centre of that cell.
			if (iSectionCell > 0)
			{
				GameObject tPlaceholder = Child(eSection.ToString(), tPiece.transform, new Vector3(iSectionCell - 0.5f, 0.5f, 0f));
				tSectionObject.m_tSectionPieces = new[] { tPlaceholder.AddComponent<SectionPiece>() };
				tSectionObject.m_tSectionPieces[0].m_eSectionType = eSection;
			}
			return tPoolObject;
		}

		// a cloud, placed on the screen by its pivot when it spawns
		private static NetworkPoolObject Cloud()
		{
			GameObject tCloud = Prefab("Cloud");
			tCloud.AddComponent<NetworkIdentity>();
			NetworkPoolObject tPoolObject = tCloud.AddComponent<NetworkPoolObject>();
			LevelObject tLevelObject = tCloud.AddComponent<LevelObject>();
			CloudObject tCloudObject = tCloud.AddComponent<CloudObject>();
			tLevelObject.m_tStartTransform = Child("Start", tCloud.transform, Vector3.zero).transform;
			// Start and Next are 2 apart, the cloud's length. The 2 by 1 art sits 1 to the right
			// of the body, so it spans 0 to 2.
			tLevelObject.m_tNextTransform = Child("Next", tCloud.transform, new Vector3(2f, 0f, 0f)).transform;
			tCloudObject.m_tTransform = Child("Body", tCloud.transform, Vector3.zero).transform;
			tCloudObject.m_tTexturesTransform = Child("Textures", tCloudObject.m_tTransform, new Vector3(1f, 0f, 0f)).transform;
			tPoolObject.m_tShowHideRenderers = new Renderer[] { Art(tCloudObject.m_tTexturesTransform.gameObject, 2f, 1f) };
			return tPoolObject;
		}

		private static NetworkObjectPoolController.CNetworkPoolObject Pool(NetworkPoolObject tPrefab, Transform tParent, NetworkObjectPoolController.EOverflowType eOverflow, int iCount)
		{
			// Named after the prefab, with starting capacity and starting count both set to
			// iCount.
			return new NetworkObjectPoolController.CNetworkPoolObject { m_sObjectName = tPrefab.name, m_tNetworkPoolObject = tPrefab, m_tParentTransform = tParent, m_eOverflowType = eOverflow, m_iStartingCapacity = iCount, m_iStartingCount = iCount };
		}

		// a level controller spawning these pieces between two points that move with the camera, at this height
		private static LevelController Level(string sName, Transform tCamera, float fY, params NetworkPoolObject[] tPieces)
		{
			GameObject tObject = new GameObject(sName);
			tObject.AddComponent<NetworkIdentity>();
			LevelController tLevel = tObject.AddComponent<LevelController>();
			tLevel.m_tLevelObjectsToSpawn = Array.ConvertAll(tPieces, p => new LevelController.CLevelObject { m_tLevelObject = p.GetComponent<LevelObject>() });
			// The points are camera children at local x -4 and 5, z 10. Subtracting the camera's y
			// makes fY a world height: with the camera at y 4, the track's fY 0 gives local y -4
			// and the clouds' fY 4 gives local y 0.
			tLevel.m_tStartTransform = Child(sName + "Start", tCamera, new Vector3(-4f, fY - tCamera.position.y, 10f)).transform;
			tLevel.m_tNextTransform = Child(sName + "Next", tCamera, new Vector3(5f, fY - tCamera.position.y, 10f)).transform;
			tLevel.m_iMaxIterations = 10;
			return tLevel;
		}

		// a theme: its ground and bush pieces (under Themes/NAME in Resources), cloud placement, crowd colours and particle materials
		private static ThemeController.TTheme Theme(EThemeType eTheme, ECloudPositionPivot ePivot, float fCloudOffset, float fCloudScale, Color tGround)
		{
			// The Resources path is Themes/ plus the theme's name, such as Themes/Winter.
			string sPath = "Themes/" + eTheme;
			AddThemePiece(sPath, EPieceType.Ground, tGround);
			// The bush colour is the ground colour times 0.8 in every channel, alpha included:
			// Racing's (0.2, 0.6, 0.2, 1) gives (0.16, 0.48, 0.16, 0.8).
			AddThemePiece(sPath, EPieceType.Bush, tGround * 0.8f);
			// The crowd's front and mid-front take the ground colour, mid-back 0.9 of it and back
			// 0.8. The four particle materials are named after the theme.
			return new ThemeController.TTheme
			{
				m_eThemeType = eTheme, m_sPath = sPath, m_eCloudPositionPivot = ePivot, m_fCloudYPositionOffset = fCloudOffset,
				m_vCloudScale = new Vector2(fCloudScale, fCloudScale), m_tCrowdFrontColor = tGround, m_tCrowdMidFrontColor = tGround,
				m_tCrowdMidBackColor = tGround * 0.9f, m_tCrowdBackColor = tGround * 0.8f,
				m_tCloudParticle = new Material { name = eTheme + " cloud" }, m_tCrowdParticle = new Material { name = eTheme + " crowd" },
				m_tWaterParticle = new Material { name = eTheme + " water" }, m_tBushParticle = new Material { name = eTheme + " bush" }
			};
		}

		private static void AddThemePiece(string sPath, EPieceType ePiece, Color tColor)
		{
			// A ThemePiece template under the prefab root, named by its piece type. It is
			// registered in Resources under the path and piece, such as Themes/Racing/Ground, and
			// its sprite carries that same name.
			ThemePiece tPiece = Prefab(ePiece.ToString()).AddComponent<ThemePiece>();
			tPiece.m_ePieceType = ePiece;
			tPiece.m_tSprite = new Sprite { name = sPath + "/" + ePiece };
			tPiece.m_tColor = tColor;
			Resources.Register(sPath + "/" + ePiece, tPiece.gameObject);
		}
	}
}
