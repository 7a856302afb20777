/*
 * Marks a level piece and tracks the world-space box around its sprites. Awake caches the object's
 * NetworkPoolObject and Transform. CalculateBounds merges the bounds of every child SpriteRenderer
 * into MyBounds, and it needs Awake to have run first because it reads MyTransform. In debug
 * builds with m_bDebugDraw set, Update draws that box as a wireframe each frame.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LevelObject : MonoBehaviour
{
	/// <summary>
	/// Set in Awake from a component on the same object.
	/// </summary>
	public NetworkPoolObject MyNetworkPoolObject { get; private set; } 
	public Transform MyTransform { get; private set; }
	public Bounds MyBounds { get; private set; }

	public Transform m_tStartTransform;
	public Transform m_tNextTransform;

	public Color m_tDebugColor;
	public bool m_bDebugDraw;

	void Awake()
	{
		MyNetworkPoolObject = GetComponent<NetworkPoolObject>();
		MyTransform = GetComponent<Transform>();
	}

	void Update()
	{
		DrawDebug();
	}

	/// <summary>
	/// Calculate the bounds
	/// </summary>
	public void CalculateBounds()
	{
		// The true argument includes inactive children, so hidden sprites still count toward the
		// bounds.
		SpriteRenderer[] tSprites = MyTransform.GetComponentsInChildren<SpriteRenderer>(true);

		// The first sprite replaces MyBounds outright, so a stale box from an earlier call is not
		// grown further. With no sprites, MyBounds keeps its previous value.
		bool bFirst = true;
		foreach (SpriteRenderer s in tSprites)
		{
			if (!bFirst)
			{
				// Bounds is a struct, so the property returns a copy. Calling Encapsulate on
				// MyBounds directly would change only that temporary copy, so the copy is grown
				// and then assigned back.
				Bounds t = MyBounds;
				t.Encapsulate(s.bounds);
				MyBounds = t;
			}
			else
			{
				MyBounds = s.bounds;
				bFirst = false;
			}
		}
	}

	/// <summary>
	/// Draw the bounds of this object
	/// </summary>
	void DrawDebug()
	{
		// Debug.DrawLine lines without a duration last one frame, so this is called from every
		// Update.
		if (UnityEngine.Debug.isDebugBuild && m_bDebugDraw)
		{
			// Indices 0-3 are the min-z face and 4-7 are the max-z face, each ordered top-left,
			// top-right, bottom-right, bottom-left. For example, center (0,0,0) with extents
			// (1,2,3) gives corner 0 at (-1,2,-3).
			Vector3[] vPositions = new Vector3[8];
			vPositions[0] = new Vector3(MyBounds.center.x - MyBounds.extents.x, MyBounds.center.y + MyBounds.extents.y, MyBounds.center.z - MyBounds.extents.z);
			vPositions[1] = new Vector3(MyBounds.center.x + MyBounds.extents.x, MyBounds.center.y + MyBounds.extents.y, MyBounds.center.z - MyBounds.extents.z);
			vPositions[2] = new Vector3(MyBounds.center.x + MyBounds.extents.x, MyBounds.center.y - MyBounds.extents.y, MyBounds.center.z - MyBounds.extents.z);
			vPositions[3] = new Vector3(MyBounds.center.x - MyBounds.extents.x, MyBounds.center.y - MyBounds.extents.y, MyBounds.center.z - MyBounds.extents.z);
			vPositions[4] = new Vector3(MyBounds.center.x - MyBounds.extents.x, MyBounds.center.y + MyBounds.extents.y, MyBounds.center.z + MyBounds.extents.z);
			vPositions[5] = new Vector3(MyBounds.center.x + MyBounds.extents.x, MyBounds.center.y + MyBounds.extents.y, MyBounds.center.z + MyBounds.extents.z);
			vPositions[6] = new Vector3(MyBounds.center.x + MyBounds.extents.x, MyBounds.center.y - MyBounds.extents.y, MyBounds.center.z + MyBounds.extents.z);
			vPositions[7] = new Vector3(MyBounds.center.x - MyBounds.extents.x, MyBounds.center.y - MyBounds.extents.y, MyBounds.center.z + MyBounds.extents.z);

			// Outline of the min-z face.
			Debug.DrawLine(vPositions[0], vPositions[1], m_tDebugColor);
			Debug.DrawLine(vPositions[1], vPositions[2], m_tDebugColor);
			Debug.DrawLine(vPositions[2], vPositions[3], m_tDebugColor);
			Debug.DrawLine(vPositions[3], vPositions[0], m_tDebugColor);

			// Outline of the max-z face.
			Debug.DrawLine(vPositions[4], vPositions[5], m_tDebugColor);
			Debug.DrawLine(vPositions[5], vPositions[6], m_tDebugColor);
			Debug.DrawLine(vPositions[6], vPositions[7], m_tDebugColor);
			Debug.DrawLine(vPositions[7], vPositions[4], m_tDebugColor);

			// Edges joining matching corners of the two faces.
			Debug.DrawLine(vPositions[0], vPositions[4], m_tDebugColor);
			Debug.DrawLine(vPositions[1], vPositions[5], m_tDebugColor);
			Debug.DrawLine(vPositions[2], vPositions[6], m_tDebugColor);
			Debug.DrawLine(vPositions[3], vPositions[7], m_tDebugColor);
		}
	}
}
