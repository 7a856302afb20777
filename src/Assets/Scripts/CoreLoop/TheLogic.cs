using System;
using System.Collections.Generic;
using System.Collections;
using Object = System.Object;
using UnityShared.Ads;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityShared.Analytics;


/// <summary>
/// Core loop: car movement around the spinning bar, donut and caravan spawning in waves, scoring,
/// and game over.
/// </summary>
public class TheLogic : MonoBehaviour
{
	public enum ObjectType
	{
		e_Donut,
		e_Caravan
	}

	public enum CarType
	{
		e_Gameplay,
		e_Shop
	}

	private struct CaravanSpawn
	{
		public Vector3 position;
		public Quaternion rotation;
	}

	[Header("Debug stuff")]
	[Tooltip("Draws a line to the boundary of the drive-able area")]
	public bool bDrawBoundaryLine = false;

	[Tooltip("Prevents the player from going outside of the drive-able area")]
	public bool bPreventOutOfBounds;

	[Tooltip("Prevents the caravans from ending the game if they reach the middle")]
	public bool bPreventCaravanVictory;

	[Tooltip("Allows you to get score from cheat caravan deaths")]
	public bool bPreventCaravansGiveScore;

	[Tooltip("Stops Donut spawning if disabled")]
	public bool bSpawnDonuts = true;

	[Tooltip("Stops Caravan spawning if disabled")]
	public bool bSpawnCaravans;

	[Tooltip("Stops Donut collisions if disabled")]
	public bool bCollideDonuts = true;

	[Tooltip("Stops Caravan collisions if disabled")]
	public bool bCollideCaravans;

	[Tooltip("Should we prevent the car from getting to the very middle?")]
	public bool bPreventGoingInMiddle = true;

	[Tooltip("Is the FTUE going to be activated when pressing play?")]
	public bool bFtueActive = false;

	[Header("Movement tweakables")]
	public float baseRotateSpeed = 30f; //might want to make sure the baseRotateSpeed value matches whatever's set on the spinner object in the inspector.  BaseRotateSpeed is the sum of rotateSpeedMultiplier and a value based on the current position of the boundary prefab

	public float rotateSpeedMultiplier = 100; // current rotate speed between the min and max
	public float currRotateSpeedIncreaseRate = 1;
	public float rotateSpeedIncreaseRate = 1; //This rate is in addition to currRotateSpeedIncreaseRate and adds a slowly proportionally increasing rate on top of that

	private float startRotateSpeedMultiplier;
	private float startRotateSpeedIncreaseRate;

	public float rotateSpeedDamper = 1f; //keeps track of how much self-imposed resistance the player is giving in the core loop
	public float rotateSpeedDamperRateDown = 2f;
	public float rotateSpeedDamperRateUp = 2f; //How quickly does the car go back to full speed?

	public float minMovementIn = .19f; //how close the car gets to the boundary before it starts being "out of bounds"

	public float movementBuffer = 0f; //current speed the car gets pushed past being able to get to the BaseRotateSpeed (actualy rotate speed while in core loop)

	public float timePlaying = 0f;

	public bool bDoneFirstTouch = false; //blocks demands for car motion until the player has interacted once

	public float slowdownDistance = 0.25f; //shedule speed slow down when the car approaches the boundary
	public float inBufferSpeed = 0.35f; //the speed the buffer goes from 0 to somewhere close to the configured max (0.2)
	public float outBufferSpeed = 0.5f; //the speed the buffer goes from from close to the configured max (0.2) to 0


	public float maxRotateSpeedMultiplier; //maximum cap for the rotate speed multiplier
	public float actualRotateSpeedMultiplier; //current rotate speed between the min and max

	private float actualInBufferSpeed;
	private float actualOutBufferSpeed;

	public float maxDonutSpawnTime = 5f; //Max rate donuts are spawned (ie seconds per donut)
	public float minDonutSpawnTime = 1f;
	public float donutSpawnTimeVariance = .3f; //random variability in seconds for spawn time

	[Header("Donut spawning tweakables")]
	public float donutSpawnTimer = 0.0f; //keeps track of delta-time since last donut spawn, should be 0 until it gets to donutSpawnTime;
	public float donutTimeToReachMinSpawn = 30f; //length of time from min to max donut spawning rates

	private float startDonutSpawnTime;
	public float currDonutSpawnTime;

	public float maxCaravanSpawnTime = 5f;
	public float minCaravanSpawnTime = 1f;
	public float caravanSpawnTimeVariance = .3f;
	[Header("Caravan spawning tweakables")]
	public float caravanSpawnTimer = 0f;
	public float caravanTimeToReachMinSpawn = 30f; //length of time from min to max Caravan spawning rates

	private float startCaravanSpawnTime;
	public float currCaravanSpawnTime;

	[Header("Caravan waves")]
	public int[] waveSizeConfig;
	public float[] caravanSpeedPerWaveConfig;

	public int currWave;
	public int caravansSpawnedThisWave;

	public bool bIntermissionTriggered;
	public float desiredWaveIntermissionTime = 5f; // how much time we want to wait between waves
	public float currWaveIntermissionTime = 0f;

	//timer that is reset on wave triggers
	public float currWaveTime = 0f;

	[Header("Caravan tweakables")]
	public float caravanSpeed = 2f;
	public float caravanMaxSpeed = 4f;
	public float caravanMinSpeed = 1f;
	public float caravanTimeToReachMaxSpeed = 5f;
	public float caravanExtraSpawnDistance = 20; //Tweak to taste--adds distance to go past the boundary itself when spawning new Caravans
	public float caravanLaunchPower = 200f;
	public float caravanBouncePowerY = 200f;
	public float caravanBouncePowerZ = 200f;

	private List<CaravanSpawn> caravanSpawnList = new List<CaravanSpawn>();

	public int numLanes = 8;
	public float individualSpawnPointDelay = 2f;

	[Header("Donut tweakables")]
	public int donutIAPmultiplier = 2;
	public float donutMinDistanceFromMiddle = 3f; //how close to the middle Donuts can spawn
	public float donutSpawnHeight = 50f;

	public bool bSkidding;
	float gameOverRotateSpeedStart;
	[Header("Game over skid")]
	public float desiredSkidTime = 1f;

	public float spinSpeed = 200f;

	float startSpinSpeed;

	float currSkidTime;
	float percentageComplete;

	public float VibrationWarningDistanceOffset = 4.0f;

	[Header("Donut Doubler")]
	public int minDonutsToShowDobler = 3;

	[Header("Game progress")]
	public int Score = 0;
	public int BestScore = 0;
	public int DonutsDone;

	[Header("Game state")]
	public bool bGameOver; //game over happens when the car spins out - movement and spawning stop for the core loop
	public bool bPaused;   //Should the game pause?
	private bool HasBegun;

	private bool NewBest;

	private Vector3 CarStartPosition;
	private Quaternion CarStartRotation;
	private Quaternion BarStartRotation;

