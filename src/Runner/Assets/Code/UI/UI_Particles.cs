/*
 * Moves its particle system to the given x and y, keeping its own z, and emits the requested
 * number of particles in a single burst.
 */
using UnityEngine;

public class UI_Particles : MonoBehaviour
{
    ParticleSystem m_tMyParticleSystem;
    Transform m_tMyTransform;

    void Awake()
    {
        m_tMyParticleSystem = GetComponent<ParticleSystem>();
        m_tMyTransform = GetComponent<Transform>();
    }

    public void PlayParticle(Vector3 i_vPosition, int i_iNumParticles)
    {
        Vector3 vTemp = m_tMyTransform.position;
        vTemp.x = i_vPosition.x;
        vTemp.y = i_vPosition.y;
        m_tMyTransform.position = vTemp;

        m_tMyParticleSystem.Emit(i_iNumParticles);
    }
}
