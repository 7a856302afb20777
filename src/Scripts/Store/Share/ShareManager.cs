/*
 * Builds a share card showing the current car's image, name and score, and captures it through a
 * dedicated camera into a PNG under persistent data storage. It then hands the file to Android
 * with an ACTION_SEND intent. ShareImageAndText captures first when no screenshot is ready. A
 * coroutine then sends the file path and message and clears the ready flag, so each share produces
 * a fresh capture. ShareText sends plain text only. The store and score managers are found once in
 * Awake and must exist when a capture runs.
 */
using UnityEngine;
using UnityEngine.UI;

using System.IO;
using System.Collections;
using System.Collections.Generic;

public class ShareManager : MonoBehaviour 
{
	public static ShareManager Instance { get; private set; }

	public Camera screenShotCamera;
	public GameObject shareCanvas;
	public Text score;
	public Text carName;

	public const string m_sSharePath = "/ScreenToShare.png";
	bool m_bTakingScreenshot;
	bool m_bScreenshotReady;

	private UI_CharacterStoreManager storeManager;
	private UI_ScoreManager scoreManager;


	public Image CarImage;


	void Awake()
	{
		Instance = this;
		storeManager = FindObjectOfType<UI_CharacterStoreManager> ();
		scoreManager = FindObjectOfType<UI_ScoreManager> ();
	}

	public void ShareImageAndText(string i_sShareMessage)
	{
		if (!m_bTakingScreenshot && !m_bScreenshotReady)
		{
			TakeShareScreenshot();
		}

		StartCoroutine(ShareImageAndTextCoroutine(i_sShareMessage));
	}

	public void TakeShareScreenshot()
	{

		CarImage.sprite = storeManager.GetCurrentCarImage ();
		carName.text = storeManager.GetCurrentCarName ();
		score.text = scoreManager.GetScore ().ToString ();

		TakeShareScreenshotPrivate();
	}

	public void ShareText(string i_sShareMessage)
	{
		NativeShareText(i_sShareMessage);
	}

	private void TakeShareScreenshotPrivate()
	{

		// The canvas and camera are switched on only for this synchronous capture and switched off
		// again at the end.
		shareCanvas.SetActive (true);
		screenShotCamera.gameObject.SetActive (true);
			RenderTexture tRenderTexture = new RenderTexture(Screen.width, Screen.height, 24);
			screenShotCamera.targetTexture = tRenderTexture;
			Texture2D tScreenShot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
		
		// Rendering manually into the RenderTexture captures just what this camera sees, at full
		// screen size.
		screenShotCamera.Render();
		
		// ReadPixels copies from whichever RenderTexture is active, so it is set before the read
		// and cleared afterwards, and the camera's target is reset.
		RenderTexture.active = tRenderTexture;
		tScreenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		RenderTexture.active = null;
		screenShotCamera.targetTexture = null;
		Destroy(tRenderTexture);
		
		string sPathToImg = string.Format("{0}{1}", Application.persistentDataPath, m_sSharePath);
		// RGB24 drops alpha; once encoded, the texture is no longer needed and is destroyed.
		byte[] tBytes = tScreenShot.EncodeToPNG();
		Destroy(tScreenShot);

		File.WriteAllBytes(sPathToImg, tBytes);
		File.WriteAllBytes(sPathToImg, tBytes);
		
		m_bTakingScreenshot = false;
		m_bScreenshotReady = true;

		shareCanvas.SetActive (false);
		screenShotCamera.gameObject.SetActive (false);
	}

	public IEnumerator ShareImageAndTextCoroutine(string i_sShareMessage)
	{
		// This waits at most one frame; the capture in ShareImageAndText is synchronous, so the
		// flag is normally already set.
		if (!m_bScreenshotReady)
		{
			yield return null;
		}
		
		string sPath = string.Format("{0}{1}", Application.persistentDataPath, m_sSharePath);
		NativeShareImageAndText(sPath, i_sShareMessage);
		
		// Clearing the flag makes the next ShareImageAndText take a new screenshot.
		m_bScreenshotReady = false;
	}

	private void NativeShareImageAndText(string i_sImagePath, string i_sShareMessage)
	{

		AndroidJavaClass tIntentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject tIntentObject = new AndroidJavaObject("android.content.Intent");
		
		tIntentObject.Call<AndroidJavaObject>("setAction", tIntentClass.GetStatic<string>("ACTION_SEND"));
		
		AndroidJavaClass tUriClass = new AndroidJavaClass("android.net.Uri");        
		AndroidJavaClass tFileClass = new AndroidJavaClass("java.io.File");
		AndroidJavaObject tFileObject = new AndroidJavaObject("java.io.File", i_sImagePath);
		// fromFile builds a file URI for the saved PNG, which is passed as EXTRA_STREAM together
		// with the subject and message text.
		AndroidJavaObject tUriObject = tUriClass.CallStatic<AndroidJavaObject>("fromFile", tFileObject);
		
		tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_STREAM"), tUriObject);
		tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_SUBJECT"), "Donut Duty!");
		tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_TEXT"), i_sShareMessage);
		tIntentObject.Call<AndroidJavaObject>("setType", "image/png");

		// The intent is started from Unity's current Android activity.
		AndroidJavaClass tUnityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject tUnityActivity = tUnityClass.GetStatic<AndroidJavaObject>("currentActivity");
		tUnityActivity.Call("startActivity", tIntentObject);
	}

	private void NativeShareText(string i_sShareMessage)
	{
		AndroidJavaClass tIntentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject tIntentObject = new AndroidJavaObject("android.content.Intent");
		tIntentObject.Call<AndroidJavaObject>("setAction", tIntentClass.GetStatic<string>("ACTION_SEND"));
		tIntentObject.Call<AndroidJavaObject>("putExtra", tIntentClass.GetStatic<string>("EXTRA_TEXT"), i_sShareMessage);
		tIntentObject.Call<AndroidJavaObject>("setType", "text/plain");
		new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity").Call("startActivity", tIntentObject);
	}
}
