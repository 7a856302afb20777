/*
 * Build creates a GameLogic object and wires into it three bare objects, six text labels and a
 * restart button. The score number, the three game-over labels and the button start inactive, and
 * the button's click calls GameLogic.Restart.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	// The scene `Prototype`: GameLogic's roulette, car and bar, with its score and game-over UI.
	public static class PrototypeScene
	{
		public static void Build()
		{
			GameLogic tLogic = new GameObject("GameLogic").AddComponent<GameLogic>();
			tLogic.Sphere = new GameObject("Roulette");
			tLogic.CarScript = new GameObject("Car");
			// The car is turned half a turn about y.
			tLogic.CarScript.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
			tLogic.Bar = new GameObject("Bar");
			tLogic.ScoreText = Label("ScoreText", "0", true);
			tLogic.Best = Label("Best", "0", true);
			tLogic.ScoreNum = Label("ScoreNum", "", false);
			tLogic.GameOverText = Label("GameOverText", "GAME OVER", false).gameObject;
			tLogic.HighScoreText = Label("HighScoreText", "NEW BEST!", false).gameObject;
			tLogic.YourScoreText = Label("YourScoreText", "YOUR SCORE", false).gameObject;
			tLogic.RestartButton = new GameObject("RestartButton", typeof(RectTransform)).AddComponent<Button>();
			tLogic.RestartButton.onClick.AddListener(tLogic.Restart);
			tLogic.RestartButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// Creates a UI text with its own RectTransform, sets its text, and leaves it active or
		/// inactive by bActive.
		/// </summary>
		private static Text Label(string sName, string sText, bool bActive)
		{
			Text tText = new GameObject(sName, typeof(RectTransform)).AddComponent<Text>();
			tText.text = sText;
			tText.gameObject.SetActive(bActive);
			return tText;
		}
	}
}
