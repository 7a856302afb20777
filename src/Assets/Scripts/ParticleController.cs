/*
 * ParticleObjects register themselves in their Awake and leave in OnDestroy; a theme change then
 * hands the four materials to every registered one.
 */
using UnityEngine;
using System.Collections.Generic;

// Keeps the particle objects of the scene and gives them the theme's particle materials.
public class ParticleController : MonoBehaviour
{
	List<ParticleObject> m_tParticleObjects;
	public static ParticleController Instance { get; private set; }

	void Awake()
	{
		m_tParticleObjects = new List<ParticleObject>();
		// The last Awake wins; this Awake must run before any ParticleObject's, which reads
		// Instance.
		Instance = this;
	}

	public void RemoveParticleObject(ParticleObject i_tParticleObject)
	{
		m_tParticleObjects.Remove(i_tParticleObject);
	}

	public void AddParticleObject(ParticleObject i_tParticleObject)
	{
		m_tParticleObjects.Add(i_tParticleObject);
	}

	public void SetThemeProperties(Material i_tCloud, Material i_tCrowd, Material i_tWater, Material i_tBush)
	{
		foreach (ParticleObject tParticleObject in m_tParticleObjects)
		{
			tParticleObject.SetProperties(i_tCloud, i_tCrowd, i_tWater, i_tBush);
		}
	}
}
