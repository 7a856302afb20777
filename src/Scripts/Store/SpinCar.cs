/*
 * Spins the object about its local Y axis at Speed degrees per second, in the negative direction.
 */
using UnityEngine;

public class SpinCar : MonoBehaviour
{
	public float Speed = 100;


	void Start ()
	{

	
	}

	void Update ()
	{
		transform.Rotate(0,(Time.deltaTime)*-Speed,0);

	}
}
