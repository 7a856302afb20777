using UnityEngine;
using UnityEngine.UI;


public class CreditsScript : MonoBehaviour {

	public string[] Names;
	public string[] Positions;
	public Text TheCredits;
	public GameObject MyParent;
	bool RollCredits = false;
	float ScrollSpeed = 0.5f;


	// Use this for initialization
	void Start () {
		for(int i = 0; i < Names.Length; i++){
		}
	}

	public void OpenCredits()
	{
	}

	
	// Update is called once per frame
	void Update () {
		if(RollCredits){
		}

		if(TheCredits.rectTransform.position.y > 1000){
		}
	}
}
