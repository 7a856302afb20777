/*
 * Decides whether a coin spawns, given how long a timer has run. Until the duration passes, the
 * upper bound of a random roll ramps from the minimum to the maximum probability along an
 * animation curve. After that it stays at the maximum, and the roll is tested against a fixed
 * threshold, above or below it depending on the success type.
 */
using UnityEngine;

public class CoinPiece : MonoBehaviour
{
    public enum ESuccessType
    {
        GreaterThan = 0,
        LessThan,
    }

    public AnimationCurve    m_tProbabilityAnimCurve;  
    public float             m_fProbabilityDuration;
    public float             m_fMaxProbability;
    public float             m_fMinProbability;

    public ESuccessType      m_eSuccessType;
    public float             m_fProbability;

    public int CoinIndex { get; set; }

    public bool CalculateSpawn( float i_fTimer )
    {
        float fCurrentProbability = m_fMaxProbability;

        if ( i_fTimer < m_fProbabilityDuration )
        {
            // Clamp01 keeps a negative timer at the start of the curve.
            float fTweenDuration = Mathf.Clamp01( i_fTimer / m_fProbabilityDuration );
            float fCurveValue = m_tProbabilityAnimCurve.Evaluate( fTweenDuration );

            float fProbabilityDifference = m_fMaxProbability - m_fMinProbability;
            float fCurvedProbabilityDifference = fProbabilityDifference * fCurveValue;
            // For example, with min 0.2, max 1, duration 10, timer 5 and a linear curve, this
            // gives 0.2 + 0.8 * 0.5 = 0.6.
            fCurrentProbability = m_fMinProbability + fCurvedProbabilityDifference;
        }

        // Random.value lies in [0,1], so the roll falls between 0 and the current probability.
        float fRandom = Random.value * fCurrentProbability;
        return ShouldSpawn( fRandom );
    }

    bool ShouldSpawn( float i_fRandom )
    {
        bool bShouldSpawn = false;

        // Any other enum value leaves the result false.
        switch ( m_eSuccessType )
        {
            case ESuccessType.GreaterThan:
                {
                    if( i_fRandom > m_fProbability )
                    {
                        bShouldSpawn = true;
                    }
                }
                break;
            case ESuccessType.LessThan:
                {
                    if( i_fRandom < m_fProbability )
                    {
                        bShouldSpawn = true;
                    }
                }
                break;
            default:
                {
                }
                break;
        }

        return bShouldSpawn;
    }
}