	[Header("Scene GameObject lists")]
	public List<GameObject> donutList;
	public List<GameObject> caravanList;

	/// <summary>
	/// One countdown per lane, in seconds. A lane may spawn only once its value is below zero (see
	/// FindCaravanSpawnPoint).
	/// </summary>
	private float[] caravanSpawnController = new float[0];

	[Header("Car config")]
	public GameObject[] CarList;

	private int NumberOfCars;

	public GameObject CurrentCar;
	public int CurrentGameCarNum;
	public UI_HorseProperties CurrentCarController;
	private GameObject PreTrialCar;

	public GameObject LeftWheel;
	public GameObject RightWheel;

	[Header("Scene references")]
	public GameObject DriveableArea;

	public GameObject CentrePoint;

	private LineRenderer LineRenderer;

	public GameObject productionOffice;
	public GameObject RotatingBar;
	public GameObject Ball;
	public GameObject TheCar;
	public GameObject CrosserBar;
	public GameObject BaddySpawnPoint;
	public GameObject GrannySpawnPoint;
	public ParticleSystem SmokePoof;
	public GameObject shopCarPosition;
	public GameObject currentShopCar;
	public int currentShopCarNum;
	public GameObject shopCarCamera;
	public bool bParticlesInShop = false;

	public AudioHandler AudioStuff;
	public RivalManager rivalMan;

	[Header("UI references")]
	public UI_Controller UICon;

	public GameObject BestScoreStar;

	public Text ScoreText;
	public Text BestScoreText;

	public List<Image> UI_GlowImages;

	public UI_CharacterStoreManager CharacterStoreManager;

	public GameObject FTUEcontinueButton;
	public GameObject FTUEoptionsBackButton;
	public GameObject FTUEstartAnim;

	public GameObject tapToStartAnim;

	[Header("UI mission bar tweakables")]
	public float timeToMissionTurnOn = .5f;
	public bool bMissionInitialDisplayed;
	public float initialMissionDisplayTime = 2f;
	private float currMissionDisplayTime;
	public bool bCompletingMission;
	public bool bMissionSoftCurrencyAwarded;
	public float desiredSoftCurrencyAwardTime = .5f;
	private float currSoftCurrencyAwardTime;

	bool haveActiveMission;

	[Header("Cameras")]
	public bool bCameraZoom = false;

	public GameObject TheCamera;
	public GameObject CameraFar;
	public GameObject CameraNear;

	public Camera GameCamRef;
	public Camera UICamRef;

	[Header("Prefabs")]
	public GameObject DonutPrefab;

	public GameObject DonutExplosionPrefab;
	public GameObject GrannyPrefab;
	public GameObject BaddyPrefab;
	public GameObject ChalkOutlinePrefab;
	public GameObject caravanPrefab;
	public GameObject GameOverExplosionPrefab;
	public GameObject explosionPrefab;
	public GameObject SkidMarksPrefab;

	GameObject SkidMarkLeft;
	GameObject SkidMarkRight;

	[Header("Game over")]
	public Text GOexplain;

	public string GOreason;
	public string[] GOgranny;
	public string[] GOrobber;
	public string[] GOboundry;

	public float middleGameOverDelay = 2f;
	float currGameOverDelay;
	bool bHitMiddle;

	float spinTimeToRemember;

	ParticleDebrisManager DebrisManager;

	GameObject gameOverExplosion;

	//Donut Trail Related
	List<float> UI_FadeGlowToValues = new List<float>();
	public float UI_GlowImagesFadeChangeRate = 3f;

	public FTUEController ftueCont;

	/// <summary>
	/// Squared radii let the bounds checks skip a square root. E.g. localScale.x 20 gives (20+2)/2
	/// = 11, so 121; with the 4.0 offset the danger zone is (20-4)/2 = 8, so 64.
	/// </summary>
	float OutBoundsSquared;
	float OutBoundsDangerZoneSquared;

	float fVibrationTimer = 0.0f;

	bool bVibrates = true;

	int iUserTouchesDuringCoreloop = 0;



	public static TheLogic Instance { get; private set; }

	void Awake()
	{
		// Read in Awake so the best score is known before any Start runs. The last TheLogic to
		// wake becomes Instance.
		BestScore = SaveData.Instance.GetInt(ESaveDataKeyInt.BestScore);
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		OutBoundsSquared = ((DriveableArea.transform.localScale.x + 2) / 2f) * ((DriveableArea.transform.localScale.x + 2) / 2f);
		OutBoundsDangerZoneSquared = ((DriveableArea.transform.localScale.x - VibrationWarningDistanceOffset) / 2f) * ((DriveableArea.transform.localScale.x - VibrationWarningDistanceOffset) / 2f);

		//cache the starting values of displayed or varying objects so they can be reset to those values at game over
		BarStartRotation = RotatingBar.transform.rotation;
		CarStartPosition = Ball.transform.position;
		CarStartRotation = TheCar.transform.rotation;

		//instantiate the start car for the core loop/gameplay layer
		if (CharacterStoreManager != null)
		{
			CharacterStoreManager.logic = this;
			NumberOfCars = CharacterStoreManager.m_tAllHorseProperties.Count;
			CurrentGameCarNum = SaveData.Instance.GetInt(ESaveDataKeyInt.CurrentCar);
			// The saved car number is used directly as an index into m_tAllHorseProperties.
			if (CharacterStoreManager.m_tAllHorseProperties[CurrentGameCarNum].carPrefab != null)
			{
				CurrentCar = Instantiate(CharacterStoreManager.m_tAllHorseProperties[CurrentGameCarNum].carPrefab, TheCar.transform.position, TheCar.transform.rotation);
				CurrentCar.transform.parent = TheCar.transform;
				CurrentCarController = CharacterStoreManager.m_tAllHorseProperties[CurrentGameCarNum];
				currentShopCarNum = CurrentGameCarNum;
			}
		}

		ResetSkidMarks();

		//cache refs to be clearer in the code
		LineRenderer = CentrePoint.GetComponent<LineRenderer>();
		GameCamRef = TheCamera.GetComponent<Camera>();

		//cache the starting values of the tweakables
		startRotateSpeedMultiplier = actualRotateSpeedMultiplier;
		startRotateSpeedIncreaseRate = currRotateSpeedIncreaseRate;

		currDonutSpawnTime = maxDonutSpawnTime;

		currCaravanSpawnTime = maxCaravanSpawnTime;
		// caravanSpeedPerWaveConfig needs at least one entry and is indexed by the same wave
		// number as waveSizeConfig.
		caravanSpeed = caravanSpeedPerWaveConfig[0];

		// Starting at the max means the first CheckToSpawn tick spawns a caravan right away.
		caravanSpawnTimer = maxCaravanSpawnTime;

		DebrisManager = FindObjectOfType<ParticleDebrisManager>();

		//when the logic is begun, the UI will start displaying tap to start
		UI_Controller.Instance.SwitchScreens(EScreenType.TapToStart);

		UI_Controller.Instance.m_tActionRestartGameAfterAd = delegate (EventArgs tArgs)
		{
			ftueCont.CheckToShowFTUE();
		};

		// Remembers each glow image's starting alpha, in list order, so the game-over fade-in can
		// return to it.
		foreach (Image im in UI_GlowImages)
		{
			Color col = im.color;
			UI_FadeGlowToValues.Add(col.a);
		}
	}

