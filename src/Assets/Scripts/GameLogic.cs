using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI; 
public class GameLogic : MonoBehaviour
{
	public GameObject CarScript;
	public GameObject Bar; 
	public GameObject Sphere;
	
	private float HowRotated = 0.0f;

	private float HowRotatedStart = 0.0f;
	private float ActualPosBar = 0.0f;

	public float LimitLeft = -0.4f;
	public float LimitRight = 0.4f;

	public float Speed = 100.0f;
	public float RotSpeed = 100.0f; 
	private float Turn = 0.0f;

	private bool GameOver = false; //to check if the game is over
	private float ThisSpeed = 0f;

	private bool pause = false; 

	//SCORE 
	public Text ScoreText;
	private int Score = 0; //how many pushes have it done
	public GameObject GameOverText; //event to end the game

	private float MouseStart = 0f;
	private float MouseCurrent = 0f;
	private float MouseMove = 0f;

	//GAME OVER STUFF
	public GameObject HighScoreText;
	private int HighScore = 0; //remember High Score, you never know
	public GameObject YourScoreText;
	public Text ScoreNum;
	public Text Best; //to show the best score
	public GameObject LeftLimitObj;
	public GameObject RightLimitObj;
	public Button RestartButton; 
	private float DifficultySpeed = 1.5f;
	private float g = 0.1f;

	// Use this for initialization
	void Start()
	{
		HowRotatedStart =  CarScript.transform.localRotation.eulerAngles.y;
		Score = 0;
	}

	public void Restart () //to restart the whole game, set variables back to what they are on start
	{
		Quaternion Rot = Quaternion.Euler(0, HowRotatedStart, 0);
		CarScript.transform.localRotation = Rot;
		Bar.transform.localPosition = new Vector3(0f, 0f, 0f);
		GameOver = false;                            
		GameOverText.SetActive(false);   
		RestartButton.gameObject.SetActive(false);
		DifficultySpeed = 1.0f;
		Speed = 100;
		Score =0;
		pause = false;
		Turn = 0f;
		HighScoreText.SetActive(false);
		YourScoreText.SetActive(false);
		ScoreNum.gameObject.SetActive(false);
	}

	public void ScoreUpdate() //Update score 
	{
		if(Score > HighScore)
		{
			
			HighScore = Score; 
			ScoreNum.text=HighScore.ToString();
			HighScoreText.SetActive(true); 
			ScoreNum.gameObject.SetActive(true);
			Best.text = HighScore.ToString();

		} else{
			ScoreNum.text = Score.ToString();
			YourScoreText.SetActive (true); 
			ScoreNum.gameObject.SetActive(true);
		}

	}

	void Update()
	{
		if(!pause)										// as long as the game is running
		{
			//Roulette
			Sphere.transform.Rotate(0, Time.deltaTime*-Speed, 0); //rotate the roulette

			//Get the rotation of the car
			HowRotated = CarScript.transform.localRotation.eulerAngles.y;

			//Figure out how far the bar should move 
			ActualPosBar = (HowRotatedStart - HowRotated)/100;

			//Move the bar 
			Bar.transform.localPosition = new Vector3(ActualPosBar, 0f,0f);

			if (Input.GetMouseButtonDown(0))
			{
				MouseStart = Input.mousePosition.x;
			}

			if(Input.GetMouseButton(0))
			{
				MouseCurrent = Input.mousePosition.x;

				MouseMove = (MouseStart - MouseCurrent) / Screen.width * 5.0f;

				Turn = MouseMove * RotSpeed;
			}
		
			//Rotate the camera and move the bar
			CarScript.transform.Rotate(0,Time.deltaTime*Turn,0);

			//Check if the car has reached the end of the game
			if(Bar.transform.localPosition.x <= LimitLeft ) 
			{
				GameOver = true;
			} else if(Bar.transform.localPosition.x >= LimitRight)
			{
				GameOver = true; 
			} 

			DifficultySpeed = DifficultySpeed + 0.15f;

			//the car is getting on the ball
			if(Bar.transform.localPosition.x > 0.3) //if the car is too much left
			{
				CarScript.transform.Rotate(0,-1*DifficultySpeed*Time.deltaTime*0.35f,0); //rotate the car left
				Score = Score + 1;
			}else if(Bar.transform.localPosition.x > 0.2){
				CarScript.transform.Rotate(0,-1*DifficultySpeed*Time.deltaTime*0.22f,0);
				Score = Score + 2;
			}else if(Bar.transform.localPosition.x > 0.1){
				CarScript.transform.Rotate(0,-1*DifficultySpeed*Time.deltaTime*0.15f,0);
				Score = Score + 3;
			}else if(Bar.transform.localPosition.x >= 0){
				CarScript.transform.Rotate(0,-1*DifficultySpeed*Time.deltaTime*0.1f,0);
				Score = Score + 4;
			}
		
			if(Bar.transform.localPosition.x < -0.3) //if the car is too much right
			{
				CarScript.transform.Rotate(0,1*DifficultySpeed*Time.deltaTime*0.35f,0); //rotate the car right
				Score = Score + 1;
			} else if(Bar.transform.localPosition.x < -0.2){
				CarScript.transform.Rotate(0,1*DifficultySpeed*Time.deltaTime*0.22f,0);
				Score = Score + 2;
			}else if(Bar.transform.localPosition.x < -0.1){
				CarScript.transform.Rotate(0,1*DifficultySpeed*Time.deltaTime*0.15f,0);
				Score = Score + 3; 
			}
			else if(Bar.transform.localPosition.x < 0){
				CarScript.transform.Rotate(0,1*DifficultySpeed*Time.deltaTime*0.1f,0);
				Score = Score + 4;
			}
			//UPDATE SCORE
			ScoreText.text = Score.ToString();

			//END THE GAME
			if(GameOver) //game over in general 
			{
				Speed = 0;
				pause = true;
				GameOverText.SetActive(true);
				RestartButton.gameObject.SetActive(true);
				ScoreUpdate(); 
			}
		}
	}
}
