/*
 * Builds a lookup from section type to prefab out of an array filled in the inspector, and exposes
 * it through a static instance. Init fills the dictionary and sets Instance. GetPrefab reads from
 * the dictionary. Die empties it and clears Instance, after which GetPrefab returns null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SectionController : MonoBehaviour
{
	//Putting an instance here for ease of access.
	public static SectionController	Instance{ get; private set; }

	private Dictionary <ESectionType, GameObject> m_SectionPiecePrefabs;

	[System.Serializable]
	public struct TSectionPiecePrefab
	{
		public ESectionType		m_eSectionType;
		public GameObject		m_tPrefab;
	}
	public TSectionPiecePrefab[] m_tSectionPiecePrefabsInfo;

	//Will be setup in Awake().
	#region MonoBehavior Methods
	private void Awake()
	{
		Init();
	}
	#endregion
	
	#region Public Functions
	public GameObject GetPrefab(ESectionType i_eSectionType)
	{
		// The null check covers calls made after Die.
		if (m_SectionPiecePrefabs != null && m_SectionPiecePrefabs.ContainsKey(i_eSectionType))
		{
			return m_SectionPiecePrefabs[i_eSectionType];
		}
		return null;
	}
	#endregion
	
	#region Private Functions
	public void Init()
	{		
		m_SectionPiecePrefabs = new Dictionary<ESectionType, GameObject>(m_tSectionPiecePrefabsInfo.Length);
		foreach (TSectionPiecePrefab tPrefab in m_tSectionPiecePrefabsInfo)
		{
			// Indexer assignment means a repeated section type keeps the later entry's prefab
			// instead of throwing.
			m_SectionPiecePrefabs[tPrefab.m_eSectionType] = tPrefab.m_tPrefab;
		}
		
		Instance = this;
	}
	
	public void Die()
	{
		if(m_SectionPiecePrefabs != null)
		{
			m_SectionPiecePrefabs.Clear();
			m_SectionPiecePrefabs = null;
		}
		
		Instance = null;
	}
	#endregion
}
