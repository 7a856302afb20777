/*
 * Each frame this casts a 2D line from one transform to another and snaps this object's enabled
 * axes onto the first hit point on the layer mask. If nothing is hit, it snaps them onto the
 * target transform instead.
 */
using UnityEngine;

public class PositionByCast : MonoBehaviour
{
	public Transform	m_tFromTransform;
	public Transform	m_tToTransform;
	public LayerMask	m_tLayer;

	public bool 	m_bPositionX;
	public bool 	m_bPositionY;

	public Transform MyTransform { get; private set; }


	private void Awake()
	{
		MyTransform = GetComponent<Transform>();
	}


	private void Update()
	{
		if (!m_bPositionX && !m_bPositionY) { return; }

		Vector2 origin = m_tFromTransform.position;
		Vector2 point = m_tToTransform.position;
		RaycastHit2D hit = Physics2D.Linecast(origin, point, m_tLayer.value);

		// A null transform means no collider on the mask lies along the segment. In either branch,
		// Z and any disabled axis keep their current values.
		if (hit.transform != null)
		{
			Vector3 pos = MyTransform.position;

			if (m_bPositionX)
			{
				pos.x = hit.point.x;
			}

			if (m_bPositionY)
			{
				pos.y = hit.point.y;
			}

			MyTransform.position = pos;
		}
		else
		{
			Vector3 pos = MyTransform.position;

			if (m_bPositionX)
			{
				pos.x = m_tToTransform.position.x;
			}

			if (m_bPositionY)
			{
				pos.y = m_tToTransform.position.y;
			}

			MyTransform.position = pos;
		}
	}
}
