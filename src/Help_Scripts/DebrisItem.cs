/*
 * Holds per-item debris settings and keeps any particle system in its children at a fixed world
 * rotation.
 */
using UnityEngine;

public class DebrisItem : MonoBehaviour
{
    public int minNumber;
    public int maxNumber;
    public float WeightVariation;
    public Vector3 ScaleVariation;
    public Transform itemTransform;

    ParticleSystem attachedParticles;

    // Use this for initialization
    void Start()
    {
        attachedParticles = GetComponentInChildren<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (attachedParticles)
        {
            // The world rotation is set again every frame, so the particles keep one orientation
            // however the item tumbles.
            attachedParticles.transform.rotation = Quaternion.Euler(-90, 0, 0);
        }
    }
}
