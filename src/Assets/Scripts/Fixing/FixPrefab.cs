/*
 * Logs an error saying prefab fixing works only in the editor.
 */
using UnityEngine;

public class FixPrefab : MonoBehaviour
{
    public void DoFixPrefab()
    {
        Debug.LogError("Fixing prefabs only in editor");
    }
}
