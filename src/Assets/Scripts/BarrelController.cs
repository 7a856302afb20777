/*
 * Holds one public flag, bBarrelHit, for other components to set.
 */
using UnityEngine;

public class BarrelController : MonoBehaviour
{
    public bool bBarrelHit;
}