	/// <summary>
	/// Builds numLanes spawn points evenly around the ring, e.g. 8 lanes are 45 degrees apart.
	/// Points are appended, so caravanSpawnList must be empty first for point i to match lane i.
	/// </summary>
	public void CreateCaravanSpawnPoints()
	{
		float angle = 360f / numLanes;
		float ActualAngle = 0f;

		caravanSpawnController = new float[numLanes];

		CentrePoint.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

		for (int i = 0; i < numLanes; i++)
		{
			// The transformed point is scaled as if it were a direction, so this assumes
			// CentrePoint sits at the origin with unit scale. Radius is the boundary radius plus
			// half a caravan's length plus caravanExtraSpawnDistance.
			Vector3 pos = CentrePoint.transform.TransformPoint(Vector3.forward) * (((DriveableArea.transform.localScale.x + 2) / 2f) + (caravanPrefab.transform.localScale.z / 2f) + caravanExtraSpawnDistance);
			pos.y = donutSpawnHeight;

			CaravanSpawn tempSpawn = new CaravanSpawn();
			tempSpawn.position = pos;
			// Turned 180 degrees so the caravan faces the centre.
			tempSpawn.rotation = Quaternion.Euler(0f, CentrePoint.transform.rotation.eulerAngles.y - 180, 0f);

			caravanSpawnList.Add(tempSpawn);
			// Random start delays so the lanes do not all open on the same frame.
			caravanSpawnController[i] = UnityEngine.Random.Range(0.0f, individualSpawnPointDelay);

			ActualAngle += angle;
			CentrePoint.transform.rotation = Quaternion.Euler(0f, ActualAngle, 0f);
		}
	}

	public void SwapCar(CarType eSwapTarget, int carNumber)
	{
		
		if (CharacterStoreManager != null)
		{
			switch (eSwapTarget)
			{
				case CarType.e_Gameplay:
				{
					// The gameplay car is swapped only if one already exists.
					if (CurrentCar != null)
					{
						Destroy(CurrentCar);
						CurrentCar = Instantiate(CharacterStoreManager.m_tAllHorseProperties[carNumber].carPrefab, TheCar.transform.position, TheCar.transform.rotation);
						CurrentCar.transform.parent = TheCar.transform;
						CurrentCarController = CharacterStoreManager.m_tAllHorseProperties[carNumber];	
						CurrentGameCarNum = carNumber;
					}
				}
				break;
				case CarType.e_Shop:
				{
					if (currentShopCar != null)
					{
						Destroy(currentShopCar);
					}

					currentShopCar = Instantiate
					(
						CharacterStoreManager.m_tAllHorseProperties[carNumber].carPrefab,
						shopCarPosition.transform.position,
						shopCarPosition.transform.rotation
					);

					currentShopCar.transform.parent = shopCarPosition.transform;
					
					currentShopCar.gameObject.name = CharacterStoreManager.m_tAllHorseProperties[carNumber].m_sName;

					currentShopCarNum = carNumber;

					foreach(Transform trans in shopCarPosition.GetComponentsInChildren<Transform>(true))
					{
						// Children, including inactive ones, take the shop layer so only the shop
						// camera draws them.
						trans.gameObject.layer = shopCarPosition.layer;
					}

					if(!bParticlesInShop)
					{
						foreach(ParticleSystem particles in shopCarPosition.GetComponentsInChildren<ParticleSystem>(true))
						{
							if(particles.gameObject.activeSelf)
							{
								particles.gameObject.SetActive(false);
							}
						}
					}


					// On first show the prefab scale is kept as the target and the car shrunk to
					// zero, so CharacterStoreManager can grow it in.
					if (!shopCarCamera.activeSelf)
					{
						shopCarCamera.SetActive(true);
						CharacterStoreManager.targetScale = currentShopCar.transform.localScale.x;
						currentShopCar.transform.localScale = new Vector3(0f, 0f, 0f);
					}

				}
				break;
				default:
				break;
			}
		}

	}

	//destroy the active shop car to clear up memory and make room for the next one
	public void DestroyShopCar()
	{
		CharacterStoreManager.StopRotation();

		if (currentShopCar != null)
		{
			CharacterStoreManager.bEnlarging = false;
			CharacterStoreManager.StartCoroutine(CharacterStoreManager.ScaleCar());
			currentShopCarNum = CurrentGameCarNum;
		}
	}

