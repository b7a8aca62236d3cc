/*
 * Runs a timed puzzle on a 27-cell grid played as three layers of nine. Picking a cell draws a
 * random target number and enables a random set of digit and operator keys, and the player types a
 * formula that must evaluate to that target. Scoring marks the cell O on a match or X otherwise.
 * GridEvaluate then looks for three equal marks on a line running through all three layers and
 * records a win, loss or draw through PlayerPrefManager2. Update drives the countdown and maps
 * keyboard keys onto the same handlers the UI buttons call, with currentbutton, lastop and the
 * Formula text carrying state from picking to typing to scoring.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Xml.XPath;




using System.IO;
public class FormulaSolverTMG : MonoBehaviour 
{
	public Text UITime;
	public Text Answer;
	public Text Formula;
	public Text gameResult;
	public Text enteredAnswer;
	public GameObject[] numericopkeys;
	public Button[] gridbuttons;
	/// <summary>
	/// Zero-based index into gridbuttons of the cell whose formula is being built; EvaluateFormula
	/// marks this cell, and GridEvaluate uses its layer to decide which cells are blocked next.
	/// </summary>
	private int currentbutton; 
	public GameObject finalGameOver;
	public GameObject retrybutton;
	public GameObject playagain;
	public Text outPrize;
	public Button equals;
    public Button del;
	private int myanswer;
	private int outtotal;
	private string prizeToWin;
	private string answerpart;
	public float currentTime;
	public AudioClip normalclip;
	public AudioClip winclip;
	public AudioClip loseclip;
	public AudioSource camaudio;
	public Sprite[] osymbol;
	public Sprite[] xsymbol;
	public Sprite	blank;
	public Sprite	prohibited;

	public Text  playername;
	public Text  winstext;
	public Text  losstext;
	public Text  bestTime;
    public Text points;


	/// <summary>
	/// Player slot and level, used as keys for every PlayerPrefManager2 read and write in this
	/// class.
	/// </summary>
	private int playernum = 1;
	private int gamelevel = 3;

	
	/// <summary>
	/// Set by outop to the last operator typed. assignAnswertoButton resets it to a single space,
	/// and EvaluateFormula scores only while it differs from that space or the time has run out.
	/// </summary>
	private string lastop ;
	private bool shifted;
	private bool gameover;
	/// <summary>
	/// Target value for the current cell; it is compared with the formula result after both are
	/// formatted with "0".
	/// </summary>
	private float inmazeAnswer;
	private string keystouse;
	/// <summary>
	/// Index into osymbol and xsymbol. Each of the four stored symbol codes in Start selects 0 to
	/// 3, and an unmatched code keeps 0.
	/// </summary>
	private int symbolindex;
	private string xoroout;

	public Camera mcamera;
	private AudioSource mainListener;
	public Toggle soundToggle;
	private string mazeAnswerText = "Maze Answer:  ";
	private string yourAnswerText = "Your Answer:  ";

	private bool canMute = true;

	/// <summary>
	/// Pool of digit-key counts; showNumericKeypad picks one entry at random per cell. Start
	/// overwrites every entry from the player's stored limit.
	/// </summary>
	private int[] maxnums = new int[] {4, 5, 6, 4, 5,
		6, 6, 5, 4, 5,
		4, 5, 4, 5, 4,
		5, 4, 5, 4, 6,
		6, 4, 5, 6, 5,
		4, 5};
	/// <summary>
	/// Pool of operator-key counts, used the same way as maxnums and also rebuilt in Start.
	/// </summary>
	private int[] maxops = new int[] {1, 2, 3, 2, 1,
		1, 2, 4, 2, 2,
		3, 1, 4, 3, 1,
		4, 1, 2, 1, 3,
		2, 3, 2, 1, 2,
		3, 4};


	private int playerMaxNums ;
	private int playerMaxOps ;
	/// <summary>
	/// Tag of the last picked cell, such as "G5"; retrybuttonproc uses it to clear and re-pick that
	/// cell.
	/// </summary>
	private string lastbuttontag;
	/// <summary>
	/// Each character must match the tag of a keypad button; showNumericKeypad maps "/" to the
	/// "Divide" tag.
	/// </summary>
	public string defaultKeysList = "0123456789";
	public string defaultoplist = "+-/X";
	public float startTime = 100f;

	void Start () 
	{
		playerMaxNums = PlayerPrefManager2.GetNumNums(playernum, gamelevel);
		Debug.LogWarning("Player Max Nums " + playerMaxNums);
		// Every entry starts at 4. Even indices become 5 unless the limit is 4, and with a limit
		// of 6 the other multiples of three become 6. With a limit of 6, index 0 gives 5, index 3
		// gives 6 and index 1 gives 4.
		for (int i = 0; i <maxnums.Length; i++)
		{
			maxnums[i] = 4;
			if ((i%3) == 0 && (playerMaxNums == 6))
			{
				maxnums[i] = playerMaxNums;
			}
			if ((i%2) == 0 && playerMaxNums != 4)
			{
				maxnums[i] = 5;
			}
		}
		
		
		playerMaxOps = PlayerPrefManager2.GetNumOperators(playernum, gamelevel);
		Debug.LogWarning("Player Prefs  " + playerMaxOps);
		
		// Later rules override earlier ones. With a stored limit of 4, index 0 ends at 4 (3, then
		// 4), index 6 at 3, index 8 at 4 and index 1 at 2. Even indices drop to 1 only when the
		// limit is 1.
		for (int i = 0; i <maxops.Length; i++)
		{
			maxops[i] = 2;
			if ((i%2) == 0 && (playerMaxOps == 1))
			{
				maxops[i] = 1;
			}
			if ((i%3) == 0 && (playerMaxOps>2))
			{
				maxops[i] = 3;
			}
			if ((i%4) == 0 && (playerMaxOps>3))
			{
				maxops[i] = 4;
			}
		}
		// The sound toggle and listener mute are restored from ApplicationModel.soundonoff;
		// canMute mirrors whether sound is on so ToggleSound can flip it.
		mainListener = mcamera.GetComponent<AudioSource>();
		soundToggle.isOn = ApplicationModel.soundonoff;
		canMute = soundToggle.isOn;
		mainListener.mute = !soundToggle.isOn;
		
		camaudio.clip = normalclip;
		if (!mainListener.mute)
		{ 
			camaudio.Play();
		}
		
		prizeToWin = ApplicationModel.currentprize;
		
		outPrize.text = string.Empty;
		gameResult.enabled = false;
		enteredAnswer.text =  yourAnswerText;

		inmazeAnswer = ApplicationModel.mazeAnswer;
		keystouse = ApplicationModel.prizesWon;

		
		Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");
		gameover = false;
		
		playagain.SetActive (false);
		finalGameOver.SetActive (false);
		retrybutton.SetActive (false);
		// The second assignment wins, so the countdown starts from the stored game time for this
		// player and level.
		if (ApplicationModel.formulaSolveTime == -1f)
			currentTime = startTime;
		else
			currentTime =ApplicationModel.formulaSolveTime;
		
		currentTime = PlayerPrefManager2.GetGameTime(playernum, gamelevel);

		xoroout = PlayerPrefManager2.GetPlayerSymbol(playernum,0);

		symbolindex = 0;
		switch (xoroout)
		{
		case "274D2716":
			symbolindex = 0;
			break;
		case "2716274D":
			symbolindex = 1;
			break;
		case "2639263A":
			symbolindex = 2;
			break;
		case "26612662":
			symbolindex = 3;
			break;
		}

		lastop = string.Empty;

		
		
		// Cells start blank, and every key stays disabled until a cell is picked, which re-enables
		// a random subset.
		for (int i = 0; i < gridbuttons.Length; i++)
		{
			gridbuttons[i].GetComponentInChildren<Text>().text = " ";
		}
		
		for (int i = 0; i < numericopkeys.Length; i++)
		{
			numericopkeys[i].GetComponent<Button>().interactable = false;
		}
		del.interactable = false;
        equals.interactable = false;
		PlayerPrefManager2.setLastLevelPlayed("MultiGrid", playernum);
		playerPrefdisp();
	}
	
	public void playerPrefdisp()
	{
		Debug.LogWarning("PlayerPRefDisp " + playernum + " " + gamelevel);
		
		playername.text = "Name: " + PlayerPrefManager2.GetName(playernum);
		winstext.text = "Wins: " + PlayerPrefManager2.GetWins(playernum, gamelevel);
		losstext.text = "Lost: " + PlayerPrefManager2.GetLoss(playernum, gamelevel);
		bestTime.text = "Best Time: " + PlayerPrefManager2.GetLowTime(playernum, gamelevel);
        points.text = "Points: " + PlayerPrefManager2.GetCoinsCollected(playernum, gamelevel);

        Debug.LogWarning("PlayerPrefDisp 2");
	}
	
	/// <summary>
	/// winorloss 1 adds a win and one coin, and anything else adds a loss. Coins are what
	/// retrybuttonproc spends.
	/// </summary>
	public void playerPrefSet(int winorloss, int timeelapsed)
	{
		int numWins = PlayerPrefManager2.GetWins (playernum, gamelevel);
		int numLosses;
		int numCollected = PlayerPrefManager2.GetCoinsCollected (playernum, gamelevel);
		numLosses = PlayerPrefManager2.GetLoss (playernum, gamelevel);
		if (winorloss == 1) 
		{
			numWins = numWins + 1;
			PlayerPrefManager2.SetWins (numWins, playernum, gamelevel);
			numCollected++;
			PlayerPrefManager2.SetCoinsCollected(numCollected, playernum, gamelevel);
			
		} 
		else 
		{
			numLosses = numLosses  + 1;
			PlayerPrefManager2.SetLoss (numLosses, playernum, gamelevel);
		}
		
		int bestTime = PlayerPrefManager2.GetLowTime (playernum, gamelevel);
		Debug.LogWarning("Best Time " + bestTime + "  timeelapsed " + timeelapsed);
		// timeelapsed is the remaining time on a win, so a larger value means a faster solve; a
		// stored 9999 counts as no best time yet. Losses pass 9999 but never store it.
		if ((timeelapsed > bestTime) || (bestTime == 9999)) 
		{
			if (winorloss == 1) 
			{
				PlayerPrefManager2.SetLowTime (timeelapsed, playernum, gamelevel);
				bestTime = timeelapsed;
				
			} 
		}
		
		PlayerPrefManager2.SavePlayerState (numWins, numLosses, bestTime, numCollected, playernum, gamelevel);
		
	}

    /// <summary>
    /// Spends one coin to replay the last picked cell: its texts are blanked, it is re-enabled, and
    /// assignAnswertoButton draws a new target and keypad for it. With no coins, nothing happens.
    /// </summary>
    public void retrybuttonproc()
    {
        int toretry;
        toretry = PlayerPrefManager2.GetCoinsCollected(playernum, gamelevel);
        Debug.LogWarning("retry Button " + toretry);

        if (toretry > 0)
        {
            toretry--;
            PlayerPrefManager2.SetCoinsCollected(toretry, playernum, gamelevel);
            playerPrefdisp();
            // A tag "G5" gives "5", and subtracting 1 gives index 4.
            int thebuttonindex = (int.Parse(lastbuttontag.Substring(1, (lastbuttontag.Length - 1)))) - 1;
            Debug.LogWarning(" " + lastbuttontag);
            GameObject go  = GameObject.FindGameObjectWithTag(lastbuttontag);
            Text[] buttext = gridbuttons[thebuttonindex].GetComponentsInChildren<Text>();
            buttext[0].text = " ";
            buttext[1].text = " ";
            gridbuttons[thebuttonindex].interactable = true;
            // No operator is pending, so assignAnswertoButton does not score the formula being
            // replaced.
            lastop = " ";
            assignAnswertoButton(lastbuttontag);

        }



    }

	/// <summary>
	/// Picks a cell by tag, such as "G12" for index 11. It scores any pending formula on the
	/// previous cell first, then draws a target in [10, max answer) and opens the keypad.
	/// Non-interactable or missing cells are ignored.
	/// </summary>
	public void assignAnswertoButton(string buttontag)
	{
		int thebutton;
		bool interactable = false; 
		thebutton = (int.Parse(buttontag.Substring(1, (buttontag.Length - 1)))) - 1;
		
		GameObject go  = GameObject.FindGameObjectWithTag(buttontag);
		if (go != null)
		{
			interactable = go.GetComponent<Button>().interactable;
		}
		Debug.LogWarning(" " + interactable + " " + thebutton);
		
		if (interactable)
		{
			
			// A currentbutton of 0 skips scoring; otherwise the formula typed for the previous
			// cell is scored before switching.
			if (currentbutton == 0)
			{
				currentbutton = thebutton;
				
			}
			else
			{
				
				EvaluateFormula();
				currentbutton = thebutton;
			}

			int maxanswer = PlayerPrefManager2.GetMaxAnswer(playernum, gamelevel);
            lastbuttontag = buttontag;
			// The integer overload of Random.Range excludes the upper bound, so the target runs
			// from 10 to maxanswer minus 1.
			inmazeAnswer = UnityEngine.Random.Range(10,maxanswer);
			Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");
			int toretry = PlayerPrefManager2.GetCoinsCollected (playernum, gamelevel);
			if (toretry > 0)
			{
				retrybutton.SetActive(true);
			}
			else
			{
				retrybutton.SetActive(false);
			}

           
			
			
			keystouse = string.Empty;
			lastop = " ";
			Text[] buttext = gridbuttons[thebutton].GetComponentsInChildren<Text>();
			buttext[0].text = " ";
            buttext[1].text = " ";
            buttext[0].text =  inmazeAnswer.ToString("0");
			Formula.text = string.Empty;
			showNumericKeypad(keystouse, currentbutton);
			equals.interactable = true;
            del.interactable = true;
			gridbuttons[thebutton].interactable = false;
			// Every cell stays locked until the formula is scored; GridEvaluate then unlocks the
			// allowed blank cells.
			for (int i = 0; i < gridbuttons.Length; i++)
			{
				gridbuttons[i].interactable = false;
			}
			
		}
	}
	
	/// <summary>
	/// Resets the board for a new round without reloading the scene: every cell is blanked,
	/// re-enabled and labelled, and the timer and panels are reset.
	/// </summary>
	public void playAgain()
	{
		string answerkey="QAZWSXEDCRFVTGBYHNUJMIKLOP:";
		
		//clear out the board
		Formula.text = "Formula";
		lastop = string.Empty;

		for (int i = 0; i <  gridbuttons.Length; i++)
		{
			Text[] buttext = gridbuttons[i].GetComponentsInChildren<Text>();
			buttext[0].text = " ";
            // Each cell is labelled with the key that selects it in Update: index 0 shows "Q" for
            // G1, index 26 shows ":" for G27.
            buttext[1].text =  answerkey.Substring(i, 1);
            gridbuttons[i].interactable = true;
			gridbuttons[i].image.sprite = blank;
        }
		
		playagain.SetActive (false);
		finalGameOver.SetActive (false);
		currentbutton = 0;
		gameResult.enabled = false;

		camaudio.clip = normalclip;
		retrybutton.SetActive(false);
		if (!mainListener.mute)
		{ 
			camaudio.Play();
		}
		if (ApplicationModel.formulaSolveTime == -1f)
			currentTime = startTime;
		else
			currentTime = ApplicationModel.formulaSolveTime;
		currentTime = PlayerPrefManager2.GetGameTime(playernum, gamelevel);
		gameover = false;
		playerPrefdisp();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
		// The countdown keeps running after game over; only the !gameover branch reacts to it.
		currentTime = currentTime - Time.deltaTime;
		
		if (!gameover)
		{
			
			// When time runs out, the current formula is scored even with no operator typed, and a
			// lack of a winning line then ends in a loss.
			if (currentTime < 0f) 
			{
				
				EvaluateFormula();
				gameover = true;
			}else 
			{
				UITime.text = "Time: " +  OutTime(currentTime);
				
			}
			
			// Because this is one else-if chain, at most one key is handled per frame, and earlier
			// branches take priority.
			if (Input.GetKeyDown(KeyCode.Alpha0) ||
			    Input.GetKeyDown(KeyCode.Keypad0))
			{
				outnumber("0");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha1) ||
			         Input.GetKeyDown(KeyCode.Keypad1))
			{
				outnumber("1");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha2) ||
			         Input.GetKeyDown(KeyCode.Keypad2))			
			         {
				outnumber("2");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha3) ||
			         Input.GetKeyDown(KeyCode.Keypad3))
			{
				outnumber("3");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha4) ||
			         Input.GetKeyDown(KeyCode.Keypad4))
			{
				outnumber("4");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha5) ||
			         Input.GetKeyDown(KeyCode.Keypad5))
			{
				outnumber("5");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha6) ||
			         Input.GetKeyDown(KeyCode.Keypad6))
			{
				outnumber("6");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha7) ||
			         Input.GetKeyDown(KeyCode.Keypad7))
			{
				outnumber("7");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha8) ||
			         Input.GetKeyDown(KeyCode.Keypad8))
			{
				// Shift+8 types "*" on common layouts, so it is sent as an operator and not as the
				// digit.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					outop("*");
				}
				else
				{
					outnumber("8");
				}
			}
			else if (Input.GetKeyDown(KeyCode.Alpha9) ||
			         Input.GetKeyDown(KeyCode.Keypad9))
			{
				outnumber("9");
			}
			else if (Input.GetKeyDown(KeyCode.Plus) ||
			         Input.GetKeyDown(KeyCode.KeypadPlus))
			{
				outop("+");
			}
			else if (Input.GetKeyDown(KeyCode.Minus) ||
			         Input.GetKeyDown(KeyCode.KeypadMinus))
			{
				outop("-");
			}
			else if (Input.GetKeyDown(KeyCode.Asterisk) ||
			         Input.GetKeyDown(KeyCode.KeypadMultiply))
			{
				outop("*");
			}
			else if (Input.GetKeyDown(KeyCode.Slash) ||
			         Input.GetKeyDown(KeyCode.KeypadDivide))
			{
				outop("/");
			}
			
			else if ((Input.GetKeyDown(KeyCode.Delete) ||
			         Input.GetKeyDown(KeyCode.Backspace)) && del.interactable)
			{
				delone();
			}
			else if (Input.GetKeyDown(KeyCode.Equals) ||
			    Input.GetKeyDown(KeyCode.KeypadEquals))
			{
				// Shift+= produces "+", so it is treated as plus and not as evaluate. A plain = scores
				// the formula while the equals button can be used.
				if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
				{
					outop("+");
				}
				else if (equals.interactable)
				{
					EvaluateFormula();
				}
			}
			
			else if (Input.GetKeyDown(KeyCode.Q))
			{
				assignAnswertoButton("G1");
			}
			else if (Input.GetKeyDown(KeyCode.A))
			{
				assignAnswertoButton("G2");
			}
			else if (Input.GetKeyDown(KeyCode.Z))
			{
				assignAnswertoButton("G3");
			}
			else if (Input.GetKeyDown(KeyCode.W))
			{
				assignAnswertoButton("G4");
			}
			else if (Input.GetKeyDown(KeyCode.S))
			{
				assignAnswertoButton("G5");
			}
			else if (Input.GetKeyDown(KeyCode.X))
			{
				assignAnswertoButton("G6");
			}
			else if (Input.GetKeyDown(KeyCode.E))
			{
				assignAnswertoButton("G7");
			}
			else if (Input.GetKeyDown(KeyCode.D))
			{
				assignAnswertoButton("G8");
			}
			else if (Input.GetKeyDown(KeyCode.C))
			{
				assignAnswertoButton("G9");
			}
			else if (Input.GetKeyDown(KeyCode.R))
			{
				assignAnswertoButton("G10");
			}
			else if (Input.GetKeyDown(KeyCode.F))
			{
				assignAnswertoButton("G11");
			}
			else if (Input.GetKeyDown(KeyCode.V))
			{
				assignAnswertoButton("G12");
			}
			else if (Input.GetKeyDown(KeyCode.T))
			{
				assignAnswertoButton("G13");
			}
			else if (Input.GetKeyDown(KeyCode.G))
			{
				assignAnswertoButton("G14");
			}
			else if (Input.GetKeyDown(KeyCode.B))
			{
				assignAnswertoButton("G15");
			}
			else if (Input.GetKeyDown(KeyCode.Y))
			{
				assignAnswertoButton("G16");
			}
			else if (Input.GetKeyDown(KeyCode.H))
			{
				assignAnswertoButton("G17");
			}
			else if (Input.GetKeyDown(KeyCode.N))
			{
				assignAnswertoButton("G18");
			}
			else if (Input.GetKeyDown(KeyCode.U))
			{
				assignAnswertoButton("G19");
			}
			else if (Input.GetKeyDown(KeyCode.J))
			{
				assignAnswertoButton("G20");
			}
			else if (Input.GetKeyDown(KeyCode.M))
			{
				assignAnswertoButton("G21");
			}
			else if (Input.GetKeyDown(KeyCode.I))
			{
				assignAnswertoButton("G22");
			}
			else if (Input.GetKeyDown(KeyCode.K))
			{
				assignAnswertoButton("G23");
			}
			else if (Input.GetKeyDown(KeyCode.L))
			{
				assignAnswertoButton("G24");
			}
			else if (Input.GetKeyDown(KeyCode.O))
			{
				assignAnswertoButton("G25");
			}
			else if (Input.GetKeyDown(KeyCode.P))
			{
				assignAnswertoButton("G26");
			}
			else if (Input.GetKeyDown(KeyCode.Semicolon))
			{
				assignAnswertoButton("G27");
			}
			else if (Input.GetKeyDown(KeyCode.Greater) && retrybutton.activeInHierarchy)
			{
				retrybuttonproc();
			}
			
		} 
		else 
		{
			// After game over, Space starts a new round and Home returns to the main menu.
			if (Input.GetKeyDown(KeyCode.Space))
			{
				playAgain();
			}
			else if (Input.GetKeyDown(KeyCode.Home))
			{
				loadgameoverscreen();
			}
		}
	}
	
	
	/// <summary>
	/// Appends a digit only if the keypad button tagged with that digit is enabled. The "Formula"
	/// placeholder text is replaced, not appended to.
	/// </summary>
	public void outnumber(string outnum)
	{
		GameObject go  = GameObject.FindGameObjectWithTag(outnum);
		bool interactable = false; 
		if (go != null)
		{
			interactable = go.GetComponent<Button>().interactable;
		}
		
		if (interactable)
		{
			if (Formula.text == "Formula") 
			{
				Formula.text = outnum;
				
			} 
			else 
			{
				Formula.text = Formula.text + outnum;
			}
		}
	}
	
	/// <summary>
	/// Appends an operator on a new line, provided its key is enabled, the formula is not empty or
	/// the placeholder, and the last character is not already an operator. "*" maps to the
	/// "X"-tagged key and "/" to "Divide".
	/// </summary>
	public void outop(string op)
	{
		int len = Formula.text.Length;
		string lastone;
		int found = 0;
		
		GameObject go;
		bool interactable = false; 
		if (op == "/")
		{
			go  = GameObject.FindGameObjectWithTag("Divide");
			interactable = go.GetComponent<Button>().interactable;
		}
		else
		{
			if (op == "*")
			{
				go  = GameObject.FindGameObjectWithTag("X");
			}
			else
			{
				go  = GameObject.FindGameObjectWithTag(op);
			}
			
			if (go != null)
			{
				interactable = go.GetComponent<Button>().interactable;
			}
		}
		
		if (interactable)
			if (len >0)
			{
				if (Formula.text != "Formula")
				{
					lastone = Formula.text.Substring((Formula.text.Length - 1),1);
					// Blocks two operators in a row: after "12\n+", a further operator is ignored
					// until a digit is typed.
					found = "*/-+".IndexOf(lastone);
					if (found == -1)
					{
						Formula.text = Formula.text + "\n" + op;
						
						lastop = op;
						
					}
				}
			}
	}
	
	/// <summary>
	/// Removes the last typed character. For "12\n+" the "+" goes, then TrimEnd drops the newline,
	/// leaving "12".
	/// </summary>
	public void delone ()
	{
		
		string answer;
		
		string test1 = Formula.text;
		
		if (Formula.text.Length > 0)
		{
			string lastone = Formula.text.Substring((test1.Length -1),1);
			
			// outop puts a line break before each operator, so deleting an operator also deletes
			// its newline.
			if ((lastone == "\n") || (lastone == "\r"))
			{
				test1 = test1.Substring (0,test1.Length -1);
			}
			
			answer = test1.Substring (0,test1.Length -1);
			
			Formula.text = answer.TrimEnd('\n', '\r');
			
		}
		
	}
	
	/// <summary>
	/// Formats seconds as mm:ss: 125.7 gives 2 minutes and 5 seconds, shown as "02:05".
	/// </summary>
	public string OutTime(float intime)
	{
		
		string displaystring;
		int minutes = Mathf.FloorToInt(intime / 60F);
		int seconds = Mathf.FloorToInt(intime - minutes * 60);
		displaystring = minutes < 10 ? "0" + minutes : "" + minutes;
		displaystring = displaystring + ":";
		displaystring = displaystring + (seconds < 10 ? "0" + seconds : "" + seconds);
		
		
		return displaystring;
	}
	
	/// <summary>
	/// Scores the current cell. The formula text is flattened, a trailing operator is dropped and
	/// the result is compared with the target; a match gives O, anything else X, and GridEvaluate
	/// then checks the board.
	/// </summary>
	public void EvaluateFormula()
	{
		if (lastop != " " || currentTime < 0)
		{
			
			
			// For "7\n+5\n*" the newlines are removed to give "7+5*", and the trailing "*" is cut
			// to leave "7+5", which evaluates to 12.
			string final = Formula.text.Replace ("\n", string.Empty);
			
			if (final.EndsWith ("*") || final.EndsWith ("+") ||
			    final.EndsWith ("-") || final.EndsWith ("/"))
			{
				final = final.Substring (0, final.Length - 1);
			}
			double intotalAnswer = Evaluate(final);
			
			enteredAnswer.text = yourAnswerText +  intotalAnswer.ToString("0");
			double mazeAnswer = inmazeAnswer;
				
			// Both values are rounded by the "0" format before comparing, so 7/3 evaluates to 2.33
			// and matches a target of 2.
			if (intotalAnswer.ToString("0") == mazeAnswer.ToString("0"))
			{
				gridbuttons[currentbutton].GetComponentInChildren<Text>().text = "O";
				gridbuttons[currentbutton].image.sprite = osymbol[symbolindex];
				GridEvaluate(currentbutton);
					
			}
			else if (currentTime < 0)
			{
				gridbuttons[currentbutton].GetComponentInChildren<Text>().text = "X";
					
				gridbuttons[currentbutton].image.sprite = xsymbol[symbolindex];
				GridEvaluate(currentbutton);
					
			}
			else
			{
				gridbuttons[currentbutton].GetComponentInChildren<Text>().text = "X";
					
				gridbuttons[currentbutton].image.sprite = xsymbol[symbolindex];
				GridEvaluate(currentbutton);
					
			}
				
			
		} 
		
	}
	
	/// <summary>
	/// Looks for a completed line and ends the game, or otherwise unlocks the cells allowed for the
	/// next pick. Result 0 means three O marks, 1 means three X marks and -1 means no line.
	/// </summary>
	private void GridEvaluate (int currentGrid)
	{
		int result = -1;
        retrybutton.SetActive(false);
		string testthis;
		
		// Only cells 0 to 8 start a line check, and each line uses one cell from each layer. Cells
		// 4, 13 and 22, for instance, form the straight line through the layer centres.
		for (int i = 0; i < 9; i++)
		{
			testthis = gridbuttons[i].GetComponentInChildren<Text>().text;
			if (testthis != " ")
			{
				// Once a line is found, the remaining cells are skipped.
				if (result == -1)
				{
					switch (i)
					{
					case 0: result = gridEvaluate(i,13,26);
						if (result == -1) result = gridEvaluate(i,9,18);
						if (result == -1) result = gridEvaluate(i,10,20);
						if (result == -1) result = gridEvaluate(i,12,24);
						break;
					case 1: result = gridEvaluate(i,13,25);
						if (result == -1) result = gridEvaluate(i,10,19);
						break;
					case 2: result = gridEvaluate(i,14,26);
						if (result == -1) result = gridEvaluate(i,10,18);
						if (result == -1) result = gridEvaluate(i,11,20);
						if (result == -1) result = gridEvaluate(i,13,24);
						break;
					case 3: result = gridEvaluate(i,12,21);
						if (result == -1) result = gridEvaluate(i,13,23);
						break;
					case 4: result = gridEvaluate(i,13,22);
						break;
					case 5: result = gridEvaluate(i,14,23);
						if (result == -1) result = gridEvaluate(i,13,21);
						break;
					case 6: result = gridEvaluate(i,16,26);
						if (result == -1) result = gridEvaluate(i,12,18);
						if (result == -1) result = gridEvaluate(i,13,20);
						if (result == -1) result = gridEvaluate(i,15,24);
						break;
					case 7: result = gridEvaluate(i,16,25);
						if (result == -1) result = gridEvaluate(i,13,19);
						break;
					case 8: result = gridEvaluate(i,17,26);
						if (result == -1) result = gridEvaluate(i,13,18);
						if (result == -1) result = gridEvaluate(i,14,20);
						if (result == -1) result = gridEvaluate(i,16,24);
						break;
					}
				}
			}
		}
		
		
		if (result == 0)
		{
			gameResult.text = " You Win";
			camaudio.clip = winclip;

			mainListener.mute = !soundToggle.isOn;
			if (!mainListener.mute)
			{ 
				camaudio.Play();
			}

			playerPrefSet (1, (int)currentTime);
			playerPrefdisp();
			
			gameResult.enabled = true;
			EndGame(true);
			
		}
		else if (result == 1)
		{
			gameResult.text = " You Lose";

			camaudio.clip = loseclip;
			mainListener.mute = !soundToggle.isOn;
			if (!mainListener.mute)
			{ 
				camaudio.Play();
			}

				gameResult.enabled = true;

			// A loss passes 9999 as the time, so playerPrefSet never stores it as a best time.
			playerPrefSet (0, 9999);
			playerPrefdisp();
			EndGame(false);
		}
		else if (gameover || currentTime < 0)
		{
			gameResult.text = " You Lose";

			camaudio.clip = loseclip;
			mainListener.mute = !soundToggle.isOn;
			if (!mainListener.mute)
			{ 
				camaudio.Play();
			}


			gameResult.enabled = true;
			playerPrefSet (0, 9999);
			playerPrefdisp();
			EndGame(false);
		}
		else
		{
			// Blank cells reopen, except those in the same layer of nine as the cell just scored,
			// which show the prohibited sprite. After scoring cell 4, cells 0 to 8 are blocked and
			// the next pick must come from 9 to 26.
			for  (int i = 0; i < gridbuttons.Length; i++)
			{
				if (gridbuttons[i].GetComponentInChildren<Text>().text == " ")
				{
					gridbuttons[i].interactable = true;
					gridbuttons[i].image.sprite = blank;
					if ((i >= 0 && i < 9 && currentbutton >= 0 && currentbutton < 9)
					    || (i >= 9 && i < 18 && currentbutton >= 9 && currentbutton < 18)
					    || (i >= 18 && i < 27 && currentbutton >= 18 && currentbutton < 27))
					{
						gridbuttons[i].interactable = false;
						gridbuttons[i].image.sprite = prohibited;
					}
				}
				else
				{
					gridbuttons[i].interactable = false;
				}
				
			}
			
			// The keypad, delete and equals stay locked until another cell is picked.
			for (int i = 0; i < numericopkeys.Length; i++)
			{
				numericopkeys[i].GetComponent<Button>().interactable = false;
				
				
			}
			
            del.interactable = false;
            equals.interactable = false;
			// No cell is left to pick and no line is complete: the game is a draw.
			if (!System.Array.Exists(gridbuttons, b => b.interactable))
			{
				gameResult.text = " Draw";
				gameResult.enabled = true;
				EndGame(false);
			}
        }
		
	}
	
	/// <summary>
	/// Returns 0 if the three cells show the same O mark, 1 if all show X, and -1 otherwise. Blank
	/// cells hold " ", which differs from both marks.
	/// </summary>
	private int gridEvaluate(int currentGrid, int checknextone, int checkfinalone)
	{
		string currenttest;
		string testnext;
		string testfinal;
		int toreturn=-1;
		
		currenttest = gridbuttons[currentGrid].GetComponentInChildren<Text>().text;
		testnext = gridbuttons[checknextone].GetComponentInChildren<Text>().text;
		Debug.LogWarning (" Current Grid " + currentGrid + "  next one " + checknextone + " final one " + checkfinalone);
		
		if (testnext == currenttest)
		{
			testfinal = gridbuttons[checkfinalone].GetComponentInChildren<Text>().text;
			if (testfinal == testnext)
			{
				if (testfinal == "X")
				{
					toreturn = 1;
				}
				else
				{
					toreturn = 0;
				}
			}
			else
			{
				toreturn = -1;
			}
		} 
		else
		{
			toreturn = -1;
		}
		
		return toreturn;
	}
	
	/// <summary>
	/// Evaluates an arithmetic string through XPath number(). Division becomes "div", since "/" is
	/// a path step in XPath, and "%" becomes "mod". Normal precedence applies, so "2+3*4" gives 14.
	/// </summary>
	public static double Evaluate(string expression)
	{
		XPathDocument xmldocument = new XPathDocument(new StringReader("<r/>"));
		
		XPathNavigator xmlnavigator = xmldocument.CreateNavigator();
		
		string xmlexpression = expression;
		double total = 0;
		
		// Spaces go around +, - and *, because XPath names may contain hyphens and "*" can be read
		// as a name test.
		xmlexpression = new System.Text.RegularExpressions.Regex(@"([\+\-\*])").Replace(xmlexpression, " ${1} ");
		xmlexpression = xmlexpression.Replace("/", " div ").Replace("%", " mod ");
		
		try
		{
			total = (double)xmlnavigator.Evaluate("number(" + xmlexpression + ")");
		}
		catch
		{
			// A failing expression is logged and gives 0.
			Debug.LogWarning ("catch bad expression " + expression);
		}
		return total;
	}
	
	/// <summary>
	/// Enables only the keys in keystouse. When it is empty, or during a challenge, a new random
	/// set is built from a random count of distinct digits and distinct operators.
	/// </summary>
	private void showNumericKeypad(string keystouse, int cb)
	{
		string thekeyvalue;
		
		string allowedkeys;
		string allowedops;
		string toout;
		
		int numberOfNums;
		int numberOfOps;
		// assignAnswertoButton always passes an empty string, so each pick gets a fresh key set.
		if ((keystouse == string.Empty) || ApplicationModel.inchallenge)
		{		
			keystouse = string.Empty;
			
			allowedkeys = defaultKeysList;
			allowedops = defaultoplist;
			
			
			numberOfNums = maxnums[UnityEngine.Random.Range(0, maxnums.Length)];
			numberOfOps = maxops[UnityEngine.Random.Range(0, maxops.Length)];
			
			
			// Each chosen digit is removed from the pool, so digits never repeat. Pool entries are
			// at most 6, so the ten digits never run out.
			for (int i = 0; i < numberOfNums; i++)
			{
				thekeyvalue = allowedkeys.Substring(UnityEngine.Random.Range(0, allowedkeys.Length),1);
				keystouse = keystouse + thekeyvalue;
				allowedkeys = allowedkeys.Replace(thekeyvalue, string.Empty);
			}
			
			for (int i = 0; i < numberOfOps; i++)
			{
				thekeyvalue = allowedops.Substring(UnityEngine.Random.Range(0, allowedops.Length),1);
				keystouse = keystouse + thekeyvalue;
				allowedops = allowedops.Replace(thekeyvalue, string.Empty);
			}
		}
		
		// All keys are disabled first, so keys from the previous cell do not stay enabled.
		for (int i = 0; i < numericopkeys.Length; i++)
		{
			numericopkeys[i].GetComponent<Button>().interactable = false;
			
		}
		
		for (int i =0; i < keystouse.Length; i++)
		{
			
			toout = keystouse.Substring(i,1);
			if (toout == "/")
			{
				GameObject go = GameObject.FindGameObjectWithTag("Divide");
				
				go.GetComponent<Button>().interactable = true;
				
			}
			else
			{
				// Characters whose tag finds no object are skipped.
				GameObject go = GameObject.FindGameObjectWithTag(toout);
				if (go != null)
				{
					go.GetComponent<Button>().interactable = true;
				}
				
			}
			
		}
		
		
		
	}
	
	
	/// <summary>
	/// Stops play and disables all input. Outside a challenge, the end panel shows with play-again,
	/// unless in the maze game. In a challenge, the panel is hidden in the maze game and shown with
	/// play-again otherwise.
	/// </summary>
	private void EndGame(bool wonorlost)
	{
		
		gameover = true;
		if (!ApplicationModel.inchallenge)
		{
			finalGameOver.SetActive (true);
			if (!ApplicationModel.inmazegame)
				playagain.SetActive (true);
			
		}
		else if (ApplicationModel.inmazegame)
		{
			finalGameOver.SetActive (false);
		}
		else
		{
			finalGameOver.SetActive (true);
			playagain.SetActive (true);
		}
		
		for (int i = 0; i < numericopkeys.Length; i++)
		{
			numericopkeys[i].GetComponent<Button>().interactable = false;
			
		}
		
		for  (int i = 0; i < gridbuttons.Length; i++)
		{
			gridbuttons[i].interactable = false;
		}
		
        equals.interactable = false;
        del.interactable = false;
		
	}
	
	/// <summary>
	/// Shared game values are reset before the main menu loads, so the next game starts clean.
	/// </summary>
	public void loadgameoverscreen(){
		resetGameVars();
		SceneManager.LoadScene("MainMenu");
	}
	
	public void resetGameVars()
	{
		
		ApplicationModel.resetGameVars();
		
	}
	
	/// <summary>
	/// Flips sound on or off and stores the choice in ApplicationModel.soundonoff, which Start
	/// reads back on the next load.
	/// </summary>
	public void ToggleSound()
	{
		
		if (canMute)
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
}
