/*
 * Walks a granny along its local x axis while the game runs, and removes it once it is more than
 * 25 units from the world origin in the horizontal plane. Removal goes through
 * TheLogic.CollideWith with false, the same call made when it touches a donut or another granny.
 * Once its particle system starts playing, it stops walking.
 */
using UnityEngine;

public class GrannyWalk : MonoBehaviour
{
	[Header("References")]
	[Tooltip("Reference to our game logic script")]
	public TheLogic logicRef;
	private ParticleSystem particleRef;
	private Rigidbody rigidBodyRef;

	[Header("Flags")]
	public bool GrannyHit;

	[Header("Tweakables")]
	[Tooltip("How fast the Gran moves")]
	public float Speed = 1.0f;
	[Tooltip("The amount of time upon reaching the edge of the gameplay area that the meshes are made invisible")]
	[Header("Timers")]
	public float              visibleDelay = 0.2f;
	[Tooltip("The amount of time upon reaching the edge of the gameplay area that the GameObject is destroyed")]
	public float              destroyDelay = 0.8f;
	private float             currDelay;
	
	private bool				bMeshVisible = true;

	void Start()
	{
		rigidBodyRef = this.GetComponent<Rigidbody> ();
		particleRef = this.gameObject.GetComponentInChildren<ParticleSystem> ();
	}

	//On hit detection of the Gran, let the GameMaster handle what to do
	void OnTriggerEnter(Collider other)
	{
		if( other.gameObject.tag == "Donut" || other.gameObject.tag == "Granny")
		{
			logicRef.CollideWith( other.gameObject, false );
		}
	}
	
	void Update()
	{
		if( !logicRef.bGameOver && !logicRef.bPaused )
		{
			if( particleRef == null || !particleRef.isPlaying )
			{
				// A granny that has dropped below ground is put back at y = 0 and its rigidbody
				// velocity is cleared.
				if( this.gameObject.transform.position.y < 0.0f )
				{
					rigidBodyRef.velocity = Vector3.zero;
					this.gameObject.transform.position = new Vector3( this.gameObject.transform.position.x, 0.0f, this.gameObject.transform.position.z );
				}

				this.gameObject.transform.Translate(new Vector3(1, 0, 0) * Time.deltaTime * Speed); //Constant movement throuught the game
			}
			
			// Horizontal distance from the origin; for example, x = 20 and z = 16 give sqrt(656) ≈
			// 25.6, which is past the limit.
			if(Mathf.Sqrt((this.gameObject.transform.position.x * this.gameObject.transform.position.x) + (this.gameObject.transform.position.z * this.gameObject.transform.position.z)) > 25)
			{
				if(particleRef != null)
				{
					if(!particleRef.isPlaying)
					{	
						particleRef.Play();// Turn on the glitter
					}
					
					// currDelay grows only while the granny is outside the limit. After
					// visibleDelay (0.2 s), every child MeshRenderer is disabled once. After
					// destroyDelay (0.8 s), CollideWith is called.
					currDelay += Time.deltaTime;
					
					if(currDelay > visibleDelay)
					{
						if(bMeshVisible)
						{
							for(int i = 0; i < this.gameObject.GetComponentsInChildren<MeshRenderer>().Length; i++)// Make the mesh invisible
							{
								this.gameObject.GetComponentsInChildren<MeshRenderer>()[i].enabled = false;
								
								if(i == this.gameObject.GetComponentsInChildren<MeshRenderer>().Length - 1)
								{
									bMeshVisible = false;
								}
							}
						}
						
						if( currDelay > destroyDelay )
						{
							logicRef.CollideWith( this.gameObject, false );
						}
					}
				}
				else
				{
					Debug.Log("Particle reference not set, destroying Gran.");
					logicRef.CollideWith( this.gameObject, false );
				}
			}
		}
	}
}
