/*
 * Destroys this GameObject once the debris particle system's main duration has passed.
 */
using UnityEngine;

public class ExplosionDestroy : MonoBehaviour {

	
	public ParticleSystem debrisParticles;
	
	// Use this for initialization
	void Start () {
		
                Destroy(gameObject, debrisParticles.main.duration);		
	}
}
