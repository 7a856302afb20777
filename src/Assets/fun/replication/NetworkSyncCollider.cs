/*
 * An empty Unity component; attaching it to a GameObject changes no behaviour.
 */
using UnityEngine;

public class NetworkSyncCollider : MonoBehaviour
{
}
