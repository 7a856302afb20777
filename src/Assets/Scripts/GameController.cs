/*
 * Keeps one shared instance that tracks the registered camera, coin and level controllers and
 * players, and passes restart, score reset, fake input and show/hide calls on to them. Objects
 * join and leave through the Add and Remove methods, which use the lists that Awake creates, so
 * registration only works after this object's Awake has run. Game start and restart go to the
 * network controller, and player selection goes through the character store.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GameController : MonoBehaviour
{
	public static GameController Instance { get; private set; }

	// Version of the remote configuration in use, reported with analytics events
	public string RemoteConfigVersion { get; set; }

	private List<CameraController>	m_tCameraControllers;
	private List<CoinController>	m_tCoinControllers;
	private List<LevelController>	m_tLevelControllers;
	private List<Player>			m_tPlayers;

	void Awake()
	{
		// Unity stops running the player while the application is unfocused.
		Application.runInBackground = false;

		Application.targetFrameRate = 60;

		m_tCameraControllers	= new List<CameraController>();
		m_tCoinControllers		= new List<CoinController>();
		m_tLevelControllers		= new List<LevelController>();
		m_tPlayers				= new List<Player>();

		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
	}

	public void ReplacePlayer( string i_sPlayer )
	{
		// the store's selection drives the car and calls back here, by then for the car driven
		UI_CharacterStoreManager tStore = UI_Controller.Instance.m_tCharacterStoreManager;
		int iCar = tStore.GetCarIndex( i_sPlayer );
		// When the index already matches the saved current car, no switch is made, so repeat calls
		// for the same car do nothing.
		if( iCar != SaveData.Instance.GetInt( ESaveDataKeyInt.CurrentCar ) )
		{
			tStore.m_tCurrentCharacterStoreObject = tStore.m_tCharacterStoreObjects[iCar];
			tStore.SwitchToCharacter();
		}
	}

	public void AddPlayer( string i_sPlayer )
	{
		// Unlike AddPlayer(Player), this overload does not touch m_tPlayers; it only forwards the
		// name to the local player controller, with an empty first argument.
		LocalPlayerController.Instance.AddLocalPlayer( string.Empty, i_sPlayer );
	}

	public void ResetScores()
	{
		foreach( Player a in m_tPlayers )
		{
			a.ResetScore();
		}
	}

	public void FakeInput()
	{
		foreach( Player a in m_tPlayers )
		{
			a.FakeInput();
		}
	}

	public void StartGame()
	{
		NetworkGameController.Instance.StartGame();
	}

	public void RestartGame()
	{
		NetworkGameController.Instance.RestartGame();
	}

	/// <summary>
	/// Cameras are reinitialised first, then coins, then levels, and players last with
	/// ReInit(true); a ReInit that adds to or removes from the list being looped would throw,
	/// because a List cannot change during foreach.
	/// </summary>
	public void Restart()
	{
		foreach( CameraController a in m_tCameraControllers )
		{
			a.ReInit();
		}

		foreach( CoinController a in m_tCoinControllers )
		{
			a.ReInit();
		}

		foreach( LevelController a in m_tLevelControllers )
		{
			a.ReInit();
		}

		foreach( Player a in m_tPlayers )
		{
			a.ReInit( true );
		}
	}

	public void HidePlayers()
	{
		foreach( Player a in m_tPlayers )
		{
			a.gameObject.SetActive( false );
		}
	}

	public void ShowPlayers()
	{
		foreach( Player a in m_tPlayers )
		{
			a.gameObject.SetActive( true );
		}
	}

	public void RemoveCameraController( CameraController i_tCameraController )
	{
		m_tCameraControllers.Remove( i_tCameraController );
	}

	public void RemoveCoinController( CoinController i_tCoinController )
	{
		m_tCoinControllers.Remove( i_tCoinController );
	}

	public void RemoveLevelController( LevelController i_tLevelController )
	{
		m_tLevelControllers.Remove( i_tLevelController );
	}

	public void RemovePlayer( Player i_tPlayer )
	{
		m_tPlayers.Remove( i_tPlayer );
	}

	public void AddCameraController( CameraController i_tCameraController )
	{
		// Add does not check for duplicates, so an object added twice receives ReInit and the
		// other calls twice, and one Remove takes out only one copy.
		m_tCameraControllers.Add( i_tCameraController );
	}

	public void AddCoinController( CoinController i_tCoinController )
	{
		m_tCoinControllers.Add( i_tCoinController );
	}

	public void AddLevelController( LevelController i_tLevelController )
	{
		m_tLevelControllers.Add( i_tLevelController );
	}

	public void AddPlayer( Player i_tPlayer )
	{
		m_tPlayers.Add( i_tPlayer );
	}
}
