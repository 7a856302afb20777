using System;
using UnityEngine;

namespace Host
{
	// The Runner scene's helper scripts: each horse's shadow keeps under the centre of the horse's cell (the collider's
	// offset), lies on the ground found by a line cast down from the horse, and stays flat; the ground has colliders for it
	public static partial class RunnerScene
	{
		private const int c_iGroundLayer = 11;

		static partial void AddSceneHelpers()
		{
			foreach (NetworkPoolObject tPiece in s_tPrefabs.GetComponentsInChildren<NetworkPoolObject>(true))
			{
				Transform tGround = tPiece.transform.Find("Ground");
				if (tGround != null)
				{
					BoxCollider2D tBox = Box(tGround.gameObject, 1f, c_iGroundLayer);
					tBox.size = new Vector2(4f, 1f);
					Array.Resize(ref tPiece.m_tShowHideColliders, tPiece.m_tShowHideColliders.Length + 1);
					tPiece.m_tShowHideColliders[tPiece.m_tShowHideColliders.Length - 1] = tBox;
				}
			}
			foreach (Player tPlayer in s_tPrefabs.GetComponentsInChildren<Player>(true))
			{
				GameObject tShadow = tPlayer.m_tHorseShadowRenderer.gameObject;
				FollowTransform tFollow = tShadow.AddComponent<FollowTransform>();
				tFollow.m_tFollowTransform = tPlayer.transform;
				tFollow.m_tFollowCollider = tPlayer.GetComponent<BoxCollider2D>();
				tFollow.m_bPositionX = true;
				PositionByCast tCast = tShadow.AddComponent<PositionByCast>();
				tCast.m_tFromTransform = tPlayer.m_tHorseAnimator.transform;
				tCast.m_tToTransform = Child("ShadowFloor", tPlayer.transform, new Vector3(-0.45f, -3f, 0f)).transform;
				tCast.m_tLayer = 1 << c_iGroundLayer;
				tCast.m_bPositionY = true;
				ConstrainTransform tFlat = tShadow.AddComponent<ConstrainTransform>();
				tFlat.m_eRotationZ = ConstrainTransform.EConstrainType.World;
				tFlat.m_ePositionX = tFlat.m_ePositionY = ConstrainTransform.EConstrainType.None;
			}
		}
	}
}
