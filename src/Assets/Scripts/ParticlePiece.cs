using System;
using UnityEngine;

public enum EParticleType
{
	Cloud,
	Crowd,
	Water,
	Bush
}

// An obstacle piece of a ParticleObject: it bursts its particles when a player runs into it.
public class ParticlePiece : MonoBehaviour
{
	public EParticleType m_eParticleType;
	public ParticleSystem m_tParticleSystem;
	public int m_iNumParticles;

	public int ParticleIndex
	{
		get { return Array.IndexOf(GetComponentInParent<ParticleObject>().m_tParticlePieces, this); }
	}

	public void Play()
	{
		m_tParticleSystem.Emit(m_iNumParticles);
	}

	public void SetMaterial(Material i_tMaterial)
	{
		m_tParticleSystem.GetComponent<Renderer>().sharedMaterial = i_tMaterial;
	}
}
