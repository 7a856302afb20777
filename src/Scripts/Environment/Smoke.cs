/*
 * Plays the attached particle system at start, but only if the object is active and has one.
 */
using UnityEngine;

public class Smoke : MonoBehaviour 
{
	void Start () 
	{
		if (gameObject.activeInHierarchy)
		{
			ParticleSystem tParticleSystem = gameObject.GetComponent<ParticleSystem>();
			if(tParticleSystem != null)
			{
				tParticleSystem.Play();
			}
		}
	}
}
