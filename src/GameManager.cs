/*
 * Runs the maze scene and keeps the maze, answer, timer and prize state in ApplicationModel, so it
 * survives trips to challenge scenes. Start loads the sound setting, then calls SetupGame for a
 * new maze or RefreshGame for a kept one. It then starts BeginGame, which generates or reuses the
 * maze and places a new player. Update counts the clock down only while a finished maze exists,
 * and loads the game-over scene once time runs out. takeChallenge saves the remaining time and the
 * room's prize, then loads that room's challenge scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour 
{
	/// <summary>
	/// Set in Awake. takeChallenge reads currentTime through this static field instead of through
	/// the instance it was called on.
	/// </summary>
	public static GameManager gm;

	public Maze mazePrefab;
	public Player playerPrefab;
	[SerializeField] public string levelAfterVictory;
	[SerializeField] public string levelAfterGameOver;
	[SerializeField] public GameObject solveButton;
	[SerializeField] public UnityEngine.UI.Button takeChallengeBtn;
	[SerializeField] public GameObject challengeStreamingMessage;

	private Maze mazeInstance;
	private Player playerInstance;
    public int score = 0;
    public Text UIScore; 
    public Text UIAnswer;
    public Text UITime;
    public Text UIRooms;
	public Text UIRoomPrize;
	public Text [] UIFormulaParts;
	public Text UIprizeswon;
	public Text UImazePrizes;
	public int startLives;
	public Toggle soundToggle;

	public float startTime = 100f;
	public float currentTime;
	bool canMute = true;

	public Camera mcamera;

	AudioSource mainListener;

	private void Awake()
	{
		// Only the first instance is stored, so a later GameManager leaves gm pointing at the
		// earlier one.
		if (gm == null)
		{
			gm = GetComponent<GameManager>();
		}
	}
	void Start () 
	{
		
		mainListener = mcamera.GetComponent<AudioSource>();
		soundToggle.isOn = ApplicationModel.soundonoff;
		// canMute starts from the saved flag, so the first ToggleSound press flips whatever sound
		// state is actually showing.
		canMute = soundToggle.isOn;
		mainListener.mute = !soundToggle.isOn;
		takeChallengeBtn.interactable = false;
		ApplicationModel.inroom = false;
		challengeStreamingMessage.SetActive(true);

		ApplicationModel.inmazegame = true;
		Debug.LogWarning("In Start Scene1");
		solveButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
		// The solve button stays disabled until at least one prize part has been added to
		// prizesWon.
		if (ApplicationModel.prizesWon == string.Empty)
		{
			solveButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
		}
		else
		{
			UIprizeswon.text = "Parts Acquired: " + ApplicationModel.prizesWon;
		}

		// A maze kept in ApplicationModel is reused: RefreshGame, not SetupGame, puts back its clock.
		if (ApplicationModel.keepMazeInstance == null)
		{
			SetupGame();
		}
		else
		{
			RefreshGame();
		}
		// BeginGame is a coroutine because Generate yields across frames while it builds the maze.
		StartCoroutine(BeginGame());
	}

	void Update()
    {	
        if(Input.GetKeyDown(KeyCode.Space))
        {
            RestartGame();
        }
        // The clock stands still while the maze is being generated and only starts counting once
        // Maze.mz reports it has finished building.
        if (Maze.mz != null && !Maze.mz.isbuilding)
        {        
            currentTime -= Time.deltaTime;
            if(currentTime < 0)
            {
                EndGame();
            }
            else{UITime.text = "Time: " + OutTime(currentTime);}
            UIRooms.text = "Rooms " + Maze.mz.rooms.Count.ToString();
        }
	}

	private IEnumerator BeginGame()
	{
		Camera.main.clearFlags = CameraClearFlags.Skybox;
		Camera.main.rect = new Rect(0f, 0f, 1f, 1f);

		if (ApplicationModel.keepMazeInstance == null)
		{

			mazeInstance = Instantiate(mazePrefab);
			
			// Waits until generation is complete before storing the maze, so a kept maze is always
			// a finished one.
			yield return StartCoroutine(mazeInstance.Generate());
			ApplicationModel.keepMazeInstance = mazeInstance;
		}
		else
		{
			mazeInstance = ApplicationModel.keepMazeInstance;
		}
		// A new player is created even when the maze is reused, and it is placed in a random cell.
		playerInstance = Instantiate(playerPrefab);
		
		playerInstance.SetLocation(mazeInstance.GetCell(mazeInstance.RandomCoordinates));

		Camera.main.clearFlags = CameraClearFlags.Depth;
	}

    void RestartGame()
    {
        // Stops any generation still running before its maze object is destroyed.
        StopAllCoroutines();
        Destroy(mazeInstance.gameObject);
		// Clearing the kept maze makes BeginGame build a new one. SetupGame still reuses any
		// nonzero saved answer and time.
		ApplicationModel.keepMazeInstance = null;
        if (playerInstance != null)
		{
			Destroy(playerInstance.gameObject);
		}
        SetupGame();
        StartCoroutine(BeginGame());
    }

    void EndGame()
    {
        SceneManager.LoadScene(levelAfterGameOver);
    }

	void SetupGame()
	{
		float localAnswer = ApplicationModel.mazeAnswer;
        currentTime = startTime;

		// need new answer for new game
		if (ApplicationModel.mazeAnswer == 0)
		{
        	// Gives a float between 2 and 256 that is shown rounded by the "0" format, so 37.6 is
        	// displayed as 38.
        	localAnswer = Random.Range(2f,256f);
			//retore global variables for challenges to use
			ApplicationModel.mazeAnswer = localAnswer;
		}
		//restore time if we len maze before challenge
		if (ApplicationModel.mazeCurrentTime != 0)
		{
			// A nonzero saved time means takeChallenge stored the clock before a challenge, so the
			// countdown resumes from that value.
			currentTime = ApplicationModel.mazeCurrentTime;
		}
		//display prizesWon
		UImazePrizes.text = "Maze Formula Parts " + string.Empty;
		for ( int i = 0; i < UIFormulaParts.Length; i++)
		{
			UIFormulaParts[i].text = " ";
		}

		// Shows startTime, not currentTime, until Update replaces it with the formatted countdown.
		UITime.text = "Time " + startTime.ToString();
		UIAnswer.text = "Answer " + localAnswer.ToString("0");
		if (Maze.mz != null)
		{
			UIRooms.text = "Rooms " + Maze.mz.rooms.Count.ToString();	
		}
		UIScore.text = "Score " + score.ToString();
	}

	void RefreshGame()
	{
		float localAnswer = ApplicationModel.mazeAnswer;
        // Restores the clock saved before the challenge. The label below still shows startTime
        // until Update overwrites it.
        currentTime = ApplicationModel.mazeCurrentTime;
		UITime.text = "Time " + startTime.ToString();
		UIAnswer.text = "Answer " + localAnswer.ToString("0");
	}

    public void LevelComplete()
    {
	}

    public void ResetGame()
    {
    }

	public void AddPoints(int x)
	{
	}
	//https://forum.unity.com/threads/making-clock-30-seconds-flip-flowing-around-9-to-0-and-forth.176991/
	public string OutTime(float intime)
    {
        string humanTime;
        
        // Worked example: 125.7 seconds gives minutes 2 and seconds floor(5.7) = 5, which prints
        // as "02:05". Minutes of 100 or more print with all their digits.
        int minutes = (Mathf.FloorToInt(intime /60));
        int seconds = Mathf.FloorToInt(intime - (minutes * 60));
        if (minutes <10){humanTime = "0" + minutes.ToString();}
        else {humanTime = minutes.ToString();}
        humanTime = humanTime + ":";
        if (seconds <10){humanTime += "0" + seconds.ToString();}
        else {humanTime += seconds.ToString();}
        
        return humanTime;
    }

	// https://forum.unity.com/threads/toggling-audio-sound-on-off-in-unity-game.621662/
	public void ToggleSound()
	{
		if (canMute == true)
		{
			canMute = false;
			mainListener.mute = true;
			ApplicationModel.soundonoff = false;
		}
		else
		{
			canMute = true;
			mainListener.mute = false;
			ApplicationModel.soundonoff = true;
		}
		
	}
	public void takeChallenge(int roomNumber)
	{
		Debug.LogWarning("Take challenge Room Number " + roomNumber.ToString());
		//save time
        ApplicationModel.mazeCurrentTime = gm.currentTime;
		// The prize is passed through currentprize, which the coin scene's Start reads.
		// inchallenge, set below, makes that scene display the prize.
		ApplicationModel.currentprize = Maze.mz.rooms[roomNumber].settings.prize;
		string localChallengeScene = Maze.mz.rooms[roomNumber].settings.challengeSceneName;
		
		ApplicationModel.inchallenge = true;
		SceneManager.LoadScene(localChallengeScene);
	}

public void setupchallenge()
{
	// The room is read from ApplicationModel instead of being passed in, so this method can be
	// wired to a button that takes no arguments.
	int localRoomNumber = ApplicationModel.currentRoominMaze;
	takeChallenge(localRoomNumber);
}

	public void provideFormula()
	{
    Debug.LogWarning("HERE ready to provide formula");
    //inchallenge allows use to return to this room when we come back
	ApplicationModel.inchallenge = false;
		SceneManager.LoadScene("formulaSolveScene");
	}
}