	public void SpawnNew(ObjectType type)
	{
		switch (type)
		{
			case ObjectType.e_Donut:
				{
					// Integer overload: a whole-degree angle from 0 to 359.
					CentrePoint.transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f);
					// Distance from the middle lies between donutMinDistanceFromMiddle + 1 and the
					// boundary radius, e.g. 4 to 11 for scale 20 and a minimum of 3.
					Vector3 pos = CentrePoint.transform.TransformPoint(Vector3.forward) * UnityEngine.Random.Range(donutMinDistanceFromMiddle + 1, ((DriveableArea.transform.localScale.x + 2) / 2f));
					pos.y = donutSpawnHeight;

					GameObject donut = Instantiate(DonutPrefab, pos, Quaternion.identity);
					donutList.Add(donut);

					break;
				}

			case ObjectType.e_Caravan:
				{
					CentrePoint.transform.rotation = Quaternion.Euler(0f, UnityEngine.Random.Range(0, 360), 0f);
					GameObject caravan;
					CaravanController controller;

					var allowedCaravans = -1;

					if (!bFtueActive)
					{
						// -1 means no lane is ready. Nothing spawns and the wave count is left
						// alone.
						allowedCaravans = FindCaravanSpawnPoint(caravanSpawnController);
					}
					else
					{
						allowedCaravans = UnityEngine.Random.Range(0, ftueCont.FtueAcceptableCaravanSpawnPoints.Length - 1);
					}

					if (allowedCaravans > -1)
					{
						if (!bFtueActive)
						{
							caravan = Instantiate(caravanPrefab, caravanSpawnList[allowedCaravans].position, caravanSpawnList[allowedCaravans].rotation);
						}
						else
						{
							caravan = Instantiate(caravanPrefab, caravanSpawnList[ftueCont.FtueAcceptableCaravanSpawnPoints[allowedCaravans]].position, caravanSpawnList[ftueCont.FtueAcceptableCaravanSpawnPoints[allowedCaravans]].rotation);
							ftueCont.FtueCurrCaravans++;
						}

						caravanList.Add(caravan);
	
						controller = caravan.GetComponent<CaravanController>();
						if (controller != null)
						{
							controller.Init(this);

							if (!bFtueActive)
							{
								controller.Speed = caravanSpeed;
							}
							else
							{
								controller.Speed = ftueCont.FtueCaravanSpeed;
								controller.ftueCont = ftueCont;
							}

							controller.launchPower = caravanLaunchPower;
							controller.bouncePowerY = caravanBouncePowerY;
							controller.bouncePowerZ = caravanBouncePowerZ;
						}

						if (!bFtueActive)
						{
							// Blocks this lane again for individualSpawnPointDelay seconds.
							caravanSpawnController[allowedCaravans] = individualSpawnPointDelay;
							UpdateCaravanWaveInfo();
						}
						else
						{
							ftueCont.SpawnCaravanLabel();

						}
					}

					break;
				}
			default:
				Debug.Log("SpawnNew, invalid spawn type requested: " + type);
				break;
		}
	}

	/// <summary>
	/// Counts spawned caravans. When a wave's size is reached it moves to the next wave (staying on
	/// the last one), starts an intermission, resets the spawn interval to its max and takes that
	/// wave's speed.
	/// </summary>
	void UpdateCaravanWaveInfo()
	{
		if (!bIntermissionTriggered)
		{
			caravansSpawnedThisWave++;

			if (caravansSpawnedThisWave >= waveSizeConfig[currWave])
			{
				//upgrade to the next wave info if this spawning iteration went through instead of being ignored
				if (currWave < waveSizeConfig.Length - 1)
				{
					currWave++;
				}
				else
				{
					currWave = waveSizeConfig.Length - 1;
				}

				caravansSpawnedThisWave = 0;
				bIntermissionTriggered = true;
				currCaravanSpawnTime = maxCaravanSpawnTime;
				caravanSpeed = caravanSpeedPerWaveConfig[currWave];
			}

		}
	}

	/// <summary>
	/// Returns 0 when no car is set. Owning the doubler multiplies the value, e.g. base 5 with
	/// multiplier 2 gives 10.
	/// </summary>
	public int GetCurrentDonutPickupValue(int baseDonutValue)
	{
		if (CurrentCarController != null)
		{
			bool ownsDoubler = SaveData.Instance.GetBool(ESaveDataKeyBool.OwnsDoubler);

			if(ownsDoubler)
			{
				return baseDonutValue * donutIAPmultiplier;
			}
			else
			{
				return baseDonutValue;
			}
		}
		else
		{
			return 0;
		}
	}	
	
	public void CollideWith(GameObject collided, bool bCollidedByPlayer)
	{
		string type = collided.tag;
		switch (type)
		{
			case "Donut":
				{
					if(bCollideDonuts)
					{
						if(bCollidedByPlayer)
						{
							DonutFire fire = collided.GetComponent<DonutFire>();
							// bCollided stops a second contact from scoring the same donut before
							// Destroy takes effect at the end of the frame.
							if (fire != null && !fire.bCollided)
							{
								fire.bCollided = true;
								int donutBaseVal = fire.donutBaseValue;

								if (UICon != null)
								{
									int donutVal = GetCurrentDonutPickupValue(donutBaseVal);
									Vector3 viewportPoint = GameCamRef.WorldToViewportPoint(collided.transform.position);
									UICon.AddCoins(UICamRef.ViewportToWorldPoint(viewportPoint), donutVal, donutVal, true);
								}

								AudioStuff.Play("TG_sfx_Collect_Donut", 0f);
								Instantiate(DonutExplosionPrefab, collided.transform.position, Quaternion.identity);

								// Donut Trail
								UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.DonutsHit);
								UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.TotalDonutsHit);
							}
						}
	
						// Any donut collision removes the donut, player or not.
						donutList.Remove(collided);
						Destroy(collided);
					}
			break;
				}
			case "Caravan":
				{
				if (bCollidedByPlayer)
				{
					if (bCollideCaravans)
					{
						CaravanController controller = collided.GetComponent<CaravanController>();
						// bHit keeps repeat contacts from scoring the same caravan twice.
						if (controller != null && !controller.bHit)
						{
							controller.bHit = true;
							Score++;

							rivalMan.CheckBeatenRival(Score);

							ScoreText.text = Score.ToString();

							if(!bFtueActive)
							{
								UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.CaravansHit);
							}
							else
							{
								ftueCont.CheckFTUECaravansSmashed(1);
							}

							GameObject boom = Instantiate(explosionPrefab, collided.transform.position, GrannySpawnPoint.transform.rotation);
							ExplosionPrefabs ep = boom.GetComponentInChildren<ExplosionPrefabs>();
							ep.Init(DebrisManager);

							caravanList.Remove(collided);
							Destroy(collided);

							AudioStuff.PlayNoDelay("TG_CaravanExplosion");
						}
					}
				}
				else
				{
					// A caravan hit by anything but the player scores only with the
					// bPreventCaravansGiveScore debug flag, but it always explodes and is removed.
					if (bPreventCaravansGiveScore)
					{
						Score++;

						rivalMan.CheckBeatenRival(Score);

						ScoreText.text = Score.ToString();

						if(!bFtueActive)
						{
							UI_Controller.Instance.IncrementMission(ESaveDataKeyMission.CaravansHit);
						}
						else
						{
							ftueCont.CheckFTUECaravansSmashed(1);
						}
					}
					
					GameObject boom = Instantiate(explosionPrefab, collided.transform.position, GrannySpawnPoint.transform.rotation);
					ExplosionPrefabs ep = boom.GetComponentInChildren<ExplosionPrefabs>();
					ep.Init(DebrisManager);

					caravanList.Remove(collided);
					Destroy(collided);
					AudioStuff.PlayNoDelay("TG_CaravanExplosion");
				}

				// The FTUE label is cleared on every caravan collision, including ones that scored
				// nothing.
				if(bFtueActive)
				{
					ftueCont.DestroyCaravanLabel();
				}

				break;
				}
			default:
				Debug.Log("CollideWith, invalid spawn type requested: " + type);
				break;
		}
	}

	public void ResetPosition()
	{
		RotatingBar.transform.rotation = BarStartRotation;
		Ball.transform.position = CarStartPosition;
		TheCar.transform.rotation = CarStartRotation;
	}

	public void ResetSkidMarks()
	{
		if (SkidMarkLeft != null)
		{
			Destroy(SkidMarkLeft);
		}

		SkidMarkLeft = Instantiate(SkidMarksPrefab, LeftWheel.transform.position, LeftWheel.transform.rotation);

		SkidMarkLeft.transform.SetParent(LeftWheel.transform);

		if (SkidMarkRight != null)
		{
			Destroy(SkidMarkRight);
		}

		SkidMarkRight = Instantiate(SkidMarksPrefab, RightWheel.transform.position, RightWheel.transform.rotation);

		SkidMarkRight.transform.SetParent(RightWheel.transform);
	}

	public void UnPauseGame()
	{
		if (bPaused)
		{
			bPaused = false;
			tapToStartAnim.SetActive(false);
		}
	}

	public void PauseGame()
	{
		if (!bPaused)
		{
			bPaused = true;
			UI_Controller.Instance.ShowScreens(EScreenType.PauseScreen);
		}
	}

	/// <summary>
	/// Second chance: only caravans are cleared. Score, donuts, speed and wave carry on, and the
	/// game waits paused. Passing false keeps the in-game soft currency.
	/// </summary>
	public void ExtraChance()
	{
		bPaused = true;

		ClearList(caravanList);
		bGameOver = false;
		movementBuffer = 0f;
		ResetPosition();

		StartGameNow(false);

		if (NewBest)
		{
			BestScoreStar.SetActive(true);
		}

		return;

	}

	public void Restart()
	{
		ClearList(donutList);
		ClearList(caravanList);

		// Rebuilt by CreateCaravanSpawnPoints in StartGameNow. The lane countdowns get fresh
		// random delays.
		caravanSpawnList.Clear();
		for (int i = 0; i < caravanSpawnController.Length; i++)
		{
			caravanSpawnController[i] = UnityEngine.Random.Range(0.0f, individualSpawnPointDelay);
		}

		ResetPosition();

		actualRotateSpeedMultiplier = startRotateSpeedMultiplier;
		currRotateSpeedIncreaseRate = startRotateSpeedIncreaseRate;
		movementBuffer = 0f;
		rotateSpeedDamper = 1f;
		currDonutSpawnTime = maxDonutSpawnTime;
		currCaravanSpawnTime = maxCaravanSpawnTime;
		timePlaying = 0f;
		iUserTouchesDuringCoreloop = 0;
		bMissionInitialDisplayed = false;
		currMissionDisplayTime = 0f;
		bCompletingMission = false;
		bMissionSoftCurrencyAwarded = false;
		currSoftCurrencyAwardTime = 0f;
		donutSpawnTimer = 0f;
		caravanSpawnTimer = maxCaravanSpawnTime;
		caravanSpeed = caravanSpeedPerWaveConfig[0];
		currWave = 0;
		currWaveIntermissionTime = 0f;
		caravansSpawnedThisWave = 0;
		bIntermissionTriggered = false;

		currWaveTime = 0f;

		DonutsDone = 0;
		Score = 0;
		NewBest = false;

		ResetSkidMarks();

		bGameOver = false;

		DebrisManager.CleanList();

		bDoneFirstTouch = false;

		tapToStartAnim.SetActive(true);
		productionOffice.SetActive(true);

		UICon.m_tCoinCounterManager.ClearTimer();
		UICon.m_tCoinCounterManager.SetInGameSoftCurrencyText(0);
	}

	void ClearList(List<GameObject> list)
	{
		// The count is taken before the loop because the list shrinks as the front item is removed
		// each pass.
		int count = list.Count;

		for (int i = 0; i < count; i++)
		{
			GameObject temp = list[0];

			list.Remove(temp);
			Destroy(temp);
		}
	}

	void ShowBestScoreStar()
	{
		// NewBest makes the star and bell happen once per run.
		if (Score > BestScore & !NewBest)
		{
			NewBest = true;
			BestScoreStar.SetActive(true);

			AudioStuff.Play("Bell", 0f);
		}
	}

	public void SpawnGameOverExplosion()
	{
		gameOverExplosion = Instantiate(GameOverExplosionPrefab, CentrePoint.transform.position, Quaternion.identity);

		AudioStuff.PlayNoDelay("TG_GameOver_Explosion");
	}

	public void GameOverFunc()
	{
		// GOreason must match one of these strings exactly. Any other value leaves the previous
		// text in place.
		if (GOreason == "Granny")
		{
			GOexplain.text = GOgranny[UnityEngine.Random.Range(0, GOgranny.Length)];
		}
		else if (GOreason == "Robber")
		{
			GOexplain.text = GOrobber[UnityEngine.Random.Range(0, GOrobber.Length)];
		}
		else if (GOreason == "Boundry")
		{
			GOexplain.text = GOboundry[UnityEngine.Random.Range(0, GOboundry.Length)];
		}

		UICon.m_tCoinCounterManager.ClearTimer();
		//double check against giving out the doubler on framerate ends, as this should only ever even show up if they ran out of time and had collectible donuts
		
		if (UICon.m_tCoinCounterManager.inGameCurrentSoftCurrency >= minDonutsToShowDobler  && AdManager.Instance.isAdAvailable(EAdType.Reward, EAdService.UnityAds))
		{
			UI_Controller.Instance.SwitchScreens(EScreenType.WatchAd);
		}
		else
		{
			UI_Controller.Instance.SwitchScreens(EScreenType.GameOver);

			if (UICon.m_tMissionManager.bMissionCompleted || UICon.m_tMissionManager.CheckForActiveMission() == false)
			{
				UICon.m_tMissionManager.CreateNewMission();
            }
		}


		UI_Controller.Instance.SetScore(Score);
		ScoreText.gameObject.SetActive(true);

		HasBegun = false;

		//Stop The Sound
		StopGamePlaySound();
		AdjustMissionBar(false);
		rivalMan.SetCoreLoopRivalShowing(false);

		int count = 0;
		foreach (Image im in UI_GlowImages)
		{
			StartCoroutine(UI_FadeImageFadeInCoRoutine(im, UI_FadeGlowToValues[count]));

			count++;
		}

		UICon.m_tMissionManager.SaveMissionData();

		//Analytics logging
		GameEndEvent tEnd = new GameEndEvent();
		// A local struct: every field must be set before it is passed on, so a new field needs a
		// line here.
		GameEndEventData tEndData;

		tEndData.m_iCaravansSmashed = Score;
		tEndData.m_iDonutsCollected = UICon.m_tCoinCounterManager.inGameCurrentSoftCurrency;
		tEndData.m_iUserTouchDurationDuringCoreLoop = iUserTouchesDuringCoreloop;
		tEndData.m_fCoreLoopPlaytime = timePlaying;
		// Every reason except "Robber" is logged as a spin out.
		tEndData.m_sGameEndReason = (GOreason == "Robber") ? "Caravan in middle" : "Spin out";

		tEnd.SetEndGameData(tEndData);
		AnalyticsManager.Get().SendEvent(tEnd);

	}

	/// <summary>
	/// The FTUE swaps in ftueCont's tuning for rotate speed and buffer speeds.
	/// </summary>
	public void SetInitialMovementParameters(bool bFTUE)
	{
		if (bFTUE)
		{
			bFtueActive = true;
			actualRotateSpeedMultiplier = ftueCont.FtueRotateSpeed;
			actualInBufferSpeed = ftueCont.FtueInBufferSpeed;
			actualOutBufferSpeed = ftueCont.FtueOutBufferSpeed;
		}
		else
		{
			bFtueActive = false;
			actualRotateSpeedMultiplier = rotateSpeedMultiplier;
			actualInBufferSpeed = inBufferSpeed;
			actualOutBufferSpeed = outBufferSpeed;
		}

	}

	void StartGamePlaySound()
	{
		AudioStuff.Stop("Music");
		AudioStuff.PlayNoDelay("TG_Amb_01");
		TheCar.GetComponent<CarDriftSound>().UnMuteEngine();
	}

	void StopGamePlaySound()
	{
		AudioStuff.PlayNoDelay("Music");
		AudioStuff.Stop("TG_Amb_01");
		TheCar.GetComponent<CarDriftSound>().MuteDrifting();
		TheCar.GetComponent<CarDriftSound>().MuteEngine();
		AudioStuff.PlayNoDelay("TG_ui_Game_Over");
	}

	public void StartGameNow(bool bResetSoftCurrency)
	{
		HasBegun = true;

		rivalMan.SetCoreLoopRivalShowing(true);

		StartGamePlaySound();

		if (gameOverExplosion != null)
		{
			// Removed at once so the old explosion is gone on the frame the new run starts.
			DestroyImmediate(gameOverExplosion);
			gameOverExplosion = null;
		}

		// Rebuilds the lane spawn points each time a run starts.
		CreateCaravanSpawnPoints();

		if (UICon != null && bResetSoftCurrency == true)
		{
			UICon.m_tCoinCounterManager.SetInGameSoftCurrencyText(0);
		}

		haveActiveMission = CheckForActiveMission();

		shopCarCamera.SetActive(false);

		foreach (Image im in UI_GlowImages)
		{
			StartCoroutine(UI_FadeImageFadeOutCoRoutine(im, 0f));
		}

		bVibrates = SaveData.Instance.GetBool(ESaveDataKeyBool.Vibrates);
	}

	public void AdjustMissionBar(bool bTurnOn)
	{
		if (bTurnOn)
		{
			UICon.m_tMissionManager.coreLoopMission.ShowScreen();
		}
		else
		{
			UICon.m_tMissionManager.coreLoopMission.HideScreen();
		}
	}

	public void TriggerMissionComplete()
	{
		bCompletingMission = true;
		AdjustMissionBar(true);
	}

	public void DismissMissionComplete()
	{
		bCompletingMission = false;
		AdjustMissionBar(false);
	}

	public bool CheckForActiveMission()
	{
		return UICon.m_tMissionManager.CheckForActiveMission();
	}

	public void SwapTheCharPostTrial()
	{
	}

	/// <summary>
	/// Middle game over: the skid is stretched to middleGameOverDelay so it ends with
	/// GameOverCountdown. The countdown then restores desiredSkidTime from spinTimeToRemember.
	/// </summary>
	public void TriggerMiddleGameOver()
	{
		bHitMiddle = true;
		GOreason = "Robber";
		SpawnGameOverExplosion();
		StartCoroutine(GameOverCountdown());

		spinTimeToRemember = desiredSkidTime;
		desiredSkidTime = middleGameOverDelay;

		productionOffice.SetActive(false);

		TriggerSpin();
	}

	public void TriggerSpin()
	{
		bSkidding = true;
		// A negative buffer makes DoSpin's Translate push the ball outward during the spin.
		movementBuffer = -0.2f;
		gameOverRotateSpeedStart = baseRotateSpeed;

		startSpinSpeed = spinSpeed;
		StartCoroutine(DoSpin());
	}

	IEnumerator DoSpin()
	{
		// Copied now because GameOverCountdown clears bHitMiddle while the spin is still running.
		bool bMiddleSpin = bHitMiddle;
		while (percentageComplete < 1)
		{
			currSkidTime += Time.deltaTime;
			percentageComplete = currSkidTime / desiredSkidTime;

			Ball.transform.Translate(Vector3.right * -movementBuffer);
			// Rotation eases linearly to zero over the skid, e.g. halfway through a 1 s skid
			// leaves half the starting speed.
			baseRotateSpeed = Mathf.Lerp(gameOverRotateSpeedStart, 0, percentageComplete);

			TheCar.transform.Rotate(new Vector3(0, -spinSpeed * Time.deltaTime, 0));

			yield return null;
		}

		bGameOver = true;
		currSkidTime = 0f;
		percentageComplete = 0f;
		bSkidding = false;

		//if we weren't skidding because we hit the middle, continue the skid into game over as normal (from hitting the boundary by going too fast)
		if (bMiddleSpin == false)
		{
			if (!bFtueActive)
			{
				GOreason = "Boundry";
				GameOverFunc();
			}
			else
			{
				ftueCont.RestartFTUE();
			}
		}

		yield break;
	}

	IEnumerator GameOverCountdown()
	{
		while (currGameOverDelay < middleGameOverDelay)
		{
			currGameOverDelay += Time.deltaTime;
			yield return null;
		}

		bHitMiddle = false;
		currGameOverDelay = 0f;

		desiredSkidTime = spinTimeToRemember;
		GameOverFunc();
		yield break;
	}

	/// <summary>
	/// Returns the new timer. It resets to 0 on reaching the threshold even when SpawnNew places
	/// nothing (no free lane), and any overshoot is dropped.
	/// </summary>
	float CheckToSpawn(ObjectType type, float timer, float spawnThreshold)
	{
		timer += Time.deltaTime;

		if (timer >= spawnThreshold)
		{
			SpawnNew(type);
			return 0f;
		}

		return timer;
	}

	/// <summary>
	/// The result depends only on elapsed time. Mathf.Lerp clamps the ratio to 0..1, e.g.
	/// decreasing from 5 to 1 over 30 s gives 3 at 15 s and 1 from 30 s on.
	/// </summary>
	float AdjustRate(float rateToAdjust, float timeToComplete, bool bDecreasing, float rateMin, float rateMax, float timeTracker)
	{

		float adjustRatio = timeTracker / timeToComplete;

		if (bDecreasing)
		{
			rateToAdjust = Mathf.Lerp(rateMax, rateMin, adjustRatio);
		}
		else
		{
			rateToAdjust = Mathf.Lerp(rateMin, rateMax, adjustRatio);
		}

		return rateToAdjust;
	}

	void CheckSpeedIncrease()
	{
		if (!bFtueActive)
		{	//Increase top speed of the device up to a cap over time in a curve
			// The increase rate itself grows each frame (below), so the multiplier climbs faster
			// over time until it reaches maxRotateSpeedMultiplier.
			actualRotateSpeedMultiplier = actualRotateSpeedMultiplier + currRotateSpeedIncreaseRate * Time.deltaTime;
			if (actualRotateSpeedMultiplier > maxRotateSpeedMultiplier)
			{
				actualRotateSpeedMultiplier = maxRotateSpeedMultiplier;
			}

			//To make it more interesting we slowly increase our percentage rate increase (so it goes up faster in the second half than in the first half,
			//possibly with even more nuance to give highly interesting approaches within our session time.
			currRotateSpeedIncreaseRate = currRotateSpeedIncreaseRate + rotateSpeedIncreaseRate * Time.deltaTime;
		}

		//increase the base rotate speed (hence "rotate" speed) by allowing the position of the rotating bar controller to factor in
		//a little - this controls the relative speed of the essential floppy-spinny component
		baseRotateSpeed = actualRotateSpeedMultiplier - (Ball.transform.localPosition.x * 140);
		// The drift sound gets the speed before the floor of 20 is applied. E.g. multiplier 100
		// with ball x 0.5 gives 100 - 70 = 30.
		TheCar.GetComponent<CarDriftSound>().SetBaseSpeed(baseRotateSpeed);

		if (baseRotateSpeed < 20)
		{
			baseRotateSpeed = 20;
		}
	}

	void Update()
	{
		if (!bPaused && !bGameOver && HasBegun)
		{
			//Do our most frequent timer checks even if the player hasnt pressed their first key - these are not moving mechanics no matter what occurs
			//(donut and caravan spawning after waiting their own lengths of time)
			if (bDoneFirstTouch)
			{
				if (!bFtueActive)
				{
					//regular gameplay mode - track standard core loop mechanics
					timePlaying += Time.deltaTime;
					currWaveTime += Time.deltaTime;

					
					if (haveActiveMission && !bMissionInitialDisplayed && timePlaying >= timeToMissionTurnOn)
					{
                        if (UICon.m_tMissionManager.coreLoopMission.isActiveAndEnabled == false)
						{
                            AdjustMissionBar(true);
						}

						currMissionDisplayTime += Time.deltaTime;

                        if (currMissionDisplayTime > initialMissionDisplayTime && UICon.m_tMissionManager.coreLoopMission.isActiveAndEnabled == true)
						{
							AdjustMissionBar(false);

							bMissionInitialDisplayed = true;
						}
					}

					//If we have a mission, complete it
					if (bCompletingMission && !bMissionSoftCurrencyAwarded)
					{
						currSoftCurrencyAwardTime += Time.deltaTime;
						if (currSoftCurrencyAwardTime > desiredSoftCurrencyAwardTime)
						{
							UICon.m_tMissionManager.CollectMissionReward(UICon.m_tMissionManager.missionRewardTextInGame.GetComponentInParent<RectTransform>());
							bMissionSoftCurrencyAwarded = true;
						}
					}

					// Countdowns keep going below zero. The lane furthest below zero is picked
					// first.
					for (int i = 0; i < caravanSpawnController.Length; i++)
					{
						caravanSpawnController[i] = caravanSpawnController[i] - Time.deltaTime;
					}


					if (bSpawnDonuts)
					{
						//Track our donut spawning data points based on a our constant donut spawning rate that adjusts during the first few seconds of the core loop (timePlaying)
						donutSpawnTimer = CheckToSpawn(ObjectType.e_Donut, donutSpawnTimer, currDonutSpawnTime);
						// The donut interval shrinks from max to min over donutTimeToReachMinSpawn
						// seconds of play.
						currDonutSpawnTime = AdjustRate(currDonutSpawnTime, donutTimeToReachMinSpawn, true, minDonutSpawnTime, maxDonutSpawnTime, timePlaying);
					}

				if (bSpawnCaravans)
				{
						//Track our caravan spawning data points based on a our variable caravan spawning rate that adjusts based on time spent in a current wave
						if (!bIntermissionTriggered)
						{
							caravanSpawnTimer = CheckToSpawn(ObjectType.e_Caravan, caravanSpawnTimer, currCaravanSpawnTime);
							// The caravan interval follows currWaveTime, which restarts each wave,
							// so every wave begins slow.
							currCaravanSpawnTime = AdjustRate(currCaravanSpawnTime, caravanTimeToReachMinSpawn, true, minCaravanSpawnTime, maxCaravanSpawnTime, currWaveTime);

						}
						else
						{
							//if a wave was just triggered, count up our timer
							currWaveIntermissionTime += Time.deltaTime;

							//then if enough time has passed, start a new wave
							if (currWaveIntermissionTime > desiredWaveIntermissionTime)
							{
								currWaveIntermissionTime = 0f;
								currWaveTime = 0f;
								bIntermissionTriggered = false;
							}
						}
					}
				}
				else
				{
					//Spawn Check and return control to the FTUEController class

					if (ftueCont.currentFTUEstate == FTUEController.FTUEstate.e_Drift)
					{
						ftueCont.CheckFTUEDriftTime();
					}
					else if (ftueCont.currentFTUEstate == FTUEController.FTUEstate.e_Smash)
					{
						if (ftueCont.CheckFTUECaravanSpawn())
						{
							SpawnNew(ObjectType.e_Caravan);
						}
					}
				}

				//Increase the rotate speed of the spinning element based on the time played
				CheckSpeedIncrease();

				//update the position of the car here after further movement during the core loop play
				TheCar.transform.localPosition = new Vector3(.85f, TheCar.transform.localPosition.y, -.65f);

				// The damper, kept between 0.1 and 1, slows the bar while the player holds near
				// the middle.
				RotatingBar.transform.Rotate(0f, baseRotateSpeed * rotateSpeedDamper * -Time.deltaTime, 0f);
				CrosserBar.transform.Rotate(0f, 30f * Time.deltaTime, 0f);


				//Boundary check
				Vector3 tempBallPos = ((DriveableArea.transform.localScale.x + 2) / 2f) * Vector3.Normalize(Ball.transform.position - CentrePoint.transform.position) + CentrePoint.transform.position;

				// Squared XZ distance from the world origin, which assumes the centre sits there.
				float DistEastOrWestOfCentre = Ball.transform.position.x * Ball.transform.position.x;
				float DistNorthOrSouthOfCentre = Ball.transform.position.z * Ball.transform.position.z;

				float SquaredDistance = DistEastOrWestOfCentre + DistNorthOrSouthOfCentre;

				if (IsOutOfBounds(SquaredDistance))
				{
					if (bPreventOutOfBounds)
					{
						// Debug option: pins the ball to the boundary instead of spinning out.
						Ball.transform.position = tempBallPos;
					}

					else
					{
						if (!bSkidding)
						{
							if (bFtueActive)
							{
								if (ftueCont.currentFTUEstate != FTUEController.FTUEstate.e_Finished)
								{
									TriggerSpin();
								}
								else
								{
									ftueCont.RestartFTUE();
								}
							}
							else
							{
								TriggerSpin();
							}
						}
					}
				}
				else
				{
					if (bVibrates && IsOnDangerOutOfBounds(SquaredDistance))
					{
						// Vibrates at most once a second in the danger zone. The timer is held at
						// 1 outside it, so entering the zone vibrates at once.
						if (fVibrationTimer >= 1)
						{
							Handheld.Vibrate();
							fVibrationTimer = 0f;
						}
						else
						{
							fVibrationTimer += Time.deltaTime;
						}
					}
					else
					{
						fVibrationTimer = 1.0f;
					}
				}

				if (!bSkidding)
				{
					if (Input.GetMouseButton(0))
					{
						// Counts frames with the button held, not separate taps.
						iUserTouchesDuringCoreloop++;

						//add drifting sound playing here
						TheCar.GetComponent<CarDriftSound>().SetDriftPressState();

						//This conditional aims to stop the car from going too far into the middle where it starts giving points immenently
						if (bPreventGoingInMiddle)
						{
							if (Ball.transform.localPosition.x > minMovementIn)
							{
								// The buffer ramps toward 0.2 while held and toward -0.2 when
								// released. Translating by -buffer on local x moves the ball
								// inward for positive values.
								if (movementBuffer < 0.2f) //start the car speed buffer scaling upwards
								{
									movementBuffer += actualInBufferSpeed * Time.deltaTime;
									if (movementBuffer > 0.2f)
									{
										movementBuffer = 0.2f;
									}
								}

								Ball.transform.Translate(Vector3.right * -movementBuffer);

								// Euler angles run from 0 to 360. The car turns until it reaches
								// 270.
								if (TheCar.transform.localRotation.eulerAngles.y > 270)
								{
									TheCar.transform.Rotate(new Vector3(0, -0.6f, 0));
								}
							}
							else if (Ball.transform.localPosition.x < slowdownDistance)  //The distance the bar can go after a game-over event away from the actual car width border (with visual tweak)
							{
								rotateSpeedDamper = rotateSpeedDamper - Time.deltaTime * rotateSpeedDamperRateDown;
								if (rotateSpeedDamper < 0.1f)
								{
									rotateSpeedDamper = 0.1f;
								}
							}
						}
						else
						{
							if (movementBuffer < 0.2f) //start the car speed buffer scaling upwards
							{
								movementBuffer += actualInBufferSpeed * Time.deltaTime;
								if (movementBuffer > 0.2f)
								{
									movementBuffer = 0.2f;
								}
							}

							Ball.transform.Translate(Vector3.right * -movementBuffer);

							if (TheCar.transform.localRotation.eulerAngles.y > 270)
							{
								TheCar.transform.Rotate(new Vector3(0, -0.6f, 0));
							}
						}
					}
					else
					{
						//remove drifting sound playing here
						TheCar.GetComponent<CarDriftSound>().SetDriftNoPressState();

						//move the car back out from the centre towards the boundary if we havent pushed past the limit (which is dictated by our own designed speeds for this)

						if (bPreventGoingInMiddle)
						{
							//while the player was in, restore their resistance to maximum speed until that maximum is actualized
							rotateSpeedDamper = rotateSpeedDamper + Time.deltaTime * rotateSpeedDamperRateUp;
							if (rotateSpeedDamper > 1f)
							{
								rotateSpeedDamper = 1f;
							}
						}

						if (movementBuffer > -0.2f) //start the car speed buffer scaling upwards
						{
							movementBuffer -= actualOutBufferSpeed * Time.deltaTime;
							if (movementBuffer < -0.2f)
							{
								movementBuffer = -0.2f;
							}
						}

						Ball.transform.Translate(Vector3.right * -movementBuffer);

						// Releasing never leaves the ball inside minMovementIn.
						if (Ball.transform.localPosition.x < minMovementIn)
						{
							Ball.transform.localPosition = new Vector3(minMovementIn, Ball.transform.localPosition.y, Ball.transform.localPosition.z);
						}

						// The car turns back until its local yaw reaches 340.
						if (TheCar.transform.localRotation.eulerAngles.y < 340)
						{
							TheCar.transform.Rotate(new Vector3(0, 0.8f + movementBuffer, 0));
						}
					}
				}

				if (bDrawBoundaryLine)
				{
					if (!LineRenderer.enabled)
					{
						LineRenderer.enabled = true;
					}

					LineRenderer.SetPosition(0, CentrePoint.transform.position);
					LineRenderer.SetPosition(1, tempBallPos);
				}

				if (bCameraZoom)
				{
					// Local x * 2 is the Lerp factor, which is clamped, so x of 0.5 or more is
					// fully at CameraFar.
					float pos = Ball.transform.localPosition.x * 2;
					TheCamera.transform.position = Vector3.Lerp(CameraNear.transform.position, CameraFar.transform.position, pos);
				}
			}
			else
			{
				//leave this here to be the off switch for the tap to start graphic
				if (Input.GetMouseButtonDown(0))
				{
					TheCar.GetComponent<CarDriftSound>().UnMuteDrifting();

					bDoneFirstTouch = true;

					rivalMan.SetCoreLoopRivalShowing(false);

					if (!bFtueActive)
					{
						tapToStartAnim.SetActive(false);
					}

				}

			}
		}
	}

	//find a spawning lane to put a caravan into
	int FindCaravanSpawnPoint(float[] values)
	{
		float curLowestValue = 0f;
		int curIndex = -1;

		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] < curLowestValue)
			{
				curIndex = i;
				curLowestValue = values[i];
			}
		}

		return curIndex;
	}

	/// <summary>
	/// Turns the image on first. If the alpha is already at or above the target, it just snaps to
	/// it.
	/// </summary>
	IEnumerator UI_FadeImageFadeInCoRoutine(Image im, float alphaTo)
	{
		im.gameObject.SetActive(true);

		float alpha = im.color.a;

		while (alpha < alphaTo)
		{
			Color col = im.color;
			alpha += UI_GlowImagesFadeChangeRate * Time.deltaTime;

			im.color = new Color(col.r, col.g, col.b, alpha);

			yield return null;
		}

		Color temp = im.color;
		im.color = new Color(temp.r, temp.g, temp.b, alphaTo);
	}

	/// <summary>
	/// Turns the image off once it reaches the target alpha.
	/// </summary>
	IEnumerator UI_FadeImageFadeOutCoRoutine(Image im, float alphaTo)
	{
		float alpha = im.color.a;

		while (alpha > alphaTo)
		{
			Color col = im.color;
			alpha -= UI_GlowImagesFadeChangeRate * Time.deltaTime;

			im.color = new Color(col.r, col.g, col.b, alpha);

			yield return null;
		}

		Color temp = im.color;
		im.color = new Color(temp.r, temp.g, temp.b, alphaTo);

		im.gameObject.SetActive(false);
	}

	
	private bool IsOnDangerOutOfBounds(float SquaredDistance)
	{
		return SquaredDistance > OutBoundsDangerZoneSquared;
	}

	bool IsOutOfBounds(float SquaredDistance)
	{
		return SquaredDistance > OutBoundsSquared;
	}

	void OnApplicationPause(bool i_bPaused)
	{
		// Sent on both pause and resume. Resuming does not unpause the game.
		AnalyticsManager.Get().SendEvent(new AppSuspendEvent());

		if (HasBegun)
		{
			if (i_bPaused)
				PauseGame();
		}
	}
}
