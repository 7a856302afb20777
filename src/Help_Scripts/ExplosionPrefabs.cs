using UnityEngine;

// On an explosion: throws out minNumber..maxNumber pieces of each DebrisItem prefab, varied in size and weight,
// on the explosion's layer, and hands them to the ParticleDebrisManager.
public class ExplosionPrefabs : MonoBehaviour
{
	public DebrisItem[]	m_tDebrisItems;
	public float		m_fForce = 300f;

	public void Init(ParticleDebrisManager i_tDebrisManager)
	{
		foreach (DebrisItem tItem in m_tDebrisItems)
		{
			int iNumber = Random.Range(tItem.minNumber, tItem.maxNumber + 1);
			for (int i = 0; i < iNumber; i++)
			{
				DebrisItem tDebris = Instantiate(tItem, transform.position, transform.rotation);
				tDebris.gameObject.layer = transform.root.gameObject.layer;
				tDebris.itemTransform.localScale += new Vector3(Random.Range(-1f, 1f) * tItem.ScaleVariation.x, Random.Range(-1f, 1f) * tItem.ScaleVariation.y, Random.Range(-1f, 1f) * tItem.ScaleVariation.z);
				float fWeight = 1f + Random.Range(0f, tItem.WeightVariation);
				tDebris.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1f, 1f), 1f, Random.Range(-1f, 1f)) * (m_fForce / fWeight));
				i_tDebrisManager.AddDebris(tDebris.gameObject);
			}
		}
	}
}
