/*
 * An empty Unity component that adds no fields, callbacks or per-frame behaviour.
 */
using UnityEngine;

public class NetworkSyncAnimation : MonoBehaviour
{
}
