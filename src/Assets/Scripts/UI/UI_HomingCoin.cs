/*
 * Animates a coin icon flying from where it sat when Init was called to a target RectTransform.
 * After Init the coin stays invisible for a delay, then moves over a given duration along a curved
 * path while turning to face the target. On arrival it deactivates itself, optionally playing a
 * sound.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_HomingCoin : MonoBehaviour
{
    private RectTransform m_tMyRectTransform;
    private RectTransform m_tTargetTransform;
    private Image m_tMyImage;
    private Vector3 m_vStartingPosition;
    private float m_fDelay;
    private float m_fTime;
    private float m_fTimer;
    private int m_iAnim;
    private bool m_bSound;

    /// <summary>
    /// The coin starts inactive. Init uses the components cached here, so Awake must have run
    /// before Init is called.
    /// </summary>
    private void Awake()
    {
        m_tMyRectTransform = GetComponent<RectTransform>();
        m_tMyImage = GetComponent<Image>();

        gameObject.SetActive(false);
    }

    public void Init(RectTransform i_tRectTransform, float i_fTime, float i_fDelay, bool i_bSound)
    {
        // The start position is captured at this point, so the coin must be placed before Init is
        // called.
        m_vStartingPosition = m_tMyRectTransform.position;
        m_tTargetTransform = i_tRectTransform;
        m_fDelay = i_fDelay;
        m_fTime = i_fTime;
        m_fTimer = 0f;
        // The integer Range excludes its maximum, so this yields 1 or 2.
        m_iAnim = UnityEngine.Random.Range(1, 3);
        m_bSound = i_bSound;

        gameObject.SetActive(true);
        m_tMyImage.enabled = false;
    }

    private void Update()
    {
        // The image doubles as the phase flag: while it is disabled, the coin is still waiting out
        // the delay.
        if (m_tMyImage.enabled)
        {
            if (m_fTimer < m_fTime)
            {
                Vector3 vMy = m_tMyRectTransform.position;
                // The target position is read every frame, so the coin follows a moving target.
                Vector3 vTarget = m_tTargetTransform.position;
                Vector3 vDir = vTarget - vMy;

                Vector3 vPosition = m_vStartingPosition;
                float fTime = Mathf.Clamp01(m_fTimer / m_fTime);
                // One axis is eased with cosine and then smoothstep, the other with cosine only,
                // which bends the path. At a quarter of the time the eased values are about 0.146
                // on one axis and 0.058 on the other.
                float fCosinusTime = CosineInterpolate(fTime);

                switch (m_iAnim)
                {
                    case 0:
                        {
                            vPosition.x = CubicInterpolate(vPosition.x, vTarget.x, fCosinusTime);
                            vPosition.y = CubicInterpolate(vPosition.y, vTarget.y, fCosinusTime);
                            break;
                        }
                    case 1:
                        {
                            vPosition.x = CubicInterpolate(vPosition.x, vTarget.x, fCosinusTime);
                            vPosition.y = Mathf.Lerp(vPosition.y, vTarget.y, fCosinusTime);
                            break;
                        }
                    case 2:
                        {
                            vPosition.x = Mathf.Lerp(vPosition.x, vTarget.x, fCosinusTime);
                            vPosition.y = CubicInterpolate(vPosition.y, vTarget.y, fCosinusTime);
                            break;
                        }

                    default:
                        {
                            vPosition.x = Mathf.Lerp(vPosition.x, vTarget.x, fCosinusTime);
                            vPosition.y = Mathf.Lerp(vPosition.y, vTarget.y, fCosinusTime);
                            break;
                        }
                }

                // Atan2 measures the angle from the +X axis; subtracting 90 degrees points the
                // coin's up axis toward the target.
                float fAngle = Mathf.Atan2(vDir.y, vDir.x) * Mathf.Rad2Deg - 90f;
                Quaternion tRotation = Quaternion.AngleAxis(fAngle, Vector3.forward); // same as Quaternion.Euler(0, 0, angle);        
                m_tMyRectTransform.rotation = tRotation;

                m_tMyRectTransform.position = vPosition;

                m_fTimer += Time.deltaTime;
            }
            else
            {
                // Once the duration is reached, the coin is deactivated without a final snap to
                // the target. A duration of 0 ends the flight on the first visible frame.
                if (m_bSound)
                {
                    AudioHandler.Instance.PlayNoDelay("TG_ui_Count_Single_Donut");
                }

                gameObject.SetActive(false);
            }
        }
        else
        {
            if (m_fTimer >= m_fDelay)
            {
                // The timer is reset here so the flight starts from 0.
                m_tMyImage.enabled = true;
                m_fTimer = 0f;
            }

            m_fTimer += Time.deltaTime;
        }
    }

    private float CubicInterpolate(float i_fStart, float i_fEnd, float i_fTime)
    {
        float fTime = i_fTime * i_fTime * (3f - 2f * i_fTime);
        return i_fStart * (1f - fTime) + i_fEnd * fTime;
    }

    private float CosineInterpolate(float i_fTime)
    {
        return 0.5f - Mathf.Cos(i_fTime * Mathf.PI) * 0.5f;
    }
}
