using UnityEngine;

public class DonutFire : MonoBehaviour {
	
	public bool bCollided = false;
	
	[Tooltip("How high before the Donut is rotation is reset")]
	[Header ("Tweakables")]
	public float fireHeight = 6; //how high does the donut go before it falls?
	public int donutBaseValue = 1; //how many points does this donut gives when it hits something?
	
	Rigidbody rigidBodyRef;
	bool bPeaked = false; //if this is true, the donut is currently falling
	bool bSpawnInSky;
	GameObject MyShadow;

	Vector3 OriginalShadScale;
	float t = 0; //val to lerp the shadows

	// Use this for initialization
	void Start () {
		rigidBodyRef = GetComponent<Rigidbody>();
		MyShadow = gameObject.transform.FindChild("dShadow").gameObject; //need to find the child since this object has mutliple children shapes
		OriginalShadScale = MyShadow.transform.localScale;
	}
	
	void Update () {
		if(!bSpawnInSky){ //if donuts shoot out of the sky, set them to be peaked already
			if(gameObject.transform.position.y < fireHeight && bPeaked == false){ //force the donut to peak at the fire height, then ensure the rotation is fixed/reset
				rigidBodyRef.AddRelativeForce( 0, 300f, 0); 
			} else
			{
				gameObject.transform.rotation = Quaternion.identity;
				bPeaked = true;
			}
		}
		else
		{
			bPeaked = true;
		}

		t = (gameObject.transform.position.y /30); //this /30 is to make the lerping sharper, since it used to use the entire position of the donut
		MyShadow.transform.localScale = Vector3.Lerp(OriginalShadScale, OriginalShadScale / 2, t);

		if(gameObject.transform.position.y <= 0 && !rigidBodyRef.isKinematic)//if the object is on the floor, set it to kinematic, reset its velocity, drop gravity, and reset its position on the y-axis
		{
			rigidBodyRef.velocity = Vector3.zero;
			rigidBodyRef.isKinematic = true;
			rigidBodyRef.useGravity = false;

			gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0, gameObject.transform.position.z);
		}


	}
}
