using UnityEngine;
using UnityEngine.Networking;

// The particle pieces of a pooled level object: the server plays piece N on every client; the theme sets their materials.
public class ParticleObject : NetworkBehaviour
{
	public ParticlePiece[] m_tParticlePieces;

	void OnDestroy()
	{
		ParticleController.Instance.RemoveParticleObject(this);
	}

	void Awake()
	{
		ParticleController.Instance.AddParticleObject(this);
	}

	[Server]
	public void RpcAndDoPlay(int i_iParticleIndex)
	{
		RpcPlay(i_iParticleIndex);
	}

	[ClientRpc]
	void RpcPlay(int i_iParticleIndex)
	{
		m_tParticlePieces[i_iParticleIndex].Play();
	}

	public void SetProperties(Material i_tCloud, Material i_tCrowd, Material i_tWater, Material i_tBush)
	{
		foreach (ParticlePiece tPiece in m_tParticlePieces)
		{
			switch (tPiece.m_eParticleType)
			{
			case EParticleType.Cloud:
				tPiece.SetMaterial(i_tCloud);
				break;
			case EParticleType.Crowd:
				tPiece.SetMaterial(i_tCrowd);
				break;
			case EParticleType.Water:
				tPiece.SetMaterial(i_tWater);
				break;
			case EParticleType.Bush:
				tPiece.SetMaterial(i_tBush);
				break;
			}
		}
	}
}
