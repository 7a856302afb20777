/*
 * Follows the parent's x and z at a fixed height of 0.15, while keeping the world rotation it had
 * at start.
 */
using UnityEngine;

public class Shadow : MonoBehaviour
{
	Quaternion iniRot;

	void Start ()
	{
		iniRot = transform.rotation;
	}

	void Update ()
	{
		gameObject.transform.position = new Vector3 (gameObject.transform.parent.position.x, 0.15f, gameObject.transform.parent.position.z);
		gameObject.transform.rotation = Quaternion.identity;
	}

	void LateUpdate ()
	{
		// Runs after Update each frame and replaces its identity rotation, so the start rotation
		// is what renders.
		transform.rotation = iniRot;
	}
}
