/*
 * Swaps a section's child pieces between bare placeholder objects and full prefab instances,
 * keeping each piece's type, parent and local pose. Convert walks the piece array in order and
 * builds a replacement list through ToObject or ToPiece and AddSection. It then destroys every old
 * piece that was replaced and stores the new array. FixupComponents then refreshes the child
 * component arrays held by the pool, particle and coin objects so they match the swapped pieces.
 * The pool's init callback turns placeholders into prefab instances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SectionObject : MonoBehaviour
{
	public SectionPiece[] m_tSectionPieces;
	public NetworkPoolObject m_tNetworkPoolObject;
	public ParticleObject m_tParticleObject;
	public CoinObject m_tCoinObject;

	#region Network Pool Callbacks
	private void OnNetworkObjectPoolInit()
	{
		ToObjects();
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// True builds placeholders and false builds prefab instances; an empty array skips everything,
	/// including the component refresh.
	/// </summary>
	private void Convert(bool i_bToPieces)
	{
		if (m_tSectionPieces.Length > 0)
		{
			List<SectionPiece> tNewSectionPieces = new List<SectionPiece>(m_tSectionPieces.Length);
			for (int i = 0; i < m_tSectionPieces.Length; ++i)
			{
				if (!i_bToPieces)
				{
					ToObject(ref tNewSectionPieces, ref m_tSectionPieces[i]);
				}
				else
				{
					ToPiece(ref tNewSectionPieces, ref m_tSectionPieces[i]);
				}
			}

			// A piece kept as it is sits in the new list and survives; only replaced ones go.
			// DestroyImmediate removes them before FixupComponents scans the children, so the
			// refreshed arrays hold only the new pieces.
			foreach (SectionPiece tSectionPiece in m_tSectionPieces)
			{
				if (!tNewSectionPieces.Contains(tSectionPiece))
					DestroyImmediate(tSectionPiece.gameObject);
			}
			m_tSectionPieces = tNewSectionPieces.ToArray();

			FixupComponents();
		}
	}

	private void ToObject(ref List<SectionPiece> i_tNewSectionPieces, ref SectionPiece i_tSectionPiece)
	{
		// With no prefab registered for this type, the old piece goes into the new list unchanged,
		// so Convert will not destroy it.
		GameObject tLevelPiecePrefab = SectionController.Instance.GetPrefab(i_tSectionPiece.m_eSectionType);
		if(tLevelPiecePrefab == null)
		{
			i_tNewSectionPieces.Add(i_tSectionPiece); // kept as it is
			return;
		}
		GameObject tInstancedLevelPiece = Instantiate(tLevelPiecePrefab);
		SectionPiece tSectionPiece = tInstancedLevelPiece.GetComponent<SectionPiece>();
		AddSection(ref i_tNewSectionPieces, ref i_tSectionPiece, ref tSectionPiece);
	}

	private void ToPiece(ref List<SectionPiece> i_tNewSectionPieces, ref SectionPiece i_tSectionPiece)
	{
		// The placeholder is an empty GameObject named after the section type, carrying only a
		// SectionPiece.
		GameObject tInstancedLevelPiece = new GameObject(i_tSectionPiece.m_eSectionType.ToString());
		SectionPiece tSectionPiece = tInstancedLevelPiece.AddComponent<SectionPiece>();
		AddSection(ref i_tNewSectionPieces, ref i_tSectionPiece, ref tSectionPiece);
	}

	private void AddSection(ref List<SectionPiece> i_tNewSectionPieces, ref SectionPiece i_tOldSectionPiece, ref SectionPiece i_tNewSectionPiece)
	{					
		Transform tNewTransform = i_tNewSectionPiece.GetComponent<Transform>();
		Transform tOldTransform = i_tOldSectionPiece.GetComponent<Transform>();
		
		i_tNewSectionPiece.m_eSectionType = i_tOldSectionPiece.m_eSectionType;
		// Parenting first and then assigning the local values puts the new piece at the same spot,
		// under the same parent, as the old one.
		tNewTransform.SetParent(tOldTransform.parent);
		tNewTransform.localRotation = tOldTransform.localRotation;
		tNewTransform.localPosition = tOldTransform.localPosition;
		tNewTransform.localScale = tOldTransform.localScale;
		
		i_tNewSectionPieces.Add(i_tNewSectionPiece);
	}

	public void ToObjects()
	{
		Convert(false);
	}

	public void ToPieces()
	{
		Convert(true);
	}

	private void FixupComponents()
	{
		if (m_tNetworkPoolObject != null)
		{
			MonoBehaviour[] tBehaviours = m_tNetworkPoolObject.GetComponentsInChildren<MonoBehaviour>(true);
			Animator[] tAnimators = m_tNetworkPoolObject.GetComponentsInChildren<Animator>(true);

			// Animators are gathered separately because they are not MonoBehaviours; the
			// NetworkIdentity and the NetworkPoolObject itself are left out of the behaviour list.
			List<Behaviour> tFilterdBehaviours = new List<Behaviour>(tBehaviours.Length + tAnimators.Length);
			foreach (MonoBehaviour tBehaviour in tBehaviours) 
			{
				if (tBehaviour is NetworkIdentity)
				{
					continue;
				}
				if (tBehaviour is NetworkPoolObject)
				{
					continue;
				}
				tFilterdBehaviours.Add(tBehaviour);
			}
			foreach (Animator tAnimator in tAnimators) 
			{
				tFilterdBehaviours.Add(tAnimator);
			}

			m_tNetworkPoolObject.m_tShowHideRigidBodies = m_tNetworkPoolObject.GetComponentsInChildren<Rigidbody2D>(true);
			m_tNetworkPoolObject.m_tShowHideRenderers = m_tNetworkPoolObject.GetComponentsInChildren<SpriteRenderer>(true);
			m_tNetworkPoolObject.m_tShowHideColliders = m_tNetworkPoolObject.GetComponentsInChildren<BoxCollider2D>(true);
			m_tNetworkPoolObject.m_tShowHideBehaviours = tFilterdBehaviours.ToArray();
		}
		if (m_tParticleObject != null)
		{
			m_tParticleObject.m_tParticlePieces = m_tParticleObject.GetComponentsInChildren<ParticlePiece>(true);
		}
		if (m_tCoinObject != null)
		{
			m_tCoinObject.m_tCoinPieces = m_tCoinObject.GetComponentsInChildren<CoinPiece>(true);
		}
	}
	#endregion
}
