using UnityEngine;
using UnityEngine.UI;
using UnityShared.SocialFeature;

namespace Host
{
	// The Game scene's small helper scripts, put where the game uses them (the camera scaler, the explosions' destroy
	// and debris and the pause forwarder are placed with their owners in GameScene.cs)
	public static partial class GameScene
	{
		static partial void AddSceneHelpers()
		{
			// shadows kept on the ground under the donuts and caravans; a siren on the caravans' roof
			s_tLogic.DonutPrefab.transform.Find("dShadow").gameObject.AddComponent<Shadow>();
			Transform tCaravan = s_tLogic.caravanPrefab.transform;
			Art("Shadow", tCaravan, new Vector3(1f, 0.01f, 1f), typeof(Shadow));
			SirenScript tSiren = Make("Siren", tCaravan, typeof(SirenScript)).GetComponent<SirenScript>();
			tSiren.transform.localPosition = new Vector3(0f, 0.6f, 0f);
			tSiren.RedLight = Make("RedLight", tSiren.transform, typeof(Light)).GetComponent<Light>();
			tSiren.BlueLight = Make("BlueLight", tSiren.transform, typeof(Light)).GetComponent<Light>();

			// each piece of debris trails smoke, kept upright by the piece
			Make("Smoke", s_tPrefabs.Find("DebrisPiece"), typeof(ParticleSystem), typeof(Smoke));

			// the store's car turns on its stand under a turning shine; the free gift's caravan turns as it drops
			s_tLogic.shopCarPosition.AddComponent<SpinnyCarScript>();
			s_tUi.m_tCharacterStoreManager.spinnyShine.AddComponent<SpinnyScript>();
			s_tPrefabs.Find("RewardCaravan").gameObject.AddComponent<SpinCar>();

			// the sign-in and achievements live on across scenes (the achievements save when a scene has loaded)
			Object.FindObjectOfType<SocialManager>().gameObject.AddComponent<DontDestroyOnLoad>();
			Object.FindObjectOfType<AchievementsManager>().gameObject.AddComponent<DontDestroyOnLoad>();

			// a debug button, only in development builds
			Press("DebugNewMissionButton", s_tCanvas, s_tUi.m_tMissionManager.DebugNewMission).gameObject.AddComponent<DebugDisable>();

			// the coin counter is drawn over the results while they show
			UI_ForceToDrawAfter tDrawAfter = Find("Results").gameObject.AddComponent<UI_ForceToDrawAfter>();
			tDrawAfter.m_tTargetRectTransform = (RectTransform)Find("CoinHUD").transform;
			tDrawAfter.m_bAutomatic = true;

			// the gatcha button swaps to its disabled sprite when a spin can't be paid, its price moved down with it
			Button tGatcha = s_tUi.m_tCoinCounterManager.gatchaBarController.GatchaButton;
			tGatcha.transition = Selectable.Transition.SpriteSwap;
			tGatcha.image.sprite = new Sprite();
			tGatcha.spriteState = new SpriteState { pressedSprite = new Sprite(), disabledSprite = new Sprite() };
			Label("Cost", tGatcha.transform);
			UI_ButtonSpriteMover tMover = tGatcha.gameObject.AddComponent<UI_ButtonSpriteMover>();
			tMover.m_bPressedOffset = tMover.m_bDisabledOffset = true;
			tMover.m_vPressedOffset = tMover.m_vDisabledOffset = new Vector2(0f, -8f);

			// every button of the UI clicks
			foreach (Button tButton in s_tCanvas.GetComponentsInChildren<Button>(true))
			{
				tButton.gameObject.AddComponent<UI_ButtonSound>().m_sSoundKey = "TG_ui_Button_Click";
			}
		}
	}
}
