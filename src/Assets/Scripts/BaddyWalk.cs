using UnityEngine;

public class BaddyWalk : MonoBehaviour {

    /**References*/
    [Header("References")]
    //The game logic
    [Tooltip("Reference to our game logic script")]
    public TheLogic logicRef;
    private Rigidbody rigidBodyRef;

    /**Tweakables*/
    [Header("Tweakables")]
    [Tooltip("How fast the Baddy moves")]
    public float Speed = 1.0f;

	// Use this for initialization
	void Start () {
        rigidBodyRef = GetComponent<Rigidbody>();
	}

    void OnTriggerEnter(Collider other)
    {
        //If it collided with the podium
        if (other.gameObject.tag == "Podium")
        {
            //If win isn't prevented
            if (!logicRef.bPreventCaravanVictory)
            {
                //GameOver
                logicRef.bGameOver = true;
                logicRef.GOreason = "Robber";
                logicRef.GameOverFunc();
            }
            else
            {
                //Still collide with it though
                logicRef.CollideWith(gameObject, false);
            }
        }

        //If it collided with the donut or the granny
        if (other.gameObject.tag == "Donut" || other.gameObject.tag == "Granny")
        {
            //Collide with that object
            logicRef.CollideWith(other.gameObject, false);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        //If the game isn't over, and the game isn't paused
        if (logicRef.bGameOver == false && logicRef.bPaused == false)
        {
            //If we're below the ground
            if (gameObject.transform.position.y < 0f)
            {
                //Set the y velocity to zero
                rigidBodyRef.velocity = Vector3.zero;

                //Position...
                gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0f, gameObject.transform.position.z);
            }

            //Translate down the x-Axis
            gameObject.transform.Translate(Vector3.left * Time.deltaTime * Speed, Space.World);
        }
	}
}
