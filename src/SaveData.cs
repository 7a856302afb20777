/*
 * Wraps PlayerPrefs behind enum keys. One inspector table per value type gives each key its stored
 * name, its default and, for numbers, optional limits. Awake turns the tables into dictionaries
 * and only then sets Instance, so Instance is null until this object has awakened. Setters write
 * to PlayerPrefs at once and mark the data dirty, and Update flushes with PlayerPrefs.Save at most
 * once per frame. Getters first call CheckExists, which seeds a missing stored key with its
 * default through the matching setter, so a read can also write.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SaveData : MonoBehaviour {

	/// <summary>
	/// Mission entries carry no default or limits; a missing mission key is seeded with 0.
	/// </summary>
	[Serializable]
	public struct TSaveDataInfoMission
	{
		public ESaveDataKeyMission m_eKey;
		public string m_sKey;
	}
	
	[Serializable]
	public struct TSaveDataInfoString
	{
		public ESaveDataKeyString m_eKey;
		public string m_sKey;
		public string m_sDefault;
	}
	
	[Serializable]
	public struct TSaveDataInfoFloat
	{
		public ESaveDataKeyFloat m_eKey;
		public string m_sKey;
		public float m_fDefault;
		public float m_fMaxValue;
		public float m_fMinValue;
		/// <summary>
		/// m_bUseMax and m_bUseMin enable each limit. m_bSetToMax and m_bSetToMin choose between
		/// clamping an out-of-range value and ignoring the write altogether.
		/// </summary>
		public bool m_bSetToMax;
		public bool m_bSetToMin;
		public bool m_bUseMax;
		public bool m_bUseMin;
	}
	
	[Serializable]
	public struct TSaveDataInfoInt
	{
		public ESaveDataKeyInt m_eKey;
		public string m_sKey;
		public int m_iDefault;
		public int m_iMaxValue;
		public int m_iMinValue;
		public bool m_bSetToMax;
		public bool m_bSetToMin;
		public bool m_bUseMax;
		public bool m_bUseMin;
	}
	
	[Serializable]
	public struct TSaveDataInfoBool
	{
		public ESaveDataKeyBool m_eKey;
		public string m_sKey;
		public bool m_bDefault;
	}
	
	Dictionary<ESaveDataKeyMission, TSaveDataInfoMission> m_tSaveDataMission;
	Dictionary<ESaveDataKeyString, TSaveDataInfoString> m_tSaveDataString;
	Dictionary<ESaveDataKeyFloat, TSaveDataInfoFloat> m_tSaveDataFloat;
	Dictionary<ESaveDataKeyInt, TSaveDataInfoInt> m_tSaveDataInt;
	Dictionary<ESaveDataKeyBool, TSaveDataInfoBool> m_tSaveDataBool;
	
	/// <summary>
	/// Set by every write and cleared after the per-frame save.
	/// </summary>
	bool m_bDirty = false;

	public TSaveDataInfoMission[] m_tSaveDataInfoMission;
	public TSaveDataInfoString[] m_tSaveDataInfoString;
	public TSaveDataInfoFloat[] m_tSaveDataInfoFloat;
	public TSaveDataInfoInt[] m_tSaveDataInfoInt;
	public TSaveDataInfoBool[] m_tSaveDataInfoBool;
	
	public static SaveData Instance { get; private set; }

	// Use this for initialization
	void Awake () 
	{
		// Init our save data infos
		m_tSaveDataMission = new Dictionary<ESaveDataKeyMission, TSaveDataInfoMission>(m_tSaveDataInfoMission.Length);
		// Entries are stored through the indexer, so if an enum key appears twice, the later array
		// entry wins.
		foreach(TSaveDataInfoMission tInfo in m_tSaveDataInfoMission)
		{
			m_tSaveDataMission[tInfo.m_eKey] = tInfo;
		}
		
		m_tSaveDataString = new Dictionary<ESaveDataKeyString, TSaveDataInfoString>(m_tSaveDataInfoString.Length);
		foreach(TSaveDataInfoString tInfo in m_tSaveDataInfoString)
		{
			m_tSaveDataString[tInfo.m_eKey] = tInfo;
		}
		
		m_tSaveDataFloat = new Dictionary<ESaveDataKeyFloat, TSaveDataInfoFloat>(m_tSaveDataInfoFloat.Length);
		foreach(TSaveDataInfoFloat tInfo in m_tSaveDataInfoFloat)
		{
			m_tSaveDataFloat[tInfo.m_eKey] = tInfo;
		}
		
		m_tSaveDataInt = new Dictionary<ESaveDataKeyInt, TSaveDataInfoInt>(m_tSaveDataInfoInt.Length);
		foreach(TSaveDataInfoInt tInfo in m_tSaveDataInfoInt)
		{
			m_tSaveDataInt[tInfo.m_eKey] = tInfo;
		}
		
		m_tSaveDataBool = new Dictionary<ESaveDataKeyBool, TSaveDataInfoBool>(m_tSaveDataInfoBool.Length);
		foreach(TSaveDataInfoBool tInfo in m_tSaveDataInfoBool)
		{
			m_tSaveDataBool[tInfo.m_eKey] = tInfo;
		}
		
		// Set last, so other scripts never see a half-built lookup.
		Instance = this;
	}
	
	void Update()
	{
		if(m_bDirty)
		{
			// Many writes within one frame share this single save.
			PlayerPrefs.Save();
			m_bDirty = false;
		}
	}
	
	public void SetMission(ESaveDataKeyMission i_eKey, int i_iValue)
	{
		if(m_tSaveDataMission.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataMission[i_eKey].m_sKey;
			PlayerPrefs.SetInt(sKey, i_iValue);
			
			SetDirty();
		}
		else
		{
			Debug.LogError(string.Format("Mission save data {0} does not exist!", i_eKey));
		}
	}
	
	public void SetString(ESaveDataKeyString i_eKey, string i_sValue)
	{
		if(m_tSaveDataString.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataString[i_eKey].m_sKey;
			PlayerPrefs.SetString(sKey, i_sValue);
			
			SetDirty();
		}
		else
		{
			Debug.LogError(string.Format("String save data {0} does not exist!", i_eKey));
		}
	}
	
	public void SetFloat(ESaveDataKeyFloat i_eKey, float i_fValue)
	{
		if(m_tSaveDataFloat.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
			
			float fFinalValue = i_fValue;
			
			// For example, with a max of 100, a value of 150 is dropped without writing when
			// m_bSetToMax is false, and stored as 100 when it is true. Rejection tests the
			// caller's value, while clamping adjusts the running result, max first, then min.
			if(m_tSaveDataFloat[i_eKey].m_bUseMax)
			{
				if(false == m_tSaveDataFloat[i_eKey].m_bSetToMax)
				{
					if(i_fValue > m_tSaveDataFloat[i_eKey].m_fMaxValue)
					{
						return;
					}
				}
				
				fFinalValue = Mathf.Min(m_tSaveDataFloat[i_eKey].m_fMaxValue, fFinalValue);
			}
			
			if(m_tSaveDataFloat[i_eKey].m_bUseMin)
			{
				if(false == m_tSaveDataFloat[i_eKey].m_bSetToMin)
				{
					if(i_fValue < m_tSaveDataFloat[i_eKey].m_fMinValue)
					{
						return;
					}
				}
				
				fFinalValue = Mathf.Max(m_tSaveDataFloat[i_eKey].m_fMinValue, fFinalValue);
			}
			
			PlayerPrefs.SetFloat(sKey, fFinalValue);
			
			SetDirty();
		}
		else
		{
			Debug.LogError(string.Format("Float save data {0} does not exist!", i_eKey));
		}
	}
	
	public void SetInt(ESaveDataKeyInt i_eKey, int i_iValue)
	{
		if(m_tSaveDataInt.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataInt[i_eKey].m_sKey;
			
			int iFinalValue = i_iValue;
			
			// Same limit rules as SetFloat, applied to ints.
			if(m_tSaveDataInt[i_eKey].m_bUseMax)
			{
				if(false == m_tSaveDataInt[i_eKey].m_bSetToMax)
				{
					if(i_iValue > m_tSaveDataInt[i_eKey].m_iMaxValue)
					{
						return;
					}
				}
				
				iFinalValue = Mathf.Min(m_tSaveDataInt[i_eKey].m_iMaxValue, iFinalValue);
			}
			
			if(m_tSaveDataInt[i_eKey].m_bUseMin)
			{
				if(false == m_tSaveDataInt[i_eKey].m_bSetToMin)
				{
					if(i_iValue < m_tSaveDataInt[i_eKey].m_iMinValue)
					{
						return;
					}
				}
				
				iFinalValue = Mathf.Max(m_tSaveDataInt[i_eKey].m_iMinValue, iFinalValue);
			}
			
			PlayerPrefs.SetInt(sKey, iFinalValue);
			
			SetDirty();
		}
		else
		{
			Debug.LogError(string.Format("Int save data {0} does not exist!", i_eKey));
		}
	}
	
	public void SetBool(ESaveDataKeyBool i_eKey, bool i_bValue)
	{
		if(m_tSaveDataBool.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataBool[i_eKey].m_sKey;
			// Bools are stored as the int 1 or 0.
			int iBool = i_bValue == true ? 1 : 0;
			PlayerPrefs.SetInt(sKey, iBool);
			
			SetDirty();
		}
		else
		{
			Debug.LogError(string.Format("Bool save data {0} does not exist!", i_eKey));
		}
	}
	
	public void IncrementMission(ESaveDataKeyMission i_eKey, int i_iValue)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataMission[i_eKey].m_sKey;
			// The increment and decrement helpers read the raw stored value, already seeded by
			// CheckExists, and write through the setter, so limits apply to the result; missions
			// have no limits.
			int iValue = PlayerPrefs.GetInt(sKey);
			
			iValue += i_iValue;
			
			SetMission(i_eKey, iValue);
		}
	}
	
	public void DecrementMission(ESaveDataKeyMission i_eKey, int i_iValue)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataMission[i_eKey].m_sKey;
			int iValue = PlayerPrefs.GetInt(sKey);
			
			iValue -= i_iValue;
			
			SetMission(i_eKey, iValue);
		}
	}
	
	public void IncrementFloat(ESaveDataKeyFloat i_eKey, int i_iValue)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
			float fValue = PlayerPrefs.GetFloat(sKey);
			
			// The amount is an int, added onto the stored float.
			fValue += i_iValue;
			
			SetFloat(i_eKey, fValue);
		}
	}
	
	public void DecrementFloat(ESaveDataKeyFloat i_eKey, int i_iValue)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
			float fValue = PlayerPrefs.GetFloat(sKey);
			
			fValue -= i_iValue;
			
			SetFloat(i_eKey, fValue);
		}
	}
	
	public void IncrementInt(ESaveDataKeyInt i_eKey, int i_iValue)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataInt[i_eKey].m_sKey;
			int iValue = PlayerPrefs.GetInt(sKey);
			
			iValue += i_iValue;
			
			SetInt(i_eKey, iValue);
		}
	}
	
	public void DecrementInt(ESaveDataKeyInt i_eKey, int i_iValue)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataInt[i_eKey].m_sKey;
			int iValue = PlayerPrefs.GetInt(sKey);
			
			iValue -= i_iValue;
			
			SetInt(i_eKey, iValue);
		}
	}
	
	public int GetMission(ESaveDataKeyMission i_eKey)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataMission[i_eKey].m_sKey;
			return PlayerPrefs.GetInt(sKey);
		}
		
		return 0;
	}
	
	public string GetString(ESaveDataKeyString i_eKey, string i_sDefault = "")
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataString[i_eKey].m_sKey;
			return PlayerPrefs.GetString(sKey);
		}
		
		return i_sDefault;
	}
	
	public float GetFloat(ESaveDataKeyFloat i_eKey)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
			return PlayerPrefs.GetFloat(sKey);
		}
		
		return 0f;
	}
	
	public int GetInt(ESaveDataKeyInt i_eKey)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataInt[i_eKey].m_sKey;
			return PlayerPrefs.GetInt(sKey);
		}
		
		return 0;
	}
	
	public bool GetBool(ESaveDataKeyBool i_eKey)
	{
		if(CheckExists(i_eKey))
		{
			string sKey = m_tSaveDataBool[i_eKey].m_sKey;
			// Any non-zero stored value reads as true, not only 1.
			return 0 == PlayerPrefs.GetInt(sKey) ? false : true;
		}
		
		return false;
	}
	
	/// <summary>
	/// These work on raw PlayerPrefs names outside the tables and seed no default; a missing key
	/// reads as 0, which counts as locked.
	/// </summary>
	public bool IsUnlocked(string i_sKey)
	{
		return 0 == PlayerPrefs.GetInt(i_sKey) ? false : true;
	}
	
	public bool IsLocked(string i_sKey)
	{
		return 0 == PlayerPrefs.GetInt(i_sKey) ? true : false;
	}
	
	public void Unlock(string i_sKey)
	{
		PlayerPrefs.SetInt(i_sKey, 1);
		
		SetDirty();
	}
	
	public void Lock(string i_sKey)
	{
		PlayerPrefs.SetInt(i_sKey, 0);
		
		SetDirty();
	}
	
	public void SetDirty()
	{
		m_bDirty = true;
	}
	
	/// <summary>
	/// Logs and returns false for a key absent from the table. For a registered key whose stored
	/// name is missing, it first writes the default.
	/// </summary>
	bool CheckExists(ESaveDataKeyMission i_eKey)
	{
		if(m_tSaveDataMission.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataMission[i_eKey].m_sKey;
			
			if(false == PlayerPrefs.HasKey(sKey))
			{
				SetMission(i_eKey, 0);
			}
			
			return true;
		}
		else
		{
			Debug.LogError(string.Format("Mission save data {0} does not exist!", i_eKey));
			
			return false;
		}
	}
	
	bool CheckExists(ESaveDataKeyString i_eKey)
	{
		if(m_tSaveDataString.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataString[i_eKey].m_sKey;
			
			if(false == PlayerPrefs.HasKey(sKey))
			{
				SetString(i_eKey, m_tSaveDataString[i_eKey].m_sDefault);
			}
			
			return true;
		}
		else
		{
			Debug.LogError(string.Format("String save data {0} does not exist!", i_eKey));
			
			return false;
		}
	}
	
	bool CheckExists(ESaveDataKeyFloat i_eKey)
	{
		if(m_tSaveDataFloat.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataFloat[i_eKey].m_sKey;
			
			if(false == PlayerPrefs.HasKey(sKey))
			{
				SetFloat(i_eKey, m_tSaveDataFloat[i_eKey].m_fDefault);
			}
			
			return true;
		}
		else
		{
			Debug.LogError(string.Format("Float save data {0} does not exist!", i_eKey));
			
			return false;
		}
	}
	
	bool CheckExists(ESaveDataKeyInt i_eKey)
	{
		if(m_tSaveDataInt.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataInt[i_eKey].m_sKey;
			
			if(false == PlayerPrefs.HasKey(sKey))
			{
				// Seeding goes through SetInt, so a default outside a rejecting limit is not
				// stored. The key then stays missing, and reads return PlayerPrefs' 0.
				SetInt(i_eKey, m_tSaveDataInt[i_eKey].m_iDefault);
			}
			
			return true;
		}
		else
		{
			Debug.LogError(string.Format("Int save data {0} does not exist!", i_eKey));
			
			return false;
		}
	}
	
	bool CheckExists(ESaveDataKeyBool i_eKey)
	{
		if(m_tSaveDataBool.ContainsKey(i_eKey))
		{
			string sKey = m_tSaveDataBool[i_eKey].m_sKey;
			
			if(false == PlayerPrefs.HasKey(sKey))
			{
				SetBool(i_eKey, m_tSaveDataBool[i_eKey].m_bDefault);
			}
			
			return true;
		}
		else
		{
			Debug.LogError(string.Format("Bool save data {0} does not exist!", i_eKey));
			
			return false;
		}
	}
}
