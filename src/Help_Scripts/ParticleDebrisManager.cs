using System.Collections.Generic;
using UnityEngine;

// Keeps the debris thrown by explosions until CleanList clears it away, when a run restarts.
public class ParticleDebrisManager : MonoBehaviour
{
	private List<GameObject> m_tDebris = new List<GameObject>();

	public void AddDebris(GameObject i_tDebris)
	{
		m_tDebris.Add(i_tDebris);
	}

	public void CleanList()
	{
		foreach (GameObject tDebris in m_tDebris)
		{
			Destroy(tDebris);
		}
		m_tDebris.Clear();
	}
}
