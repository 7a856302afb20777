/*
 * Serves typed settings (string, float, int, bool) whose defaults come from inspector lists and
 * whose overrides live in PlayerPrefs under each setting's name. Awake indexes the lists by enum.
 * If the retry interval has passed since the last recorded download, it then fetches an XML file
 * from a URL by coroutine, or, in a debug build with the debug flag set, loads it synchronously
 * from the project folder. Parsing looks up one element per setting name and writes its value into
 * PlayerPrefs, or deletes the key so the default applies again. The getters read PlayerPrefs first
 * and fall back to the default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class Settings : MonoBehaviour 
{
	public static Settings Instance { get; private set; }

	[System.Serializable]
	public class TBaseSetting
	{
		public string m_sSettingName;
	}

	[System.Serializable]
	public class TStringSetting : TBaseSetting
	{
		public EStringSetting	m_eSetting;
		public string			m_sDefault;
	}
	Dictionary<EStringSetting, TStringSetting> m_StringSettings;
	public List<TStringSetting> m_tStringSettingsInfo;
	
	[System.Serializable]
	public class TFloatSetting : TBaseSetting
	{
		public EFloatSetting	m_eSetting;
		public float			m_fDefault;
	}
	Dictionary<EFloatSetting, TFloatSetting> m_FloatSettings;
	public List<TFloatSetting> m_tFloatSettingsInfo;
	
	[System.Serializable]
	public class TIntSetting : TBaseSetting
	{
		public EIntSetting		m_eSetting;
		public int				m_iDefault;
	}
	Dictionary<EIntSetting, TIntSetting> m_IntSettings;
	public List<TIntSetting> m_tIntSettingsInfo;
	
	[System.Serializable]
	public class TBoolSetting : TBaseSetting
	{
		public EBoolSetting		m_eSetting;
		public bool				m_bDefault;
	}
	Dictionary<EBoolSetting, TBoolSetting> m_BoolSettings;
	public List<TBoolSetting> m_tBoolSettingsInfo;

	public string m_sUrlDownloadString;
	public float m_fRetryTime;
	public float m_fTimeout;

	public bool m_bDebug;

	void Awake()
	{
		// If two entries share an enum value, the later one wins because the indexer overwrites.
		m_StringSettings = new Dictionary<EStringSetting, TStringSetting>(m_tStringSettingsInfo.Count);
		foreach (TStringSetting tSetting in m_tStringSettingsInfo)
		{
			m_StringSettings[tSetting.m_eSetting] = tSetting;
		}
		
		m_FloatSettings = new Dictionary<EFloatSetting, TFloatSetting>(m_tFloatSettingsInfo.Count);
		foreach (TFloatSetting tSetting in m_tFloatSettingsInfo)
		{
			m_FloatSettings[tSetting.m_eSetting] = tSetting;
		}
		
		m_IntSettings = new Dictionary<EIntSetting, TIntSetting>(m_tIntSettingsInfo.Count);
		foreach (TIntSetting tSetting in m_tIntSettingsInfo)
		{
			m_IntSettings[tSetting.m_eSetting] = tSetting;
		}
		
		m_BoolSettings = new Dictionary<EBoolSetting, TBoolSetting>(m_tBoolSettingsInfo.Count);
		foreach (TBoolSetting tSetting in m_tBoolSettingsInfo)
		{
			m_BoolSettings[tSetting.m_eSetting] = tSetting;
		}

		if(CheckIfUpdate())
		{
			// The network download runs unless this is a debug build and m_bDebug is also set.
			if(!Debug.isDebugBuild || !m_bDebug)
			{
				StartCoroutine (InitiateDownload ());
			}
			else
			{
				XmlDocument tDocument = new XmlDocument ();
				string sPath = GetEditorPath();
				tDocument.Load(sPath);
				ParseDownload(tDocument);
				tDocument = null;
			}

		}

		// Instance is assigned only after the local-file branch has finished, though a network
		// download may still be pending.
		Instance = this;
	}

	#region String
	public string GetSetting(EStringSetting i_eSetting)
	{
		if (m_StringSettings.ContainsKey(i_eSetting))
		{
			TStringSetting tSetting = m_StringSettings[i_eSetting];
			// A PlayerPrefs value stored under the setting name overrides the inspector default.
			if (PlayerPrefs.HasKey (tSetting.m_sSettingName))
			{
				return PlayerPrefs.GetString(tSetting.m_sSettingName);
			}

			return tSetting.m_sDefault;
		}
		// An enum with no entry logs an error and returns null; the other getters do the same but
		// return 0 or false.
		Debug.LogError(string.Format("String setting {0} not found!", i_eSetting));
		
		return null;
	}
	#endregion

	#region Float
	public float GetSetting(EFloatSetting i_eSetting)
	{
		if (m_FloatSettings.ContainsKey(i_eSetting))
		{
			TFloatSetting tSetting = m_FloatSettings[i_eSetting];
			if(PlayerPrefs.HasKey (tSetting.m_sSettingName))
			{
				return PlayerPrefs.GetFloat(tSetting.m_sSettingName);
			}

			return tSetting.m_fDefault;
		}
		Debug.LogError(string.Format("Float setting {0} not found!", i_eSetting));
		
		return 0;
	}
	#endregion

	#region Int
	public int GetSetting(EIntSetting i_eSetting)
	{
		if (m_IntSettings.ContainsKey(i_eSetting))
		{
			TIntSetting tSetting = m_IntSettings[i_eSetting];
			if(PlayerPrefs.HasKey (tSetting.m_sSettingName))
			{
				return PlayerPrefs.GetInt(tSetting.m_sSettingName);
			}

			return tSetting.m_iDefault;
		}
		Debug.LogError(string.Format("Int setting {0} not found!", i_eSetting));
		
		return 0;
	}
	#endregion
	
	#region Bool
	public bool GetSetting(EBoolSetting i_eSetting)
	{
		if (m_BoolSettings.ContainsKey(i_eSetting))
		{
			TBoolSetting tSetting = m_BoolSettings[i_eSetting];
			if(PlayerPrefs.HasKey (tSetting.m_sSettingName))
			{
				// Booleans are stored as ints, so any nonzero value reads as true.
				return PlayerPrefs.GetInt(tSetting.m_sSettingName) != 0;
			}

			return tSetting.m_bDefault;
		}
		Debug.LogError(string.Format("Bool setting {0} not found!", i_eSetting));
		
		return false;
	}
	#endregion

	#region Private Functions
	private bool CheckIfUpdate()
	{
		string sDateString = SaveData.Instance.GetString (ESaveDataKeyString.XmlDownloaderTime, string.Empty);
		// On first run the stored time is set to now minus the retry interval, so the check below
		// passes at once. With a retry time of 3600, the saved time is an hour ago, and 3600 >=
		// 3600 returns true.
		if (string.IsNullOrEmpty (sDateString))
		{
			System.DateTime tDate = DateTime.Now;
			tDate = tDate.AddSeconds(-m_fRetryTime);
			sDateString = tDate.ToString(System.Globalization.CultureInfo.InvariantCulture);
			SetTime(sDateString);
		}
		if (!string.IsNullOrEmpty (sDateString))
		{
			System.DateTime tOldTime = System.DateTime.Parse(sDateString, System.Globalization.CultureInfo.InvariantCulture);
			double dbTimeSinceUpdate = System.DateTime.Now.Subtract (tOldTime).TotalSeconds;
			if(dbTimeSinceUpdate >= m_fRetryTime)
			{
				return true;
			}
		}
		
		return false;
	}

	private IEnumerator InitiateDownload()
	{
		// The NoCache query carries the current tick count, so every request URL differs.
		string sUrl = string.Format ("{0}?NoCache={1}", m_sUrlDownloadString, DateTime.Now.Ticks);
		WWW tWww = new WWW (sUrl);
		float fTime = 0;
		while (!tWww.isDone)
		{
			// The timeout is counted in frame time, so the loop gives up after m_fTimeout seconds
			// of frames and still hands the unfinished request to ProcessDownload.
			if (fTime >= m_fTimeout)
			{
				break;
			}
			fTime += Time.deltaTime;
			yield return null;
		}
		ProcessDownload(tWww);
		tWww.Dispose();
	}

	private void ProcessDownload(WWW i_tWww)
	{
		if (!i_tWww.isDone)
		{
			Debug.LogError ("Xml downloader timed out... Maybe consider upping the timeout time?");
			return;
		}
		if (!string.IsNullOrEmpty (i_tWww.error))
		{
			Debug.Log (string.Format ("Xml downloader returned with error: {0}.", i_tWww.error));
			return;
		}
		// The time is recorded only after a completed, error-free request, so a timeout or error
		// leaves the old time and the next Awake tries again.
		SetTime (DateTime.Now.ToString (System.Globalization.CultureInfo.InvariantCulture));
		ParseDownload (i_tWww.text);
	}

	private void ParseDownload(string i_sText)
	{
		if (!string.IsNullOrEmpty (i_sText))
		{
			XmlDocument tDocument = new XmlDocument ();
			// With no resolver set, external entities and DTDs referenced by the downloaded text
			// are not fetched.
			tDocument.XmlResolver = null;
			tDocument.LoadXml (i_sText);
			ParseDownload (tDocument);
			tDocument = null;
		}
	}

	private delegate void ParseXmlDownloadMethod(string i_sName, string i_sValue);
	private void ParseDownload(XmlDocument i_tDocument)
	{
		foreach (TStringSetting tStringSetting in m_tStringSettingsInfo)
		{
			ParseDownload(tStringSetting, i_tDocument, ParseString, "String");
		}
		foreach (TFloatSetting tFloatSetting in m_tFloatSettingsInfo)
		{
			ParseDownload(tFloatSetting, i_tDocument, ParseFloat, "Float");
		}
		foreach (TIntSetting tIntSetting in m_tIntSettingsInfo)
		{
			ParseDownload(tIntSetting, i_tDocument, ParseInt, "Int");
		}
		foreach (TBoolSetting tBoolSetting in m_tBoolSettingsInfo)
		{
			ParseDownload(tBoolSetting, i_tDocument, ParseBool, "Bool");
		}
	}
	private void ParseDownload(TBaseSetting i_tBaseSetting, XmlDocument i_tDocument, ParseXmlDownloadMethod i_tMethod, string i_sType)
	{
		XmlNodeList tNodes = i_tDocument.GetElementsByTagName(i_tBaseSetting.m_sSettingName);
		// The lookup is by tag name anywhere in the document; zero or several matches clear the
		// stored value, so the getter falls back to its default.
		if(tNodes.Count != 1)
		{
			Debug.LogError (string.Format("{0} node for {1} has none or multiple nodes!", i_sType, i_tBaseSetting.m_sSettingName));
			PlayerPrefs.DeleteKey(i_tBaseSetting.m_sSettingName);
			return;
		}
		
		XmlNode tNode = tNodes.Item (0);
		string sString = tNode.InnerText;
		// The node name equals the setting name here, so the handler writes to the same
		// PlayerPrefs key the getter reads.
		string sName = tNode.Name;
		
		if (string.IsNullOrEmpty (sName))
		{
			Debug.LogError (string.Format("{0} node for {1} has an invalid name!", i_sType, i_tBaseSetting.m_sSettingName));
			PlayerPrefs.DeleteKey(i_tBaseSetting.m_sSettingName);
			return;
		}
		if (string.IsNullOrEmpty (sString))
		{
			Debug.LogError (string.Format("{0} node for {1} has an invalid value!", i_sType, i_tBaseSetting.m_sSettingName));
			PlayerPrefs.DeleteKey(i_tBaseSetting.m_sSettingName);
			return;
		}
		
		i_tMethod(sName, sString);
	}
	
	private void ParseString(string i_sKey, string i_sValue)
	{
		// Whitespace-only text trims to empty and removes the key.
		string sString = i_sValue.Trim ();
		
		if (!string.IsNullOrEmpty (sString))
		{
			PlayerPrefs.SetString(i_sKey, sString);
		}
		else
		{
			PlayerPrefs.DeleteKey(i_sKey);
		}
	}
	private void ParseFloat(string i_sKey, string i_sValue)
	{
		float fFloat = 0;
		// Invariant culture means "1.5" parses as 1.5 whatever the device locale; a failed parse
		// removes the key.
		if(float.TryParse (i_sValue, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fFloat))
		{
			PlayerPrefs.SetFloat(i_sKey, fFloat);
		}
		else
		{
			PlayerPrefs.DeleteKey(i_sKey);
		}
	}
	private void ParseInt(string i_sKey, string i_sValue)
	{
		int iInt = 0;
		// This overload uses the current culture; text like "12.0" fails and removes the key.
		if(int.TryParse (i_sValue, out iInt))
		{
			PlayerPrefs.SetInt(i_sKey, iInt);
		}
		else
		{
			PlayerPrefs.DeleteKey(i_sKey);
		}
	}
	private void ParseBool(string i_sKey, string i_sValue)
	{
		if(!string.IsNullOrEmpty(i_sValue))
		{
			int iBool = ParseBool(i_sValue);
			PlayerPrefs.SetInt(i_sKey, iBool);
		}
		else
		{
			PlayerPrefs.DeleteKey(i_sKey);
		}
	}
	/// <summary>
	/// Only the first character counts: "true", "True" and "1" give 1, while "yes", "False" or "0"
	/// give 0.
	/// </summary>
	private int ParseBool(string i_sString)
	{
		if (!string.IsNullOrEmpty (i_sString))
		{
			if (i_sString.StartsWith ("T")) { return 1; }
			if (i_sString.StartsWith ("t")) { return 1; }
			if (i_sString.StartsWith ("1")) { return 1; }
		}
		
		return 0;
	}

	private void SetTime(string i_sTime)
	{
		SaveData.Instance.SetString(ESaveDataKeyString.XmlDownloaderTime, i_sTime);
	}

	public string GetEditorPath()
	{
		// The tail keeps its leading slash, so a URL ending in "/settings.xml" maps to that name
		// under Scripts/Settings in the data path. The URL must contain a slash, since an index of
		// -1 makes Substring throw.
		int iLastIndexof = m_sUrlDownloadString.LastIndexOf ("/");
		string sEnd = m_sUrlDownloadString.Substring (iLastIndexof);
		return string.Format ("{0}/Scripts/Settings/{1}", Application.dataPath, sEnd);
	}
	#endregion
}
