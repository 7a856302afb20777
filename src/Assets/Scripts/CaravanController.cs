/*
 * Drives a caravan that is launched, bounces once on landing, then rolls forward until it reaches
 * the podium. Start pushes it with launchPower and finds TheLogic. While the caravan is above half
 * its height, Update leaves it to physics. The first ground touch snaps it down and bounces it,
 * and the next downward motion freezes it as kinematic. After that it translates forward unless
 * the game is over or paused. Trigger contacts are reported to TheLogic, and the podium contact
 * can end the round.
 */
using UnityEngine;

public class CaravanController : MonoBehaviour {
    /**References*/
    [Header("References")]
    private Rigidbody rigidBodyRef;

    /**Tweakables*/
    [Header("Tweakables")]
    [Tooltip("How fast the Caravan moves")]
    public float Speed = 1.0f;
    /// <summary>
    /// Forward force applied once in Start through GivePush, along the local z axis.
    /// </summary>
    public float launchPower = 200f;

    /// <summary>
    /// Assigned in Start by searching the scene, or by Init.
    /// </summary>
    private TheLogic logicRef;

    /// <summary>
    /// Set by CheckDist when it zeroes the horizontal velocity near the centre.
    /// </summary>
    public bool bStartForceCancelled = false;

    /// <summary>
    /// Force handed to DoBounce on first ground contact: local y upward, local z forward.
    /// </summary>
    public float bouncePowerY;
    public float bouncePowerZ;

    /// <summary>
    /// Tells Update whether the landing bounce already happened, separating the first ground
    /// contact from the later one.
    /// </summary>
    public bool bHadFirstGroundTouch = false;
    public bool bIsBouncing = false;
    
    public FTUEController           ftueCont;

	// Use this for initialization
	void Start () 
    {
        rigidBodyRef = GetComponent<Rigidbody>();
        GivePush(launchPower);
        logicRef = (TheLogic)FindObjectOfType(typeof(TheLogic));
    }

    public void Init( TheLogic game_Logic )
    {
        logicRef = game_Logic;
    }

    /// <summary>
    /// Latches on the first podium contact; after that, every trigger event is ignored, including
    /// donut and granny hits.
    /// </summary>
    public bool bHit = false;
    void OnTriggerEnter(Collider other)
    {
        if (bHit == false)
        {
            //If it collided with the podium
            if (other.gameObject.tag == "Podium")
            {
                bHit = true;
                //If win isn't prevented
                if (!logicRef.bPreventCaravanVictory)
                {
                    // With victory allowed and no skid, the collision also starts the mid-game
                    // game over; while skidding, it only collides.
                    if (!logicRef.bSkidding)
                    {
                        //Collide
                        logicRef.CollideWith(gameObject, false);
                        logicRef.TriggerMiddleGameOver();
                    }
                    else
                    {
                        logicRef.CollideWith(gameObject, false);
                    }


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
        
    }

    public void GivePush(float amount)
    {
        if (rigidBodyRef != null)
        {
            rigidBodyRef.AddRelativeForce(0, 0, amount);
        }
    }

    void DoBounce(float y, float z)
    {
        if (rigidBodyRef != null)
        {
            rigidBodyRef.AddRelativeForce(0, y, z);
            bHadFirstGroundTouch = true;
            bIsBouncing = true;
        }
        else
        {
            // Caches the Rigidbody when it was not yet assigned, then retries the bounce.
            rigidBodyRef = GetComponent<Rigidbody>();
            DoBounce(y, z);
        }
    }

    void CheckDist()
    {
        // The centre is raised to the caravan's own height, so the distance is measured
        // horizontally only.
        Vector3 centre = new Vector3(logicRef.CentrePoint.gameObject.transform.position.x, gameObject.transform.position.y, logicRef.CentrePoint.gameObject.transform.position.z);
        float fDist = Vector3.Distance(gameObject.transform.position, centre);

        // The threshold is half of (driveable x scale + 2) plus half the caravan's z scale.
        // Example: scale 10 and depth 2 give 6 + 1 = 7.
        if (fDist <= (logicRef.DriveableArea.transform.localScale.x + 2) / 2 + (gameObject.transform.localScale.z / 2))
        {
            rigidBodyRef.velocity = new Vector3(0, rigidBodyRef.velocity.y, 0);
            bStartForceCancelled = true;
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Half the y scale is treated as resting height; above it the caravan is left to physics.
        if (gameObject.transform.position.y > (gameObject.transform.localScale.y / 2))
        {
        }

	    //If we're below the ground
        else if (bHadFirstGroundTouch == false)
        {
            //Set the y velocity to zero
            rigidBodyRef.velocity = Vector3.zero;

            //Position...
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, (gameObject.transform.localScale.y / 2), gameObject.transform.position.z);

            //bounce
            DoBounce( bouncePowerY, bouncePowerZ );
        }
        else
        {
            // After the bounce, the first downward frame at rest height stops the body, makes it
            // kinematic and snaps it down. Being kinematic then keeps this branch from running
            // again.
            if(rigidBodyRef.isKinematic == false && rigidBodyRef.velocity.y < 0.0f)
            { 
            //Set the y velocity to zero
            rigidBodyRef.velocity = Vector3.zero;
            //freeze y movement so the bouncin stops
            rigidBodyRef.isKinematic = true;
            rigidBodyRef.useGravity = false;

            //Position...
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, (gameObject.transform.localScale.y / 2), gameObject.transform.position.z);
            }
            //Translate forward
            else if(logicRef.bGameOver == false && logicRef.bPaused == false )
            {
	            // Moves along its own forward axis at Speed units per second.
	            gameObject.transform.Translate(Vector3.forward * Time.deltaTime * Speed, Space.Self);
            }
        
        }

        // Keeps the tutorial's caravan label following the caravan when one is assigned.
        if(ftueCont != null )
        {
            ftueCont.UpdateCaravanLabelPos( gameObject.transform.position );
        }
	}
}
