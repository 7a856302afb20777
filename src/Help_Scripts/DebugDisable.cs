/*
 * Turns off its GameObject whenever it is enabled in a non-debug build.
 */
using UnityEngine;

public class DebugDisable : MonoBehaviour {

	void OnEnable(){

		if(!Debug.isDebugBuild){
			gameObject.SetActive(false);
		}

	}

}
