/*
 * Runs one networked horse-and-jockey runner. On the local client, touch input starts either a
 * jump or a shorter move to the right. Before the motion starts, the landing box is checked for
 * obstacles. The position is then driven along a curve for a set duration, and score is added when
 * the motion ends. A blocked landing still plays the motion, then enters Fail, whose timer ends in
 * a kill request. Effects that every client sees go through CmdOrDo helpers, which run the server
 * step directly on a host or send a Command, and the server then fans the effect out by ClientRpc.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Most methods carry [Client] and repeat a NetworkClient.active check that logs a warning and
/// returns false or nothing, so on a process without an active client they have no effect.
/// </summary>
public class Player : NetworkBehaviour {
	/// <summary>
	/// One particle effect that Init spawns for each player. PlayParticle matches m_iId, and
	/// m_iNumParticles is the count emitted per call.
	/// </summary>
	[Serializable]
	public struct TPlayerParticle {
		public ParticleSystem m_tParticleSystemPrefab;
		public Transform m_tParent;
		/// <summary>
		/// Pivot on the parent's collider or sprite bounds where the instance is placed. None keeps
		/// the prefab's local position and adds only m_vOffset.
		/// </summary>
		public EPivot m_ePosition;
		public Vector2 m_vOffset;
		public int m_iNumParticles;
		public int m_iId;

		/// <summary>
		/// Holds the spawned instance, not the prefab. Because this is a struct, Init writes it
		/// through the array index, since a write to a foreach copy would be lost.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public ParticleSystem ParticleSystem { set; get; }
	}

	/// <summary>
	/// Same placement rules as TPlayerParticle, but for a single trail. m_tPlayerTrail is a field,
	/// so Init can assign TrailRenderer on it directly.
	/// </summary>
	[Serializable]
	public struct TPlayerTrail {
		public TrailRenderer m_tTrailRendererPrefab;
		public Transform m_tParent;
		public EPivot m_ePosition;
		public Vector2 m_vOffset;

		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		public TrailRenderer TrailRenderer { set; get; }
	}

	/// <summary>
	/// The integer value of this enum is what CmdOrDoSetMaterial sends over the network, so
	/// reordering the members changes what remote clients decode.
	/// </summary>
	public enum EMaterialState {
		Default,
		Opaque,
		Alpha,
		Water
	}

	/// <summary>
	/// Middle has no case in CalculatePosition's switch, so it yields the box centre plus offset.
	/// </summary>
	public enum EPivot {
		TopLeft,
		Top,
		TopRight,
		Left,
		Middle,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
		None
	}

	/// <summary>
	/// Only Idle accepts input and coin pickup. Jump and Move return to Idle with score. JumpFail
	/// and MoveFail play out their motion and then become Fail.
	/// </summary>
	public enum EPlayerState {
		JumpFail,
		MoveFail,
		Jump,
		Move,
		Fail,
		Idle,
		Invalid
	}

	/// <summary>
	/// SetMaterial scans these entries by state. In non-default states the Opaque entry is also
	/// used for the horse shadow.
	/// </summary>
	[Serializable]
	public struct TPlayerMaterials {
		public EMaterialState m_eMaterialState;
		public Material m_tMaterial;
	}

	[Serializable]
	public struct TPlayerSound {
		public AudioClip m_tAudioClip;
		public int m_iId;
	}

	// Animation hashes
	static int JumpFailHash = Animator.StringToHash("Jump Fail");
	static int MoveFailHash = Animator.StringToHash("Move Fail");
	static int JumpHash = Animator.StringToHash("Jump");
	static int MoveHash = Animator.StringToHash("Move");
	/// <summary>
	/// State names must exist in both the jockey and horse animator controllers, because PlayAnim
	/// and PlayIdleAnim play the same hash on each.
	/// </summary>
	static int IdleHash = Animator.StringToHash("Idle");

	// Editor only variables
	public TPlayerMaterials[] m_tPlayerMaterials;
	public TPlayerParticle[] m_tPlayerParticles;
	public TPlayerSound[] m_tPlayerSounds;
	public TPlayerTrail m_tPlayerTrail;

	// General settings
	public SpriteRenderer m_tJockeyShadowRenderer;
	public SpriteRenderer m_tJockeyRenderer;
	public SpriteRenderer m_tHorseShadowRenderer;
	public SpriteRenderer m_tHorseRenderer;

	// Jump settings
	public AnimationCurve m_tJumpLengthAnimCurve;
	/// <summary>
	/// Divides the timer in DoMovement and the base clip length in PlayAnim. At zero, DoMovement
	/// clamps the ratio to 1 and finishes on the first frame.
	/// </summary>
	public float m_fJumpDuration;
	/// <summary>
	/// Distance added to local x when a jump finishes. The obstacle box in CheckWillFail is placed
	/// at this offset.
	/// </summary>
	public float m_fJumpLength;

	// Move settings
	public AnimationCurve m_tMoveLengthAnimCurve;
	public float m_fMoveDuration;
	public float m_fMoveLength;

	// Animation settings
	public AnimationClip m_tBaseJumpAnimation;
	public AnimationClip m_tBaseMoveAnimation;
	public Animator m_tJockeyAnimator;
	public Animator m_tHorseAnimator;
	/// <summary>
	/// Seconds spent in Fail before UpdateFail asks MyPlayer to kill the player.
	/// </summary>
	public float m_fFailTimer;

	// Layers
	public LayerMask m_tObjectLayers;
	public LayerMask m_tOpaqueLayer;
	public LayerMask m_tAlphaLayer;
	public LayerMask m_tWaterLayer;
	public LayerMask m_tCoinLayer;

	// Score
	public int m_iJumpScore;
	/// <summary>
	/// FinishMovement adds this only after a completed Move; failed motions add nothing.
	/// </summary>
	public int m_iMoveScore;

	// Sound Probabilities
	[Range(0, 100)]
	public int m_iHorseSoundProbability;
	/// <summary>
	/// 100 passes without a roll. Otherwise Random.Range(0, 100) on ints yields 0 to 99, so a value
	/// p passes in p of 100 rolls, and 0 never passes.
	/// </summary>
	[Range(0, 100)]
	public int m_iContextSoundProbability;
	[Range(0, 100)]
	public int m_iRateSoundProbability;

	//Ambient Sound
	public float m_fMaxMiscAmbTime;
	/// <summary>
	/// ReInit and UpdateAmbMisc draw the ambient countdown uniformly between min and max.
	/// </summary>
	public float m_fMinMiscAmbTime;

	//Commentary Sound
	public float m_fMaxCommTime;
	public float m_fMinCommTime;

	// States
	EMaterialState m_eMaterialState;
	EPlayerState m_ePlayerState;

	// Movement vars
	Vector3 m_vOriginalPosition;
	/// <summary>
	/// FinishMovement snaps to this position, so the end point is exactly the start plus the length
	/// even if the length curve does not reach 1 at its end.
	/// </summary>
	Vector3 m_vFinishPosition;

	/// <summary>
	/// Shared clock. During Jump or Move it holds the elapsed motion time; during Fail it holds the
	/// elapsed fail time. SetPlayerFailedTimer and FinishMovement reset it to zero.
	/// </summary>
	float m_fAnimTimer;

	// Game vars
	int m_iScore;

	/// <summary>
	/// Countdowns that run only while their clips are not playing, and are redrawn at zero or
	/// below.
	/// </summary>
	float m_fMiscAmbTime;
	float m_fCommTime;

	/// <summary>
	/// Found once in Awake; CrowdAnimation uses it on every client.
	/// </summary>
	CrowdController m_tCrowdController;


	/// <summary>
	/// Cached in Awake, before Start and OnStartLocalPlayer, which read them.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public NetworkSyncPlayer MyPlayer { private set; get; }

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public BoxCollider2D MyCollider { private set; get; }

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public Transform MyTransform { private set; get; }

	// Networking
	[ClientCallback]
	public override void OnNetworkDestroy() {
		if (!NetworkClient.active) {
			return;
		}

		// Removal keys on localPlayerAuthority and only runs while a client is active.
		if (localPlayerAuthority) {
			GameController.Instance.RemovePlayer(this);
		}
	}

	[Client]
	public override void OnStartLocalPlayer() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::OnStartLocalPlayer()' called on server");
			return;
		}

		if (isLocalPlayer) {
			GameController.Instance.AddPlayer(this);

			// Resets state, trail, timers and animation without asking the server for a respawn.
			ReInit(false);
		}
	}

	// Monobehaviour functions
	void Awake() {
		m_tCrowdController = FindObjectOfType<CrowdController>();
		MyPlayer = GetComponent<NetworkSyncPlayer>();
		MyCollider = GetComponent<BoxCollider2D>();
		MyTransform = GetComponent<Transform>();
	}

	void Start() {
		// Init runs on every instance, remote players included. This gives them the particle
		// instances that RpcPlayParticle needs.
		Init();
	}

	void Init() {
		for (int i = 0; i < m_tPlayerParticles.Length; ++i) {
			ParticleSystem tParticleSystem = Instantiate(m_tPlayerParticles[i].m_tParticleSystemPrefab);
			Transform tTransform = tParticleSystem.GetComponent<Transform>();
			// Passing false keeps the prefab's local transform under the new parent, which is
			// where CalculatePosition starts from.
			tTransform.SetParent(m_tPlayerParticles[i].m_tParent, false);
			CalculatePosition(tTransform, m_tPlayerParticles[i].m_tParent, m_tPlayerParticles[i].m_ePosition,
				m_tPlayerParticles[i].m_vOffset);

			m_tPlayerParticles[i].ParticleSystem = tParticleSystem;
		}

		if (m_tPlayerTrail.m_tTrailRendererPrefab != null) {
			TrailRenderer tTrailRenderer = Instantiate(m_tPlayerTrail.m_tTrailRendererPrefab);
			Transform tTransform = tTrailRenderer.GetComponent<Transform>();
			tTransform.SetParent(m_tPlayerTrail.m_tParent, false);
			// Draws the trail in the sorting layer named "Particles", which must exist in the
			// project's sorting layers.
			tTrailRenderer.sortingLayerName = "Particles";
			CalculatePosition(tTransform, m_tPlayerTrail.m_tParent, m_tPlayerTrail.m_ePosition,
				m_tPlayerTrail.m_vOffset);

			m_tPlayerTrail.TrailRenderer = tTrailRenderer;
		}
	}

	/// <summary>
	/// Places a child at a pivot of its parent's box, then adds the offset. The box comes from the
	/// parent's BoxCollider2D if there is one, otherwise from its sprite bounds. Example: collider
	/// size (2, 1), collider offset (0, 0.5), TopRight and offset (0.1, 0) give half size (1, 0.5),
	/// then (1, 1), then a local position of (1.1, 1).
	/// </summary>
	void CalculatePosition(Transform i_tTransform, Transform i_tParent, EPivot i_ePosition, Vector2 i_vOffset) {
		Vector3 vLocalPosition = i_tTransform.localPosition;

		if (i_ePosition != EPivot.None) {
			SpriteRenderer tSpriteRenderer = i_tParent.GetComponent<SpriteRenderer>();
			BoxCollider2D tBoxCollider2D = i_tParent.GetComponent<BoxCollider2D>();

			// With neither component on the parent, the pivot is ignored and only the offset is
			// added to the existing local position.
			if (tSpriteRenderer != null || tBoxCollider2D != null) {
				Vector2 vOffset = Vector3.zero;
				Vector2 vSize = Vector3.zero;

				// Sprite bounds are in world space, so the centre is made relative to the
				// instance's world position. The collider's offset and size are used as they are.
				if (tBoxCollider2D == null) {
					Vector3 vPosition = i_tTransform.position;
					Bounds tBounds = tSpriteRenderer.bounds;
					vOffset = new Vector2(tBounds.center.x, tBounds.center.y);
					vSize = new Vector2(tBounds.size.x, tBounds.size.y);
					vOffset.x -= vPosition.x;
					vOffset.y -= vPosition.y;
				} else {
					vOffset = tBoxCollider2D.offset;
					vSize = tBoxCollider2D.size;
				}

				Vector2 vHalfSize = 0.5F * vSize;
				// Converting the Vector2 to a Vector3 sets z to 0 whenever a pivot is applied.
				vLocalPosition = vOffset;

				switch (i_ePosition) {
					case EPivot.TopLeft:
						vLocalPosition.x -= vHalfSize.x;
						vLocalPosition.y += vHalfSize.y;
						break;
					case EPivot.Top:
						vLocalPosition.y += vHalfSize.y;
						break;
					case EPivot.TopRight:
						vLocalPosition.x += vHalfSize.x;
						vLocalPosition.y += vHalfSize.y;
						break;
					case EPivot.Left:
						vLocalPosition.x -= vHalfSize.x;
						break;
					case EPivot.Right:
						vLocalPosition.x += vHalfSize.x;
						break;
					case EPivot.BottomLeft:
						vLocalPosition.x -= vHalfSize.x;
						vLocalPosition.y -= vHalfSize.y;
						break;
					case EPivot.Bottom:
						vLocalPosition.y -= vHalfSize.y;
						break;
					case EPivot.BottomRight:
						vLocalPosition.x += vHalfSize.x;
						vLocalPosition.y -= vHalfSize.y;
						break;
				}
			}
		}

		vLocalPosition.x += i_vOffset.x;
		vLocalPosition.y += i_vOffset.y;
		i_tTransform.localPosition = vLocalPosition;
	}

	[ClientCallback]
	void OnTriggerStay2D(Collider2D i_tCollider) {
		if (!NetworkClient.active) {
			return;
		}

		if (!isLocalPlayer) {
			return;
		}

		// Coins are only taken while Idle. Because this is a stay callback rather than an enter
		// callback, a coin still overlapped when a motion ends is collected on the next Idle
		// frame.
		if (m_ePlayerState != EPlayerState.Idle) {
			return;
		}

		// Skips pieces already hidden locally by CollectCoin, so one piece is not counted twice.
		if (!i_tCollider.gameObject.activeSelf) {
			return;
		}

		// Turns the layer index into its mask bit: layer 9 gives 512, which is then tested against
		// the coin mask.
		int iLayer = 1 << i_tCollider.gameObject.layer;

		if ((m_tCoinLayer & iLayer) != 0) {
			CollectCoin(i_tCollider.gameObject);
		}
	}

	[Client]
	void CollectCoin(GameObject i_tGameObject) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CollectCoin(UnityEngine.GameObject)' called on server");
			return;
		}

		// Needs a CoinPiece on the hit object and a CoinObject on it or a parent. Without both,
		// nothing happens, not even the local hide.
		CoinPiece tCoinPiece = i_tGameObject.GetComponent<CoinPiece>();

		if (tCoinPiece != null) {
			CoinObject tCoinObject = i_tGameObject.GetComponentInParent<CoinObject>();

			if (tCoinObject != null) {
				Transform tTransform = tCoinPiece.GetComponent<Transform>();

				// Mission counts and coin rewards need the piece's transform for the reward
				// position. The hide and the server request below run either way.
				if (tTransform != null) {
					// Update Missions
					UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalGameCoins, 1);
					UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.GameCoins, 1);

					// Add Coins
					UI_Controller.Instance.AddGameCoins(tTransform.position, 1, 1, false);
				}

				// Hidden here at once: the trigger stays until the server's hide arrives
				i_tGameObject.SetActive(false);
				// CoinIndex tells the server which piece of the parent CoinObject to hide.
				CmdOrDoCollectCoin(tCoinObject.gameObject, tCoinPiece.CoinIndex);
			}
		}
	}

	/// <summary>
	/// Sends the final score to the UI, then enters Fail and zeroes the shared timer so that
	/// UpdateFail counts fail time from the start.
	/// </summary>
	[Client]
	void SetPlayerFailedTimer() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::SetPlayerFailedTimer()' called on server");
			return;
		}

		// Set score vs best score
		UI_Controller.Instance.SetScore(m_iScore);

		SetPlayerState(EPlayerState.Fail);

		m_fAnimTimer = 0;
	}

	[ClientCallback]
	void Update() {
		if (!NetworkClient.active) {
			return;
		}

		if (!isLocalPlayer) {
			return;
		}

		if (UI_Controller.Instance.IsPaused()) {
			return;
		}

		// Within a frame, input runs first and only when Idle, so a motion it starts is advanced
		// by UpdateMovement in that same frame. CheckFail then tests the new position.
		if (MyPlayer.IsGamePlaying() && MyPlayer.IsPlayerAlive()) {
			if (m_ePlayerState != EPlayerState.Fail) {
				if (m_ePlayerState == EPlayerState.Idle) {
					UpdateInput();
				}

				if (ShouldDoSound()) {
					UpdateComm();
				}

				UpdateMovement();

				CheckFail();
			} else {
				UpdateFail();
			}
		}

		// Ambient countdown runs even when the game isn't playing or the player is dead, but not
		// while paused.
		UpdateAmbMisc();
	}

	[Client]
	bool ShouldDoSound() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::ShouldDoSound()' called on server");
			return false;
		}

		if (UI_Controller.Instance.IsTutorial()) {
			return false;
		}

		if (m_ePlayerState == EPlayerState.JumpFail) {
			return false;
		}

		if (m_ePlayerState == EPlayerState.MoveFail) {
			return false;
		}

		if (m_ePlayerState == EPlayerState.Fail) {
			return false;
		}

		return true;
	}

	[Client]
	public void ReInit(bool i_bRespawn) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::ReInit(System.Boolean)' called on server");
			return;
		}

		if (i_bRespawn) {
			MyPlayer.CmdOrDoRespawn();
		}

		if (m_tPlayerTrail.TrailRenderer != null) {
			m_tPlayerTrail.TrailRenderer.Clear();
		}

		// Ambient
		m_fMiscAmbTime = UnityEngine.Random.Range(m_fMinMiscAmbTime, m_fMaxMiscAmbTime);

		// Commentary
		m_fCommTime = UnityEngine.Random.Range(m_fMinCommTime, m_fMaxCommTime);

		SetMaterialState(EMaterialState.Default);
		SetPlayerState(EPlayerState.Idle);

		m_vOriginalPosition = Vector3.zero;
		m_vFinishPosition = Vector3.zero;

		m_fAnimTimer = 0;

		PlayIdleAnim();
	}

	[Client]
	public void ResetScore() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::ResetScore()' called on server");
			return;
		}

		m_iScore = 0;
	}

	// Movement functions
	[Client]
	void PlayIdleAnim() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayIdleAnim()' called on server");
			return;
		}

		// Clear
		m_tJockeyAnimator.Play(IdleHash, 0, 0);
		m_tHorseAnimator.Play(IdleHash, 0, 0);

		// Finish animations
		m_tJockeyAnimator.speed = 1;
		m_tHorseAnimator.speed = 1;
	}

	[Client]
	void UpdateMovement() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateMovement()' called on server");
			return;
		}

		// Failed motions play their full path and then enter Fail. Idle and Fail are not handled
		// here.
		switch (m_ePlayerState) {
			case EPlayerState.JumpFail:
				if (Jumping()) {
					SetPlayerFailedTimer();
				}
				break;
			case EPlayerState.MoveFail:
				if (Moving()) {
					SetPlayerFailedTimer();
				}
				break;
			case EPlayerState.Jump:
				if (Jumping()) {
					FinishMovement();
				}
				break;
			case EPlayerState.Move:
				if (Moving()) {
					FinishMovement();
				}
				break;
		}
	}

	[Client]
	bool Jumping() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::Jumping()' called on server");
			return false;
		}

		return DoMovement(m_tJumpLengthAnimCurve, m_fJumpDuration, m_fJumpLength);
	}

	[Client]
	bool Moving() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::Moving()' called on server");
			return false;
		}

		return DoMovement(m_tMoveLengthAnimCurve, m_fMoveDuration, m_fMoveLength);
	}

	[Client]
	bool DoMovement(AnimationCurve i_tLengthAnimCurve, float i_fDuration, float i_fLength) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::DoMovement(UnityEngine.AnimationCurve,System.Single,System.Single)' called on server");
			return false;
		}

		if (m_fAnimTimer <= i_fDuration) {
			m_fAnimTimer += Time.deltaTime;
			// The clamp stops the last frame's overshoot from evaluating the curve past its end.
			float fT = Mathf.Clamp(m_fAnimTimer / i_fDuration, 0, 1);
			float fLengthT = i_tLengthAnimCurve.Evaluate(fT);

			Vector3 vLocalPosition = m_vOriginalPosition;
			vLocalPosition.x += i_fLength * fLengthT;

			MyTransform.localPosition = vLocalPosition;
		}

		if (m_fAnimTimer >= i_fDuration) {
			return true;
		}

		return false;
	}

	[Client]
	void FinishMovement() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::FinishMovement()' called on server");
			return;
		}

		if (m_ePlayerState == EPlayerState.Jump) {
			m_iScore += m_iJumpScore;
		} else if (m_ePlayerState == EPlayerState.Move) {
			m_iScore += m_iMoveScore;
		}

		// Update score
		UI_Controller.Instance.SetGameScore(m_iScore);

		SetPlayerState(EPlayerState.Idle);
		MyTransform.localPosition = m_vFinishPosition;
		m_fAnimTimer = 0;

		PlayIdleAnim();
	}

	// Input functions
	[Client]
	void UpdateInput() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateInput()' called on server");
			return;
		}

		// Touch
		float fHalfScreenWidth = 0.5F * Screen.width;

		foreach (Touch tTouch in Input.touches) {
			if (tTouch.phase == TouchPhase.Began) {
				if (tTouch.position.x > fHalfScreenWidth) {
					Jump();
				} else {
					Move();
				}
			}
		}
	}

	[Client]
	public void FakeInput() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::FakeInput()' called on server");
			return;
		}

		// Touch
		float fHalfScreenWidth = 0.5F * Screen.width;

		foreach (Touch tTouch in Input.touches) {
			if (tTouch.phase == TouchPhase.Ended) {
				if (tTouch.position.x > fHalfScreenWidth) {
					Jump();
				} else {
					Move();
				}
			}
		}
	}

	[Client]
	void Jump() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::Jump()' called on server");
			return;
		}

		// CalculateMovement returns true when the landing box is blocked, so the negated test is
		// the success path.
		if (!CalculateMovement(m_fJumpLength, m_fJumpDuration)) {
			// Check to see if we jumped something we shouldn't have
			if (CheckJumped(m_fMoveLength)) {
			}

			// All good, do movement animation
			SetPlayerState(EPlayerState.Jump);
			PlayJumpAnim(JumpHash);
		} else {
			// Fail movement animation
			SetPlayerState(EPlayerState.JumpFail);
			PlayJumpAnim(JumpFailHash);
		}
	}

	[Client]
	void PlayJumpAnim(int i_iHash) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayJumpAnim(System.Int32)' called on server");
			return;
		}

		// Speed is the clip length divided by the motion duration. A 1-second clip over a
		// 0.5-second jump plays at speed 2, so the clip ends with the motion.
		PlayAnim(m_fJumpDuration, m_tBaseJumpAnimation.length, i_iHash);
	}

	[Client]
	void Move() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::Move()' called on server");
			return;
		}

		if (!CalculateMovement(m_fMoveLength, m_fMoveDuration)) {
			// All good, do movement animation
			SetPlayerState(EPlayerState.Move);
			PlayMoveAnim(MoveHash);
		} else {
			// Fail movement animation
			SetPlayerState(EPlayerState.MoveFail);
			PlayMoveAnim(MoveFailHash);
		}
	}

	[Client]
	void PlayMoveAnim(int i_iHash) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayMoveAnim(System.Int32)' called on server");
			return;
		}

		PlayAnim(m_fMoveDuration, m_tBaseMoveAnimation.length, i_iHash);
	}

	[Client]
	bool CalculateMovement(float i_fLength, float i_fDuration) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::CalculateMovement(System.Single,System.Single)' called on server");
			return false;
		}

		m_vOriginalPosition = MyTransform.localPosition;
		m_vFinishPosition = m_vOriginalPosition;
		m_vFinishPosition.x += i_fLength;

		m_fAnimTimer = 0;

		return CheckWillFail(i_fDuration);
	}

	[Client]
	void PlayAnim(float i_fDuration, float i_fLength, int i_iHash) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::PlayAnim(System.Single,System.Single,System.Int32)' called on server");
			return;
		}

		float fSpeedMultiplier = i_fLength / i_fDuration;


		m_tJockeyAnimator.Play(i_iHash, 0, 0);
		m_tJockeyAnimator.speed = fSpeedMultiplier;

		m_tHorseAnimator.Play(i_iHash, 0, 0);
		m_tHorseAnimator.speed = fSpeedMultiplier;
	}

	[Client]
	bool CheckWillFail(float i_fDuration) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::CheckWillFail(System.Single)' called on server");
			return false;
		}

		// Check to see if we fail
		Vector2 vMinPoint = new Vector2(m_vFinishPosition.x - MyCollider.size.x, m_vFinishPosition.y);
		Vector2 vMaxPoint = new Vector2(m_vFinishPosition.x, m_vFinishPosition.y + MyCollider.size.y);
		Collider2D tCollider2D = Physics2D.OverlapArea(vMinPoint, vMaxPoint, m_tObjectLayers);

		// Might have obstacle
		if (tCollider2D != null) {
			ParticlePiece tParticlePiece = tCollider2D.GetComponent<ParticlePiece>();

			if (tParticlePiece != null) {
				ParticleObject tParticleObject = tParticlePiece.GetComponentInParent<ParticleObject>();

				if (tParticleObject != null) {
					CmdOrDoSpawnParticle(tParticleObject.gameObject, tParticlePiece.ParticleIndex);
				}
			}


			// Check fail sounds for whether we hit the context fail sound or the rate fail sound
			CheckFailSounds(tCollider2D.gameObject.layer, i_fDuration);

			// Check to see if we're on an alternative material
			CheckSetMaterialState(tCollider2D.gameObject.layer);

			CmdOrDoCrowdAnimation(false);

			return true;
		}

		if (m_iHorseSoundProbability != 100 && m_iHorseSoundProbability > 0 && UnityEngine.Random.Range(0, 100) < m_iHorseSoundProbability) {

		}

		if (UI_Controller.Instance.IsTutorial()) {
			UI_Controller.Instance.HideTutorial();
		}

		CmdOrDoCrowdAnimation(true);

		return false;
	}

	[Client]
	bool CheckJumped(float i_fLength) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Boolean Player::CheckJumped(System.Single)' called on server");
			return false;
		}

		Vector3 vPosition = MyTransform.localPosition;
		vPosition.x += i_fLength;

		Vector2 vMinPoint = new Vector2(vPosition.x - MyCollider.size.x, vPosition.y);
		Vector2 vMaxPoint = new Vector2(vPosition.x, vPosition.y + MyCollider.size.y);
		Collider2D tCollider2D = Physics2D.OverlapArea(vMinPoint, vMaxPoint, m_tObjectLayers);

		// Might have obstacle
		if (tCollider2D != null) {
			CheckJumped(tCollider2D.gameObject.layer);

			return true;
		}

		return false;
	}

	[Client]
	void CheckFailSounds(int i_iLayer, float i_fDuration) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckFailSounds(System.Int32,System.Single)' called on server");
			return;
		}

		// Needs a saved Rated value above zero plus a probability pass. Because && binds tighter
		// than ||, a probability of 100 passes without a roll.
		bool bContextSound = SaveData.Instance.GetMission(ESaveDataKeyMission.Rated) > 0 &&
							 (m_iContextSoundProbability == 100 || m_iContextSoundProbability > 0 &&
							  UnityEngine.Random.Range(0, 100) < m_iContextSoundProbability);

		int iLayer = 1 << i_iLayer;

		// Check if we've hit an alternative material
		if ((m_tWaterLayer & iLayer) != 0) {
			if (bContextSound) {
			}
		} else if ((m_tAlphaLayer & iLayer) != 0) {
			if (bContextSound) {
			}
		}

		// If we haven't hit a context sound, check whether we hit the fail rating sound
		if (!bContextSound) {
			// The rating roll happens only when no context sound was chosen.
			bool bRateSound = m_iRateSoundProbability == 100 || m_iRateSoundProbability > 0 &&
							  UnityEngine.Random.Range(0, 100) < m_iRateSoundProbability;
		}
	}

	[Client]
	void CheckSetMaterialState(int i_iLayer) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckSetMaterialState(System.Int32)' called on server");
			return;
		}

		int iLayer = 1 << i_iLayer;

		if ((m_tWaterLayer & iLayer) != 0) {
			SetMaterialState(EMaterialState.Water);
		} else if ((m_tAlphaLayer & iLayer) != 0) {
			SetMaterialState(EMaterialState.Alpha);
		}
	}

	[Client]
	void CheckJumped(int i_iLayer) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckJumped(System.Int32)' called on server");
			return;
		}

		int iLayer = 1 << i_iLayer;

		if ((m_tWaterLayer & iLayer) != 0) {
		} else if ((m_tAlphaLayer & iLayer) != 0) {
		}
	}

	[Client]
	void CheckFail() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::CheckFail()' called on server");
			return;
		}

		// Check screen bounds to see if we go off left side
		Vector3 vOnScreenMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
		Vector3 vOnScreenMin = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0));
		float fMax = MyCollider.bounds.center.x + MyCollider.bounds.extents.x;

		if (fMax < vOnScreenMin.x || fMax > vOnScreenMax.x) {
			SetPlayerFailedTimer();
		}
	}

	[Client]
	void UpdateAmbMisc() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateAmbMisc()' called on server");
			return;
		}

		if (!AudioHandler.Instance.IsPlaying("amb_misc")) {
			if (m_fMiscAmbTime <= 0) {
				m_fMiscAmbTime = UnityEngine.Random.Range(m_fMinMiscAmbTime, m_fMaxMiscAmbTime);
			} else {
				m_fMiscAmbTime -= Time.deltaTime;
			}
		}
	}

	[Client]
	void UpdateComm() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateComm()' called on server");
			return;
		}

		if (!AudioHandler.Instance.IsPlaying("vox_comm_start") && !AudioHandler.Instance.IsPlaying("vox_comm_finish") &&
			!AudioHandler.Instance.IsPlaying("vox_comm_race")) {
			if (m_fCommTime <= 0) {
				m_fCommTime = UnityEngine.Random.Range(m_fMinCommTime, m_fMaxCommTime);
			} else {
				m_fCommTime -= Time.deltaTime;
			}
		}
	}

	[Client]
	void UpdateFail() {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::UpdateFail()' called on server");
			return;
		}

		// Kill off player after m_fFailTimer time expires if player state is set to EPlayerState.Fail
		if (m_fAnimTimer > m_fFailTimer) {
			MyPlayer.CmdOrDoKill();
		} else {
			m_fAnimTimer += UnityEngine.Time.deltaTime;
		}
	}

	[Client]
	void SetMaterialState(EMaterialState i_eMaterialState) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::SetMaterialState(Player/EMaterialState)' called on server");
			return;
		}

		if (m_eMaterialState != i_eMaterialState) {
			CmdOrDoSetMaterial((int) i_eMaterialState);

			m_eMaterialState = i_eMaterialState;
		}
	}

	[Client]
	void SetPlayerState(EPlayerState i_ePlayerState) {
		if (!NetworkClient.active) {
			Debug.LogWarning("[Client] function 'System.Void Player::SetPlayerState(Player/EPlayerState)' called on server");
			return;
		}

		if (m_ePlayerState != i_ePlayerState) {
			m_ePlayerState = i_ePlayerState;
		}
	}

	// Command / ClientRpc
	void CmdOrDoSpawnParticle(GameObject i_tParticleObject, int i_iParticleIndex) {
		// On a host the server step runs directly; a pure client sends a Command. GameObject
		// arguments of Commands need a NetworkIdentity to resolve on the server.
		if (!isServer) {
			CmdSpawnParticle(i_tParticleObject, i_iParticleIndex);
		} else {
			SpawnParticle(i_tParticleObject, i_iParticleIndex);
		}
	}

	[Command]
	void CmdSpawnParticle(GameObject i_tParticleObject, int i_iParticleIndex) {
		SpawnParticle(i_tParticleObject, i_iParticleIndex);
	}

	[Server]
	void SpawnParticle(GameObject i_tParticleObject, int i_iParticleIndex) {
		// Server will spawn
		if (!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::SpawnParticle(UnityEngine.GameObject,System.Int32)' called on client");
			return;
		}

		ParticleObject tParticleObject = i_tParticleObject.GetComponent<ParticleObject>();

		if (tParticleObject != null) {
			tParticleObject.RpcAndDoPlay(i_iParticleIndex);
		}
	}

	void CmdOrDoCollectCoin(GameObject i_tCoinObject, int i_iCoinIndex) {
		if (!isServer) {
			CmdCollectCoin(i_tCoinObject, i_iCoinIndex);
		} else {
			CollectCoin(i_tCoinObject, i_iCoinIndex);
		}
	}

	[Command]
	void CmdCollectCoin(GameObject i_tCoinObject, int i_iCoinIndex) {
		CollectCoin(i_tCoinObject, i_iCoinIndex);
	}

	[Server]
	void CollectCoin(GameObject i_tCoinObject, int i_iCoinIndex) {
		if (!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::CollectCoin(UnityEngine.GameObject,System.Int32)' called on client");
			return;
		}

		CoinObject tCoinObject = i_tCoinObject.GetComponent<CoinObject>();

		if (tCoinObject != null) {
			tCoinObject.RpcAndDoHide(i_iCoinIndex);
		}
	}

	// Particle
	public void CmdOrDoPlayParticle(int i_iParticle) {
		// Same routing as the other CmdOrDo helpers, with the condition written the other way
		// round.
		if (isServer) {
			RpcAndDoPlayParticle(i_iParticle);
		} else {
			CmdPlayParticle(i_iParticle);
		}
	}

	[Command]
	void CmdPlayParticle(int i_iParticle) {
		RpcAndDoPlayParticle(i_iParticle);
	}

	[Server]
	void RpcAndDoPlayParticle(int i_iParticle) {
		if (!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoPlayParticle(System.Int32)' called on client");
			return;
		}

		RpcPlayParticle(i_iParticle);
	}

	[ClientRpc]
	void RpcPlayParticle(int i_iParticle) {
		PlayParticle(i_iParticle);
	}

	/// <summary>
	/// Every entry whose id matches emits its count; with no match nothing plays.
	/// </summary>
	void PlayParticle(int i_iParticle) {
		if (m_tPlayerParticles.Length > 0) {
			foreach (TPlayerParticle tPlayerParticle in m_tPlayerParticles) {
				if (tPlayerParticle.m_iId == i_iParticle) {
					tPlayerParticle.ParticleSystem.Emit(tPlayerParticle.m_iNumParticles);
				}
			}
		}
	}


	public void CmdOrDoPlaySound(int i_iSound) {
		if (isServer) {
			RpcAndDoPlaySound(i_iSound);
		} else {
			CmdPlaySound(i_iSound);
		}
	}

	[Command]
	void CmdPlaySound(int i_iSound) {
		RpcAndDoPlaySound(i_iSound);
	}

	[Server]
	void RpcAndDoPlaySound(int i_iSound) {
		if (!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoPlaySound(System.Int32)' called on client");
			return;
		}

		RpcPlaySound(i_iSound);
	}

	[ClientRpc]
	void RpcPlaySound(int i_iSound) {
		PlaySound(i_iSound);
	}

	void PlaySound(int i_iSound) {
		if (m_tPlayerSounds.Length > 0) {
			foreach (TPlayerSound tPlayerSound in m_tPlayerSounds) {
				if (tPlayerSound.m_iId == i_iSound) {
				}
			}
		}
	}

	// Crowd Animation
	void CmdOrDoCrowdAnimation(bool i_bYay) {
		if (isServer) {
			RpcAndDoCrowdAnimation(i_bYay);
		} else {
			CmdCrowdAnimation(i_bYay);
		}
	}

	[Command]
	void CmdCrowdAnimation(bool i_bYay) {
		RpcAndDoCrowdAnimation(i_bYay);
	}

	[Server]
	void RpcAndDoCrowdAnimation(bool i_bYay) {
		if (!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoCrowdAnimation(System.Boolean)' called on client");
			return;
		}

		RpcCrowdAnimation(i_bYay);
	}

	[ClientRpc]
	void RpcCrowdAnimation(bool i_bYay) {
		CrowdAnimation(i_bYay);
	}

	/// <summary>
	/// False marks a blocked landing and makes the crowd neigh; true marks a clear one and makes it
	/// cheer.
	/// </summary>
	void CrowdAnimation(bool i_bYay) {
		if (!i_bYay) {
			m_tCrowdController.Neigh();
		} else {
			m_tCrowdController.Yay();
		}
	}

	// Materials
	void CmdOrDoSetMaterial(int i_iMaterial) {
		if (isServer) {
			RpcAndDoSetMaterial(i_iMaterial);
		} else {
			CmdSetMaterial(i_iMaterial);
		}
	}

	[Command]
	void CmdSetMaterial(int i_iMaterial) {
		RpcAndDoSetMaterial(i_iMaterial);
	}

	[Server]
	void RpcAndDoSetMaterial(int i_iMaterial) {
		if (!NetworkServer.active) {
			Debug.LogWarning("[Server] function 'System.Void Player::RpcAndDoSetMaterial(System.Int32)' called on client");
			return;
		}

		RpcSetMaterial(i_iMaterial);
	}

	[ClientRpc]
	void RpcSetMaterial(int i_iMaterial) {
		SetMaterial(i_iMaterial);
	}

	/// <summary>
	/// For a non-default state such as Water, the shadow takes the Opaque entry and the horse takes
	/// the Water entry. For Default, both take the Default entry. A state with no entry leaves that
	/// renderer unchanged, and the jockey renderers are never touched.
	/// </summary>
	void SetMaterial(int i_iMaterial) {
		EMaterialState eMaterialState = (EMaterialState) i_iMaterial;

		foreach (TPlayerMaterials tPlayerMaterial in m_tPlayerMaterials) {
			if (eMaterialState != EMaterialState.Default) {
				if (tPlayerMaterial.m_eMaterialState == EMaterialState.Opaque) {
					m_tHorseShadowRenderer.sharedMaterial = tPlayerMaterial.m_tMaterial;
				}

				if (tPlayerMaterial.m_eMaterialState == eMaterialState) {
					m_tHorseRenderer.sharedMaterial = tPlayerMaterial.m_tMaterial;
				}
			} else {
				if (tPlayerMaterial.m_eMaterialState == eMaterialState) {
					m_tHorseShadowRenderer.sharedMaterial = tPlayerMaterial.m_tMaterial;
					m_tHorseRenderer.sharedMaterial = tPlayerMaterial.m_tMaterial;
				}
			}
		}
	}
}
