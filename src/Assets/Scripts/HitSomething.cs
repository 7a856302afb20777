/*
 * Forwards trigger hits to TheLogic only while the game is neither over nor paused: obstacle tags
 * go to CollideWith with true, and passing a DonutsDoneBar adds one to the donut count and to both
 * donut mission counters.
 */
using UnityEngine;

public class HitSomething : MonoBehaviour
{
	public  GameObject logic_object;

	TheLogic            logicRef;

	void Start()
	{
		logicRef = logic_object.GetComponent<TheLogic>();
	}

	void OnTriggerEnter(Collider other)
	{
		if( !logicRef.bGameOver && !logicRef.bPaused )
		{
			if( other.gameObject.tag == "Donut" || 
			    other.gameObject.tag == "Granny" || 
			    other.gameObject.tag == "Baddy" || 
			    other.gameObject.tag == "Caravan" || 
			    other.gameObject.tag == "Barrel" )
			{
				logicRef.CollideWith( other.gameObject, true );
			}

			if( other.gameObject.tag == "DonutsDoneBar" )
			{
				logicRef.DonutsDone++;
				UI_Controller.Instance.IncrementMission( ESaveDataKeyMission.DonutsDone, 1 );
				UI_Controller.Instance.IncrementMission( ESaveDataKeyMission.TotalDonutsDone, 1 );
			}
		}
	}
}
