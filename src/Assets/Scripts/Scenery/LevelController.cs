/*
 * Keeps a chain of pooled level objects alive on the server, placing them along the path from a
 * start transform toward a next transform and returning them to the pool once they drift out of a
 * box built from the main camera's view and those two transforms. On the first server Update,
 * ReInit returns every tracked object to the pool and reseeds according to the spawn type. After
 * that, each frame recomputes the box and runs the matching per-type update. Constant mode joins
 * objects end to end, while Distance and Timed modes drop one object at the next transform
 * whenever camera travel or elapsed time reaches a threshold. Every instance is drawn from the
 * network object pool, and the tracked list is kept in spawn order, which both the spawn and
 * unspawn loops depend on.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class LevelController : NetworkBehaviour
{
	/// <summary>
	/// Entry in the spawn table; Probability is scratch state that FindProbabilityLevelObject
	/// overwrites on every weighted pick.
	/// </summary>
	[System.Serializable]
	public class CLevelObject
	{
		public LevelObject m_tLevelObject;
		public float Probability { get; set; }
		/// <summary>
		/// When m_fProbDuration is positive, this curve maps m_fTimer / m_fProbDuration (clamped to
		/// 0..1) onto a weight between m_fProbMin and m_fProbMax; otherwise the weight is uniform
		/// random in that range.
		/// </summary>
		public AnimationCurve m_tProbAnimCurve;
		public float m_fProbDuration;
		public float m_fProbMax;
		public float m_fProbMin;
	}

	public enum EProbabilityType
	{
		Probability,
		Sequence,
	};

	public enum ESpawnType
	{
		Constant,
		Distance,
		Timed,
	};

	public CLevelObject[] m_tLevelObjectsToSpawn;
	/// <summary>
	/// Half-range of the random x/y jitter added by RandomAndSnapPosition; the zero vector disables
	/// jitter.
	/// </summary>
	public Vector2 m_vRandomPosition = Vector2.zero;
	/// <summary>
	/// Step used to snap the fractional part of x and y; only steps below 1 take effect.
	/// </summary>
	public Vector2 m_vSnapPosition = Vector2.zero;

	public Transform m_tStartTransform;
	public Transform m_tNextTransform;

	/// <summary>
	/// Prefab preferred whenever a placement lies within m_fStartDistance of m_vStartPosition,
	/// measured in 2D so z is ignored.
	/// </summary>
	public LevelObject m_tStartObject;
	public Vector3 m_vStartPosition;
	public float m_fStartDistance;

	/// <summary>
	/// Caps the candidate samples per starting object in ResetOther and the chain links added per
	/// IterateSpawn call.
	/// </summary>
	public int m_iMaxIterations;

	[Space(15)]
	public EProbabilityType m_eProbabilityType;
	public ESpawnType m_eSpawnType;

	[Space(15)]
	public AnimationCurve m_tSpawnAnimCurve;
	public float m_fSpawnDuration;
	public float m_fSpawnMax;
	public float m_fSpawnMin;
	public float m_fStartingMinDistance;
	public int m_iStartingObjects;

	[Space(15)]
	public Color m_tDebugColor;
	public bool m_bDebugDraw;

	/// <summary>
	/// Ordered oldest first; IterateUnspawn trims from the front and IterateSpawn extends from the
	/// back.
	/// </summary>
	List<LevelObject>	m_tLevelObjects;		// Level objects spawned and in use
	Bounds				m_tBounds;
	Vector3				m_vPreviousPosition;
	/// <summary>
	/// Grows by camera travel or by frame time and is compared against m_fSpawnTime.
	/// </summary>
	float				m_fSpawnTimer;
	float				m_fSpawnTime;
	/// <summary>
	/// Seconds since the last ReInit; it drives both the spawn curve and the probability curves.
	/// </summary>
	float				m_fTimer;
	/// <summary>
	/// Next index into m_tLevelObjectsToSpawn for Sequence mode.
	/// </summary>
	int					m_iSpawn;
	/// <summary>
	/// Set in OnStartServer so that ReInit runs on the first Update rather than during startup.
	/// </summary>
	bool				m_bInit;

	[ServerCallback]
	public override void OnNetworkDestroy()
	{
		if (isServer)
			GameController.Instance.RemoveLevelController(this);
	}

	[Server]
	public override void OnStartServer()
	{
		if (isServer)
		{
			GameController.Instance.AddLevelController(this);
			// The list is created only here, so ReInit and the update methods depend on
			// OnStartServer having run first.
			m_tLevelObjects = new List<LevelObject>();
			m_bInit = true;
		}
	}

	/// <summary>
	/// Reset this server instance
	/// </summary>
	[Server]
	public void ReInit()
	{
		if (isServer)
		{
			// Each object is returned to the pool and then dropped from the front until the list
			// is empty.
			while (m_tLevelObjects.Count > 0)
			{
				Unspawn(m_tLevelObjects[0]);
				m_tLevelObjects.RemoveAt(0);
			}

			// Bounds must be current before reseeding, because ResetConstant's chain test compares
			// objects against them.
			CalculateBounds();

			switch (m_eSpawnType)
			{
				case ESpawnType.Constant:
					ResetConstant();
					break;

				case ESpawnType.Distance:
				case ESpawnType.Timed:
					ResetOther();
					break;
			}

			// Cleared after reseeding, so the curves restart from zero for the following frames.
			m_fTimer = 0.0f;
		}
	}

	[Server]
	void ResetConstant()
	{
		// The start flag lets the start object be chosen if the start transform lies near
		// m_vStartPosition; IterateSpawn then chains further objects from this first one.
		LevelObject t = FindLevelObjectToSpawn(m_tStartTransform.position, false, true);
		t.MyTransform.position = m_tStartTransform.position;
		t.CalculateBounds();
		Spawn(t);

		IterateSpawn(true);
	}

	[Server]
	void ResetOther()
	{
		if (m_iStartingObjects > 0)
		{
			// For each starting object, up to m_iMaxIterations random points on the start-to-next
			// segment are sampled, and the point farthest from its nearest existing object is
			// kept. Sampling stops early once that distance exceeds m_fStartingMinDistance. For
			// example, with an object at 2 and a minimum of 3, a candidate at 4 (distance 2) is
			// kept but sampling continues, and a candidate at 7 (distance 5) ends it.
			for (int j = m_iStartingObjects; j > 0; --j)
			{
				Vector3 vDirection = Vector3.Normalize(m_tNextTransform.position - m_tStartTransform.position);
				float fDistance = Vector3.Distance(m_tStartTransform.position, m_tNextTransform.position);

				int iIt = m_iMaxIterations;
				Vector3 vPosition = Vector3.zero;
				float fCurDist = 0.0f;
				bool bPlaceFocus = false;
				while (!bPlaceFocus && iIt > 0)
				{
					float fMul = Random.Range(0.0f, fDistance);
					Vector3 v = m_tStartTransform.position + (vDirection * fMul);

					if (m_tLevelObjects.Count > 0)
					{
						// The candidate's distance is to its nearest object
						float fDist = float.MaxValue;
						foreach (LevelObject t in m_tLevelObjects)
							fDist = Mathf.Min(fDist, Vector3.Distance(t.MyTransform.position, v));

						if (fDist > fCurDist)
						{
							vPosition = v;
							fCurDist = fDist;
						}

						if (fDist > m_fStartingMinDistance)
							bPlaceFocus = true;
					}
					else
					{
						vPosition = v;
						bPlaceFocus = true;
					}

					--iIt;
				}

				// The prefab is chosen from the position before jitter, so the start-distance test
				// ignores the random offset.
				LevelObject t1 = FindLevelObjectToSpawn(vPosition, false, true);
				vPosition = RandomAndSnapPosition(vPosition);
				t1.MyTransform.position = vPosition;
				t1.CalculateBounds();
				Spawn(t1);
			}
		}

		ResetSpawnTime();
	}

	/// <summary>
	/// Reset the spawn time
	/// </summary>
	[Server]
	void ResetSpawnTime()
	{
		if (m_fSpawnDuration > 0.0f)
		{
			// Example: duration 60 and timer 30 give t = 0.5; a linear 0-to-1 curve yields 0.5, so
			// min 2 and max 6 give 2 + 4 * 0.5 = 4.
			float t = Mathf.Clamp01(m_fTimer / m_fSpawnDuration);
			float fAnim = m_tSpawnAnimCurve.Evaluate(t);
			float fDiff = m_fSpawnMax - m_fSpawnMin;
			float fMul = fDiff * fAnim;
			m_fSpawnTime = m_fSpawnMin + fMul;
		}
		else
		{
			m_fSpawnTime = Random.Range(m_fSpawnMin, m_fSpawnMax);
		}

		// Rebasing the camera position means Distance mode only counts travel made after this
		// reset.
		m_vPreviousPosition = Camera.main.transform.position;
		m_fSpawnTimer = 0.0f;
	}

	[ServerCallback]
	void Update()
	{
		if (isServer)
		{
			if (m_bInit)
			{
				m_bInit = false;
				ReInit();
			}

			// Calculate bounds every iteration
			CalculateBounds();

			switch (m_eSpawnType)
			{
				case ESpawnType.Constant:
					UpdateConstant();
					break;

				case ESpawnType.Distance:
					UpdateDistance();
					break;

				case ESpawnType.Timed:
					UpdateTimed();
					break;
			}

			// Advanced after the per-type update, so this frame's curve evaluations use the
			// previous total.
			m_fTimer += Time.deltaTime;

			DrawDebug();
		}
	}

	/// <summary>
	/// Update Constant spawn type
	/// </summary>
	[Server]
	void UpdateConstant()
	{
		if (m_tLevelObjects.Count > 0)
		{
			// Trimming happens before extending, so the chain is extended from whatever newest
			// object remains.
			IterateUnspawn();
			IterateSpawn(false);
		}
		else
		{
			// We have spawned outside of the bounds - reset
			ResetConstant();
		}
	}

	/// <summary>
	/// Update OnDistance spawn type
	/// </summary>
	[Server]
	void UpdateDistance()
	{
		// With the start flag false, the start object is never chosen in this mode.
		if (m_tLevelObjects.Count > 0)
			IterateUnspawn();

		if (m_fSpawnTimer >= m_fSpawnTime)
		{
			Vector3 v = m_tNextTransform.position;

			LevelObject t = FindLevelObjectToSpawn(v, false, false);
			v = RandomAndSnapPosition(v);
			t.MyTransform.position = v;
			t.CalculateBounds();

			Spawn(t);

			ResetSpawnTime();
		}

		Vector3 vTemp = Camera.main.transform.position;
		// Camera travel for this frame is added only after the spawn check, so a spawn this frame
		// reflects travel up to the previous frame.
		float fTemp = Vector3.Distance(m_vPreviousPosition, vTemp);
		m_vPreviousPosition = vTemp;

		m_fSpawnTimer += fTemp;
	}

	/// <summary>
	/// Update OnTimed spawn type
	/// </summary>
	[Server]
	void UpdateTimed()
	{
		if (m_tLevelObjects.Count > 0)
			IterateUnspawn();

		if (m_fSpawnTimer >= m_fSpawnTime)
		{
			Vector3 v = m_tNextTransform.position;

			LevelObject t = FindLevelObjectToSpawn(v, false, false);
			v = RandomAndSnapPosition(v);
			t.MyTransform.position = v;
			t.CalculateBounds();

			Spawn(t);

			ResetSpawnTime();
		}

		// Same flow as Distance mode, except that frame time fills the timer.
		m_fSpawnTimer += Time.deltaTime;
	}

	/// <summary>
	/// Unspawn level objects
	/// </summary>
	[Server]
	void IterateUnspawn()
	{
		// Since the loop breaks at the first object still in view, removals only happen at index
		// 0, and the decrement keeps i there.
		for (int i = 0; i < (m_tLevelObjects.Count - 1); ++i)	// Always spare the last spawned object (because it is presumably active by iteration distance)
		{
			if (CheckCanUnspawn(m_tLevelObjects[i]))
			{
				Unspawn(m_tLevelObjects[i]);
				m_tLevelObjects.RemoveAt(i);
				--i;
			}
			else
			{
				// Because the list is in a sequence, if we cannot despawn due to the stop distance, then we should not
				// check subsequent items in the list (they are all closer to the focus point)
				break;
			}
		}
	}

	[Server]
	bool CheckCanUnspawn(LevelObject i_tLevelObject)
	{
		// An object may be unspawned once its bounds no longer overlap the current box.
		if (!i_tLevelObject.MyBounds.Intersects(m_tBounds))
			return true;

		return false;
	}

	[Server]
	void Unspawn(LevelObject i_tLevelObject)
	{
		// Returns the object to the pool; the caller is responsible for removing it from the list.
		i_tLevelObject.MyNetworkPoolObject.Unspawn();
	}

	/// <summary>
	/// Spawn level objects
	/// </summary>
	[Server]
	void IterateSpawn(bool i_bStart)
	{
		// Keeps attaching a new object after the newest one while the newest still overlaps the
		// box, adding at most m_iMaxIterations objects per call.
		int iIt = m_iMaxIterations;
		bool bContinue = true;
		while (bContinue && iIt > 0 && m_tLevelObjects.Count > 0)
		{
			if (CheckCanSpawn(m_tLevelObjects[m_tLevelObjects.Count - 1]))
			{
				LevelObject t = Spawn(m_tLevelObjects[m_tLevelObjects.Count - 1], i_bStart);
				if (t != null)
				{
					Spawn(t);
					bContinue = true;
				}
				else
				{
					// Because the list is in a sequence, if we cannot spawn due to the stop distance, then we should not
					// check subsequent items in the list (they are all closer to the focus point)
					bContinue = false;
				}
			}
			else
			{
				bContinue = false;
			}

			--iIt;
		}
	}

	[Server]
	bool CheckCanSpawn(LevelObject i_tLevelObject)
	{
		// Extending is allowed only while the newest object's bounds still overlap the box.
		if (i_tLevelObject.MyBounds.Intersects(m_tBounds))
			return true;

		return false;
	}

	[Server]
	LevelObject Spawn(LevelObject i_tLevelObject, bool i_bStart)
	{
		// The new object's start point is aligned with the old object's next point by adding and
		// subtracting their local offsets. Example: old at (10,0,0) with next at local (5,0,0)
		// gives 15; a new start at local (-2,0,0) places the new object at 17, so its start lands
		// on 15.
		if (m_tLevelObjectsToSpawn.Length > 0)
		{
			Vector3 v = i_tLevelObject.MyTransform.position;
			v += i_tLevelObject.m_tNextTransform.localPosition;

			// Passing the offset flag lets the start-distance test apply the start object's own
			// start offset.
			LevelObject t = FindLevelObjectToSpawn(v, true, i_bStart);
			if (t == null)
				return null;
			v -= t.m_tStartTransform.localPosition;
			v = RandomAndSnapPosition(v);
			t.MyTransform.position = v;
			t.CalculateBounds();

			return t;
		}

		return null;
	}

	[Server]
	void Spawn(LevelObject i_tLevelObject)
	{
		// Appending at the end keeps the list in spawn order.
		i_tLevelObject.MyNetworkPoolObject.Spawn(i_tLevelObject.MyTransform.position);
		m_tLevelObjects.Add(i_tLevelObject);
	}

	/// <summary>
	/// Find a level object to spawn
	/// </summary>
	[Server]
	LevelObject FindLevelObjectToSpawn(Vector3 i_vPosition, bool i_bOffset, bool i_bStart)
	{
		// The start object takes priority over every other choice when placement is near the
		// configured start position.
		if (i_bStart && m_tStartObject != null)
		{
			if (i_bOffset)
				i_vPosition -= m_tStartObject.m_tStartTransform.localPosition;

			float fDist = Vector2.Distance(m_vStartPosition, i_vPosition);
			if (fDist < m_fStartDistance)
				return FindLevelObject(m_tStartObject);
		}

		if (m_tLevelObjectsToSpawn.Length > 0)
		{
			// A single entry bypasses both probability and sequence selection and leaves m_iSpawn
			// untouched.
			if (m_tLevelObjectsToSpawn.Length == 1)
			{
				return FindLevelObject(m_tLevelObjectsToSpawn[0].m_tLevelObject);
			}
			else
			{
				LevelObject tResult = null;

				switch (m_eProbabilityType)
				{
					case EProbabilityType.Probability:
						tResult = FindProbabilityLevelObject();
						break;

					case EProbabilityType.Sequence:
						tResult = FindSequenceLevelObject();
						break;
				}

				return tResult;
			}
		}

		return null;
	}

	/// <summary>
	/// Find the probable level object to spawn
	/// </summary>
	[Server]
	LevelObject FindProbabilityLevelObject()
	{
		// Weighted pick. Example: weights 1 and 3 give a total of 4; Random.value 0.5 gives f = 2;
		// the first weight (1) is below 2 so f becomes 1; the second weight (3) is at least 1, so
		// the second entry is chosen.
		float fTotProbability = 0.0f;

		foreach (CLevelObject t in m_tLevelObjectsToSpawn)
		{
			float fProb = 0.0f;
			if (t.m_fProbDuration > 0.0f)
			{
				float x = Mathf.Clamp01(m_fTimer / t.m_fProbDuration);
				float fAnim = t.m_tProbAnimCurve.Evaluate(x);
				float fDiff = t.m_fProbMax - t.m_fProbMin;
				float fMul = fDiff * fAnim;
				fProb = t.m_fProbMin + fMul;
			}
			else
			{
				fProb = Random.Range(t.m_fProbMin, t.m_fProbMax);
			}

			t.Probability = fProb;
			fTotProbability += fProb;
		}

		float f = Random.value * fTotProbability;
		foreach (CLevelObject t in m_tLevelObjectsToSpawn)
		{
			if (t.Probability >= f)
				return FindLevelObject(t.m_tLevelObject);
			else
				f -= t.Probability;
		}

		return null;
	}

	/// <summary>
	/// Find the sequence level object to spawn
	/// </summary>
	[Server]
	LevelObject FindSequenceLevelObject()
	{
		LevelObject tResult = null;

		// Wraps the index back to the first entry after the last one has been used.
		if (m_iSpawn >= m_tLevelObjectsToSpawn.Length)
			m_iSpawn = 0;

		tResult = FindLevelObject(m_tLevelObjectsToSpawn[m_iSpawn].m_tLevelObject);
		++m_iSpawn;

		return tResult;
	}

	/// <summary>
	/// Find the specified level object
	/// </summary>
	[Server]
	LevelObject FindLevelObject(LevelObject i_tLevelObject)
	{
		// Takes an instance of the given prefab from the pool and returns its LevelObject
		// component, or null when the pool supplies nothing.
		NetworkPoolObject t = NetworkObjectPoolController.Instance.Spawn(i_tLevelObject.gameObject);
		if (t != null)
		{
			return t.GetComponent<LevelObject>();
		}

		return null;
	}

	/// <summary>
	/// Random a postion and snap based on settings
	/// </summary>
	[Server]
	Vector3 RandomAndSnapPosition(Vector3 i_vPosition)
	{
		if (m_vRandomPosition != Vector2.zero)
		{
			i_vPosition.x += Random.Range(-m_vRandomPosition.x, m_vRandomPosition.x);
			i_vPosition.y += Random.Range(-m_vRandomPosition.y, m_vRandomPosition.y);
		}

		if (m_vSnapPosition.x > 0.0f && m_vSnapPosition.x < 1.0f)
		{
			// Rounds the fractional part down to a multiple of the step. Example: x 3.37 with step
			// 0.25 gives remainder 0.37, count 1, and a result of 3 + 0.25 = 3.25.
			float fRem = i_vPosition.x % 1.0f;
			int iCount = (int)(fRem / m_vSnapPosition.x);
			float fVal = m_vSnapPosition.x * iCount;
			int iWhole = (int)i_vPosition.x;

			i_vPosition.x = iWhole + fVal;
		}

		if (m_vSnapPosition.y != 0.0f && m_vSnapPosition.y < 1.0f)
		{
			// The same truncation as for x, applied to y.
			float fRem = i_vPosition.y % 1.0f;
			int iCount = (int)(fRem / m_vSnapPosition.y);
			float fVal = m_vSnapPosition.y * iCount;
			int iWhole = (int)i_vPosition.y;

			i_vPosition.y = iWhole + fVal;
		}

		return i_vPosition;
	}

	[Server]
	void CalculateBounds()
	{
		// Two opposite screen corners are converted to world space and combined with the start and
		// next transforms into one axis-aligned box, so the box covers both the visible area and
		// the whole spawn path.
		Vector3 v1 = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0.0f, 0.0f));
		Vector3 v2 = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, Screen.height, 0.0f));

		Vector3 v3 = m_tStartTransform.position;
		Vector3 v4 = m_tNextTransform.position;

		Vector3 vMin = Vector3.zero;
		vMin.x = Mathf.Min(v1.x, v2.x, v3.x, v4.x);
		vMin.y = Mathf.Min(v1.y, v2.y, v3.y, v4.y);
		vMin.z = Mathf.Min(v1.z, v2.z, v3.z, v4.z);

		Vector3 vMax = Vector3.zero;
		vMax.x = Mathf.Max(v1.x, v2.x, v3.x, v4.x);
		vMax.y = Mathf.Max(v1.y, v2.y, v3.y, v4.y);
		vMax.z = Mathf.Max(v1.z, v2.z, v3.z, v4.z);

		m_tBounds.SetMinMax(vMin, vMax);
	}

	[Server]
	void DrawDebug()
	{
		// Runs only in debug builds with m_bDebugDraw set; it shows the box as a wireframe for the
		// current frame.
		if (UnityEngine.Debug.isDebugBuild && m_bDebugDraw)
		{
			Vector3[] vPositions = new Vector3[8];
			// Corners 0 to 3 lie on the minimum-z face and 4 to 7 on the maximum-z face; the lines
			// below draw each face and then join matching corners.
			vPositions[0] = new Vector3(m_tBounds.center.x - m_tBounds.extents.x, m_tBounds.center.y + m_tBounds.extents.y, m_tBounds.center.z - m_tBounds.extents.z);
			vPositions[1] = new Vector3(m_tBounds.center.x + m_tBounds.extents.x, m_tBounds.center.y + m_tBounds.extents.y, m_tBounds.center.z - m_tBounds.extents.z);
			vPositions[2] = new Vector3(m_tBounds.center.x + m_tBounds.extents.x, m_tBounds.center.y - m_tBounds.extents.y, m_tBounds.center.z - m_tBounds.extents.z);
			vPositions[3] = new Vector3(m_tBounds.center.x - m_tBounds.extents.x, m_tBounds.center.y - m_tBounds.extents.y, m_tBounds.center.z - m_tBounds.extents.z);
			vPositions[4] = new Vector3(m_tBounds.center.x - m_tBounds.extents.x, m_tBounds.center.y + m_tBounds.extents.y, m_tBounds.center.z + m_tBounds.extents.z);
			vPositions[5] = new Vector3(m_tBounds.center.x + m_tBounds.extents.x, m_tBounds.center.y + m_tBounds.extents.y, m_tBounds.center.z + m_tBounds.extents.z);
			vPositions[6] = new Vector3(m_tBounds.center.x + m_tBounds.extents.x, m_tBounds.center.y - m_tBounds.extents.y, m_tBounds.center.z + m_tBounds.extents.z);
			vPositions[7] = new Vector3(m_tBounds.center.x - m_tBounds.extents.x, m_tBounds.center.y - m_tBounds.extents.y, m_tBounds.center.z + m_tBounds.extents.z);

			Debug.DrawLine(vPositions[0], vPositions[1], m_tDebugColor);
			Debug.DrawLine(vPositions[1], vPositions[2], m_tDebugColor);
			Debug.DrawLine(vPositions[2], vPositions[3], m_tDebugColor);
			Debug.DrawLine(vPositions[3], vPositions[0], m_tDebugColor);

			Debug.DrawLine(vPositions[4], vPositions[5], m_tDebugColor);
			Debug.DrawLine(vPositions[5], vPositions[6], m_tDebugColor);
			Debug.DrawLine(vPositions[6], vPositions[7], m_tDebugColor);
			Debug.DrawLine(vPositions[7], vPositions[4], m_tDebugColor);

			Debug.DrawLine(vPositions[0], vPositions[4], m_tDebugColor);
			Debug.DrawLine(vPositions[1], vPositions[5], m_tDebugColor);
			Debug.DrawLine(vPositions[2], vPositions[6], m_tDebugColor);
			Debug.DrawLine(vPositions[3], vPositions[7], m_tDebugColor);
		}
	}
}
