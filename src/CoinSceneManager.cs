using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class CoinSceneManager : MonoBehaviour {

	string prizeToWin;  
	public Text outPrize;
	public Text result;
	public Text gameStats;
	public Text matchInfo;
	public Text roundResult;
	public Text playerDealer;
	public Image headsImage;
	public Image tailImage;
	public GameObject headsButton;
	public GameObject tailsButton;
	public GameObject playagain;
	public Button returnToMaze;
	public Text returnToMazeText;
	public AudioClip normalclip;
	public AudioClip winclip;
	public AudioClip loseclip;
	public AudioSource camaudio;
	bool canMute = true;
	public int maxToWin;
	int needToWin;
	int dealerWins;
	int playerWins;
	bool challengeResult; // good is true

	public Camera mcamera;
	AudioSource mainListener;
	public Toggle soundToggle;

	// Use this for initialization
	void Start () {

		//check to see if we are in a challenge or or trying to win a prize

		prizeToWin =  ApplicationModel.currentprize;
		// The replay button is shown again only when a match ends outside the maze game.
		playagain.SetActive(false);
		//random if we did not get prize
		if (prizeToWin == string.Empty) 
		{ 
			// No prize was passed in, so pick one digit at random. The "0" format rounds the
			// float, giving "0" to "9".
			prizeToWin = Random.Range(0f,9f).ToString("0");
		}
		//hide the winning prize if did not come from maze challenge
		outPrize.text = "Win Prize " + prizeToWin;
		// Only a challenge entered from a maze room shows what is at stake. Otherwise the label is
		// cleared.
		if (ApplicationModel.inchallenge)
		{
			outPrize.text = "Win Prize " + prizeToWin;
		} 
		else
		{
			outPrize.text = string.Empty;
		}
		
		//hide return to maze button and interaction until game is over
		returnToMaze.GetComponent<CanvasGroup>().alpha = 0F;
		//turn off raycast to we have no problem with sound toggle button
		returnToMaze.enabled = false;
		//set interactivity interactivity false
		returnToMaze.interactable = false;
		// This label matches the scene ReturntoMaze will load, since both depend on inmazegame.
		if(!ApplicationModel.inmazegame)
		{
			returnToMazeText.text = "Main Menu";
		}
		else
		{
			returnToMazeText.text = "Return To Maze";
		}
		//set coin round to a random odd number of games
		maxToWin = (int)Random.Range(0f,5f) * 2 + 1;
		// Truncating to 0–4 keeps the match length odd, so there is no tie. Best of 5 gives
		// needToWin = 5/2 + 1 = 3.
		matchInfo.text = "Best of " + maxToWin.ToString();
		//calculate how many rounds will make one of use a winner
		needToWin = (maxToWin / 2) + 1;
		//set our starting game stats
		gameStats.text = "0 of " + needToWin.ToString();

		//play music if toggle says so
		mainListener = mcamera.GetComponent<AudioSource>();
		// The sound setting carries over between scenes through ApplicationModel.soundonoff.
		soundToggle.isOn = ApplicationModel.soundonoff;
		canMute = soundToggle.isOn;
		camaudio.clip = normalclip;
		mainListener.mute = !soundToggle.isOn;
		if (!mainListener.mute)
		{
			camaudio.Play();
		}
		
	}
	public void playcsagain()
	{
		playagain.SetActive(false);
		headsButton.SetActive(true);
		tailsButton.SetActive(true);
		result.text = string.Empty;

		//hide return to maze button and interactionnuntil game is over
		returnToMaze.GetComponent<CanvasGroup>().alpha = 0F;
		//turn off raycast to we have no problem with sound toggle button
		returnToMaze.enabled = false;
		//set interactivity interactivity false
		returnToMaze.interactable = false;
		//set coin round to a random odd number of games
		maxToWin = (int)Random.Range(0f,5f) * 2 + 1;
		matchInfo.text = "Best of " + maxToWin.ToString();
		//calculate how many rounds will make one of use a winner
		needToWin = (maxToWin / 2) + 1;
		//set our starting game stats
		gameStats.text = "0 of " + needToWin.ToString();

		// The counters must be cleared before the texts below are rebuilt from them.
		playerWins = 0;
		dealerWins = 0;
		gameStats.text = playerWins.ToString() + " of " + needToWin.ToString();
		playerDealer.text = playerWins.ToString()+ " Player  " + dealerWins.ToString() + " Dealer";
		camaudio.clip = normalclip;
		mainListener.mute = !soundToggle.isOn;
		if (!mainListener.mute)
		{
			camaudio.Play();
		}
	}
	// Update is called once per frame
	void Update () {

	}

	public void PlayerHeads()
	{
		FlipCoin("Heads");
	}
	public void PlayerTails()
	{
		FlipCoin("Tails");
	}

	public void ReturntoMaze()
	{
		string returnSceneName;
		if (ApplicationModel.inmazegame)
		{
			returnSceneName = "MazeGame";
		}
		else
		{
			returnSceneName = "MainMenu";
		}
		SceneManager.LoadScene(returnSceneName);
	}

	void FlipCoin(string playerchose)
	{
		// Flip returns true for tails. The player takes the round when the call matches; otherwise
		// the dealer does.
		bool flippedTails = Flip();

		//test to see if you have won the round
		if( (flippedTails) && playerchose == "Tails")
		{
			playerWins++;
		}
		else if (!(flippedTails) && playerchose == "Heads")
		{
			playerWins++;
		}
		else
		{
			dealerWins++;
		}
		gameStats.text = playerWins.ToString() + " of " + needToWin.ToString();
		playerDealer.text = playerWins.ToString()+ " Player  " + dealerWins.ToString() + " Dealer";
		roundResult.text = " Tails ";
		if ( !(flippedTails) ) 
		{
			roundResult.text = " Heads ";
		}
		//check player win/loss status
		//win if greater than half of matches
		if (playerWins >= needToWin)
		{
			camaudio.clip = winclip;
			mainListener.mute = !soundToggle.isOn;
			if (!mainListener.mute)
			{
				camaudio.Play();
			}
			// gameOver hides both coin buttons, so no later round can also push the dealer to
			// needToWin.
			gameOver("win");
		}
		//lose if dealer wins half the matches
		if (dealerWins >= needToWin)
		{
			camaudio.clip = loseclip;
			mainListener.mute = !soundToggle.isOn;
			if (!mainListener.mute)
			{
				camaudio.Play();
			}
			gameOver("Lose");
		}
	}

	/// <summary>
	/// matchResult is "win" or "Lose", and the prize check below compares against "Lose" exactly.
	/// </summary>
	void gameOver(string matchResult)
	{
		//hide heads and tails buttons
		headsButton.SetActive(false);
		tailsButton.SetActive(false);
		//victory!
		result.text = "You " + matchResult;
		//turn on return to maze button and set it to be interactive
		returnToMaze.GetComponent<CanvasGroup>().alpha = 1F;
		//turn on raycast to we have no problem with sound toggle button
		returnToMaze.enabled = true;
		//set interactivity interactivity true
		returnToMaze.interactable = true;

		if(!ApplicationModel.inmazegame)
		{
			playagain.SetActive(true);
			returnToMazeText.text = "Main Menu";
		}


		// prizesWon is one concatenated string, so a prize is found by substring search. It is
		// appended only once, only on a win, and only in the maze game.
		if (ApplicationModel.prizesWon.IndexOf(prizeToWin) == -1)
		{
			//player did not win prizes
			if  ( matchResult != "Lose" && ApplicationModel.inmazegame)
			{
				//and if there has not been a lost aleady, then won prize
				ApplicationModel.prizesWon = ApplicationModel.prizesWon + prizeToWin;
			}
		}
	}
	// play sound toggle as public so we can access it from button
	// https://forum.unity.com/threads/toggling-audio-sound-on-off-in-unity-game.621662/
	public void ToggleSound()
	{
		// canMute starts from the saved sound flag, so each press flips the sound that is on now.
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
	// headsImage for heads, tailsImage for tails
	bool  Flip ()
	{
		// Values above 0.5 are heads and return false. Callers treat true as tails.
		var testcoin = Random.value > 0.5f;
		if (testcoin)
		{
		// Heads
			tailImage.enabled = false;
			headsImage.enabled = true;
			return false;
		}
		else
		{
			// Tails
			headsImage.enabled = false;
			tailImage.enabled = true;
			return true;
		}
	}
}
