/*
 * Runs a timed tic-tac-toe round in which each chosen cell gets a random target number, and the
 * player must build a formula that hits it using a random subset of digit and operator keys. Start
 * reads per-player settings from PlayerPrefManager2 and ApplicationModel, reshapes the key-count
 * tables and disables input until a cell is chosen. assignAnswertoButton scores any pending cell
 * through EvaluateFormula, then sets a new target and keypad via showNumericKeypad; outnumber,
 * outop and delone edit the Formula text, which Evaluate computes with XPath arithmetic.
 * EvaluateFormula marks the cell O or X, GridEvaluate checks lines, records results and calls
 * EndGame, while Update drives the countdown and keyboard shortcuts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.XPath;
using UnityEngine.SceneManagement;


public class FormulaSolverTTT : MonoBehaviour {

    public Text UITime;
    public Text Answer;
    public Text Formula;
    public Text gameResult;
    public Text enteredAnswer;
    public GameObject retrybutton;

    /// <summary>
    /// Keypad buttons; all are disabled between turns, and showNumericKeypad enables a random
    /// subset of them, found by tag.
    /// </summary>
    public GameObject[] numericopkeys;
	/// <summary>
	/// The nine cells in row order, indices 0 to 8; a tag such as "G5" maps to index 4 by
	/// subtracting one from its digit.
	/// </summary>
	public Button[] gridbuttons;
	/// <summary>
	/// Index of the cell whose formula is being entered; zero also serves as the "no cell pending"
	/// value in assignAnswertoButton.
	/// </summary>
	int currentbutton;
	public GameObject finalGameOver;
	public GameObject playagain;
	public Text outPrize;
	public Button equals;
	public Button del;
	/// <summary>
	/// Indexed by symbolindex, so this array and xysmbol need an entry for each index Start can
	/// choose, 0 to 3.
	/// </summary>
	public Sprite[] osymbol;
	public Sprite[] xysmbol;
	public Sprite blank;
	int myanswer;
	int outtotal;
	string prizeToWin;
	string answerpart;

	public string defaultKeysList = "0123456789";
	public string defaultoplist = "+-/X";

	public float startTime = 100f;
	public float currentTime;
	public AudioClip normalclip;
	public AudioClip winclip;
	public AudioClip loseclip;
	public AudioSource camaudio;
    public Text playername;
    public Text winstext;
    public Text losstext;
    public Text bestTime;
    public Text points;
    /// <summary>
    /// playernum and gamelevel are the fixed keys for every PlayerPrefManager2 read and write in
    /// this class.
    /// </summary>
    int playernum = 1;
    int gamelevel = 1;
	/// <summary>
	/// " " means no operator has been typed since the current cell was chosen, which makes
	/// EvaluateFormula skip scoring unless time has run out.
	/// </summary>
	string lastop;
	bool shifted;
	bool gameover;
	/// <summary>
	/// Target value for the current cell; a whole number from Random.Range, held as float.
	/// </summary>
	float inmazeAnswer;
	string mazeAnswerText = "Maze Answer:  ";
	string yourAnswerText = "Your Answer:  ";
	string keystouse;
	bool canMute = true;
	string xoroout;
    public Camera mcamera;
	private AudioSource mainListener;
    public Toggle soundToggle;
    int symbolindex;
    /// <summary>
    /// Pool of digit-key counts drawn at random in showNumericKeypad; Start overwrites every entry
    /// from the player's settings before any draw.
    /// </summary>
    int[] maxnums = { 4, 5, 6, 4, 5, 6, 6, 5, 4, 5, 4, 5, 4, 5, 4, 5, 4, 5, 4, 6, 6, 4, 5, 6, 5, 4, 5 };
    /// <summary>
    /// Pool of operator-key counts, likewise rewritten in Start.
    /// </summary>
    int[] maxops = { 1, 2, 3, 2, 1, 1, 2, 4, 2, 2, 3, 1, 4, 3, 1, 4, 1, 2, 1, 3, 2, 3, 2, 1, 2, 3, 4 };

    int playerMaxNums;
    int playerMaxOps;

    /// <summary>
    /// Tag of the last cell chosen, reused by retrybuttonproc to restart that cell.
    /// </summary>
    string lastbuttontag;
    // Use this for initialization
    void Start()
    {
        // Each entry becomes 4, then 6 at multiples of 3 when the setting is 6, then 5 at even
        // indices unless the setting is 4. With 6: index 0 ends at 5, index 3 at 6, index 1 at 4;
        // with 4 every entry is 4.
        playerMaxNums = PlayerPrefManager2.GetNumNums(playernum, gamelevel);
        Debug.LogWarning("Player Max Nums " + playerMaxNums);
        for (int i = 0; i < maxnums.Length; i++)
        {
            maxnums[i] = 4;
            if ((i % 3 == 0) && playerMaxNums == 6)
            {
                maxnums[i] = playerMaxNums;
            }
            if ((i % 2 == 0) && playerMaxNums != 4)
            {
                maxnums[i] = 5;
            }
        }
        // Each entry becomes 2, then 1 at even indices when the setting is 1, 3 at multiples of 3
        // when above 2, and 4 at multiples of 4 when above 3. With 4: index 0 gives 4, index 3
        // gives 3, index 1 gives 2; with 2 every entry is 2.
        playerMaxOps = PlayerPrefManager2.GetNumOperators(playernum, gamelevel);
        Debug.LogWarning("Player Prefs  "  + playerMaxOps);
        for (int i = 0; i < maxops.Length; i++)
        {
            maxops[i] = 2;
            if (((i % 2) == 0) && playerMaxOps == 1)
            {
                maxops[i] = 1;
            }
            if (((i % 3) == 0) && playerMaxOps > 2)
            {
                maxops[i] = 3;
            }
            if (((i % 4) == 0) && playerMaxOps > 3)
            {
                maxops[i] = 4;
            }
        }
        // Sound state comes from the shared ApplicationModel flag; canMute mirrors "sound on" for
        // ToggleSound.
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

		enteredAnswer.text = yourAnswerText;
        // Until a cell is chosen, the target shown is the one handed over in ApplicationModel.
        inmazeAnswer = ApplicationModel.mazeAnswer;
        keystouse = ApplicationModel.prizesWon;
		Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");
		gameover = false;
        playagain.SetActive(false);
        finalGameOver.SetActive(false);
        currentTime = PlayerPrefManager2.GetGameTime(playernum, gamelevel);
        retrybutton.SetActive(false);
        // The stored symbol string picks which O/X sprite pair is used; any string not listed
        // keeps index 0.
        xoroout = PlayerPrefManager2.GetPlayerSymbol(playernum, 0);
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
        // A single space is the "empty cell" marker that the grid checks and GridEvaluate test
        // for.
        for (int i = 0; i < gridbuttons.Length; i++)
        {
            gridbuttons[i].GetComponentInChildren<Text>().text = " ";
        }

        // The keypad, delete and equals stay disabled until assignAnswertoButton starts a turn.
        for (int i = 0; i < numericopkeys.Length; i++)
        {
            numericopkeys[i].GetComponent<Button>().interactable = false;
        }

		del.interactable = false;
		equals.interactable = false;
        PlayerPrefManager2.setLastLevelPlayed("TicTacToe", playernum);

        playerPrefdisp();
    }

    /// <summary>
    /// Refreshes the stats labels from storage; called after each change to wins, losses or coins
    /// so the display stays in step.
    /// </summary>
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
    /// A win adds one to wins and one coin; any other value adds one loss. Callers pass the
    /// remaining seconds on a win and 9999 on a loss.
    /// </summary>
    public void playerPrefSet(int winorloss, int timeelapsed)
    {
        int wins = PlayerPrefManager2.GetWins(playernum, gamelevel);
        int loss;
        int coins = PlayerPrefManager2.GetCoinsCollected(playernum, gamelevel);
        loss = PlayerPrefManager2.GetLoss(playernum, gamelevel);

        if (winorloss == 1)
        {
            wins = wins + 1;
            PlayerPrefManager2.SetWins(wins, playernum, gamelevel);
            coins = coins + 1;
            PlayerPrefManager2.SetCoinsCollected(coins, playernum, gamelevel);
        }
        else
        {
            loss = loss + 1;
            PlayerPrefManager2.SetLoss(loss, playernum, gamelevel);
        }

        int besttime = PlayerPrefManager2.GetLowTime(playernum, gamelevel);
        Debug.LogWarning("Best Time " + besttime +  "  timeelapsed " + timeelapsed);
        // The stored time is replaced only on a win, when it is 9999 or lower than timeelapsed;
        // e.g. stored 40 and a win with 55 seconds left stores 55.
        if (timeelapsed > besttime || besttime == 9999)
        {
            if (winorloss == 1)
            {
                PlayerPrefManager2.SetLowTime(timeelapsed, playernum, gamelevel);
                besttime = timeelapsed;
            }
        }

        // All four values are saved together after the individual setters.
        PlayerPrefManager2.SavePlayerState(wins, loss, besttime, coins, playernum, gamelevel);

    }

    /// <summary>
    /// Spends one coin to give the last chosen cell a fresh target and keypad; with no coins
    /// nothing happens.
    /// </summary>
    public void retrybuttonproc()
    {
        int coins = PlayerPrefManager2.GetCoinsCollected(playernum, gamelevel);
        Debug.LogWarning("retry Button " + coins);
        if (coins > 0)
        {
            coins = coins - 1;
            PlayerPrefManager2.SetCoinsCollected(coins, playernum, gamelevel);
            playerPrefdisp();

            // Tag "G3" gives index 2. The cell's two texts are blanked and it is re-enabled first,
            // because assignAnswertoButton only acts on an interactable cell.
            int buttonid = int.Parse(lastbuttontag.Substring(1, lastbuttontag.Length - 1)) - 1;
            Debug.LogWarning(" " + lastbuttontag);
            GameObject go = GameObject.FindGameObjectWithTag(lastbuttontag);
            Text[] buttext = gridbuttons[buttonid].GetComponentsInChildren<Text>();
            buttext[0].text = " ";
            buttext[1].text = " ";
            gridbuttons[buttonid].interactable = true;
            // No operator is pending, so assignAnswertoButton does not judge the formula being
            // replaced.
            lastop = " ";
            assignAnswertoButton(lastbuttontag);
        }
    }

	/// <summary>
	/// Starts a turn on the tagged cell: scores the previous cell's formula if one is pending, then
	/// gives this cell a new target and keypad and locks every cell until the formula is scored.
	/// Nothing happens if the cell's button is missing or not interactable, which blocks marked
	/// cells and shortcut keys during a turn.
	/// </summary>
	public void assignAnswertoButton(string buttontag) {
        int buttonid;
        int maxAnswer;
        bool buttonAn = false;

		// Only the one character after the prefix is read, so tags "G1" to "G9" give indices 0 to
		// 8.
		buttonid = int.Parse(buttontag.Substring(1, 1)) - 1;
        GameObject go = GameObject.FindGameObjectWithTag(buttontag);
        if (go != null)
        {
            buttonAn = go.GetComponent<Button>().interactable;
        }

        if (buttonAn)
        {
            lastbuttontag = buttontag;
            // While currentbutton is zero no scoring runs; otherwise the formula of the previously
            // chosen cell is judged before switching.
            if (currentbutton == 0) { currentbutton = buttonid; }
            else
            {
                EvaluateFormula();
                currentbutton = buttonid;
            }

            // The retry button is offered only while the player has at least one coin.
            int coins = PlayerPrefManager2.GetCoinsCollected(playernum, gamelevel);
            if (coins > 0)
            {
                retrybutton.SetActive(true);
            }
            else
            {
                retrybutton.SetActive(false);
            }
            maxAnswer = PlayerPrefManager2.GetMaxAnswer(playernum, gamelevel);
            // Integer overload: the target is at least 10 and below maxAnswer, e.g. maxAnswer 50
            // yields 10 to 49.
            inmazeAnswer = Random.Range(10, maxAnswer);
            Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");

			// Emptying keystouse makes showNumericKeypad draw a random key set.
			keystouse = string.Empty;
			
			lastop = " ";

            // The cell's first Text shows the target and later the O or X mark; the second holds
            // the shortcut letter, cleared during the turn.
            Text[] buttext = gridbuttons[buttonid].GetComponentsInChildren<Text>();
            buttext[0].text = " ";
            buttext[1].text = string.Empty;
            gridbuttons[buttonid].GetComponentInChildren<Text>().text = inmazeAnswer.ToString("0");
			Formula.text = string.Empty;
			showNumericKeypad(keystouse);
            equals.interactable = true;
            del.interactable = true;
            gridbuttons[buttonid].interactable = false;

            
            // All cells stay locked until GridEvaluate reopens the empty ones after scoring.
            for (int i = 0; i < gridbuttons.Length; i++)
            {
                gridbuttons[i].interactable = false;
            }
        }
    }

	/// <summary>
	/// Resets the board for a new round; only acts while the PlayAgain-tagged button is found and
	/// interactable, and an inactive object is not found by tag.
	/// </summary>
	public void playAgain()
	{
		bool buttonAn = false;

        GameObject go = GameObject.FindGameObjectWithTag("PlayAgain");
        if (go != null)
        {
            buttonAn = go.GetComponent<Button>().interactable;
        }

        if (buttonAn)
        {
            Formula.text = "Formula";
            lastop = string.Empty;
            // One letter per cell in row order, the same keys Update maps to cells G1 to G9.
            string buttoncaption = "rtyfghvbn";
            for (int i = 0; i < gridbuttons.Length; i++)
            {
                gridbuttons[i].GetComponentInChildren<Text>().text = " ";
                Text[] buttext = gridbuttons[i].GetComponentsInChildren<Text>();
                buttext[1].text = buttoncaption.Substring(i, 1);
                gridbuttons[i].image.sprite = blank;
                gridbuttons[i].interactable = true;
            }
            playagain.SetActive(false);
            finalGameOver.SetActive(false);
            retrybutton.SetActive(false);
            currentbutton = 0;
            gameResult.enabled = false;
            camaudio.clip = normalclip;
            if (!mainListener.mute)
            {
                camaudio.Play();
            }
            if (ApplicationModel.formulaSolveTime == -1)
            {
                currentTime = startTime;
            } else
            {
                currentTime = ApplicationModel.formulaSolveTime;
            }
            currentTime = PlayerPrefManager2.GetGameTime(playernum, gamelevel);
            gameover = false;
            playerPrefdisp();
        }
    }

	// Update is called once per frame
	void Update () {
        // The clock runs every frame, even after the game ends; the first drop below zero while
        // play is on forces a final scoring and ends play.
        currentTime -= Time.deltaTime;
        if (!gameover)
        {
            // With time below zero, EvaluateFormula scores regardless of lastop and GridEvaluate
            // treats an unfinished board as a loss.
            if (currentTime < 0f)
            {
                EvaluateFormula();
                gameover = true;
            }
            else
            {
                UITime.text = "Time: " + OutTime(currentTime);
            }
            // Each branch returns, so at most one key is handled per frame. Digits go through
            // outnumber, which ignores digits whose keypad button is disabled.
            if (Input.GetKeyDown(KeyCode.Keypad0) || Input.GetKeyDown(KeyCode.Alpha0))
            {
                outnumber("0");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad1) || Input.GetKeyDown(KeyCode.Alpha1))
            {
                outnumber("1");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.Alpha2))
            {
                outnumber("2");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad3) || Input.GetKeyDown(KeyCode.Alpha3))
            {
                outnumber("3");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.Alpha4))
            {
                outnumber("4");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.Alpha5))
            {
                outnumber("5");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.Alpha6))
            {
                outnumber("6");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad7) || Input.GetKeyDown(KeyCode.Alpha7))
            {
                outnumber("7");
                return;
            }
            // Shift+8 is the asterisk on a US keyboard, so it enters multiplication instead of the
            // digit.
            if (Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.Alpha8))
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    outop("*");
                else
                    outnumber("8");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Keypad9) || Input.GetKeyDown(KeyCode.Alpha9))
            {
                outnumber("9");
                return;
            }
            if (Input.GetKeyDown(KeyCode.KeypadPlus) || Input.GetKeyDown(KeyCode.Plus))
            {
                outop("+");
                return;
            }
            if (Input.GetKeyDown(KeyCode.KeypadMinus) || Input.GetKeyDown(KeyCode.Minus))
            {
                outop("-");
                return;
            }
            if (Input.GetKeyDown(KeyCode.KeypadMultiply) || Input.GetKeyDown(KeyCode.Asterisk))
            {
                outop("*");
                return;
            }
            if (Input.GetKeyDown(KeyCode.KeypadDivide) || Input.GetKeyDown(KeyCode.Slash))
            {
                outop("/");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace))
            {
                if (del.interactable)
                    delone();
                return;
            }
            // Shift+"=" is handled as "+", matching the symbol on a US keyboard's "=" key. Without
            // Shift the key evaluates the formula while the equals button can be used.
            if (Input.GetKeyDown(KeyCode.KeypadEquals) || Input.GetKeyDown(KeyCode.Equals))
            {
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                    outop("+");
                else if (equals.interactable)
                    EvaluateFormula();
                return;
            }
            // Letters R T Y, F G H and V B N form a 3x3 block matching the grid and select G1 to
            // G9.
            if (Input.GetKeyDown(KeyCode.R))
            {
                assignAnswertoButton("G1");
                return;
            }
            if (Input.GetKeyDown(KeyCode.F))
            {
                assignAnswertoButton("G4");
                return;
            }
            if (Input.GetKeyDown(KeyCode.V))
            {
                assignAnswertoButton("G7");
                return;
            }
            if (Input.GetKeyDown(KeyCode.T))
            {
                assignAnswertoButton("G2");
                return;
            }
            if (Input.GetKeyDown(KeyCode.G))
            {
                assignAnswertoButton("G5");
                return;
            }
            if (Input.GetKeyDown(KeyCode.B))
            {
                assignAnswertoButton("G8");
                return;
            }
            if (Input.GetKeyDown(KeyCode.Y))
            {
                assignAnswertoButton("G3");
                return;
            }
            if (Input.GetKeyDown(KeyCode.H))
            {
                assignAnswertoButton("G6");
                return;
            }
            if (Input.GetKeyDown(KeyCode.N))
            {
                assignAnswertoButton("G9");
                return;
            }
            // Shift+Period triggers the retry only while its button is shown.
            if (Input.GetKeyDown(KeyCode.Period))
            {
                if ((Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) && retrybutton.activeInHierarchy)
                {
                    retrybuttonproc();
                }
                return;
            }
        }
        else
        {
            // After the game ends only Space (new round) and Home (main menu) are handled.
            if (Input.GetKeyDown(KeyCode.Space))
            {
                playAgain();
                return;
            }
            if (Input.GetKeyDown(KeyCode.Home))
            {
                loadgameoverscreen();
                return;
            }
        }
	}

	/// <summary>
	/// Appends a digit only when its tagged keypad button is interactable, so typed keys obey the
	/// same random key set as clicks; the "Formula" placeholder is replaced rather than extended.
	/// </summary>
	public void outnumber(string outnum) {
        GameObject go = GameObject.FindGameObjectWithTag(outnum);
        bool outnumberAn = false;
        if (go != null)
        {
            outnumberAn = go.GetComponent<Button>().interactable;
        }

        if (outnumberAn)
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
	/// Adds an operator on a new line after checking its keypad button, found by tag "Divide" for
	/// "/" and "X" for "*". It is refused on an empty formula, on the placeholder or right after
	/// another operator, so "12\n+" cannot become "12\n+\n-".
	/// </summary>
	public void outop(string op) {
        int index;
        int startlength = Formula.text.Length;
        string inbuff;
        GameObject go;
        bool operatorok = false;
        if (op == "/")
        {
            go = GameObject.FindGameObjectWithTag("Divide");
            operatorok = go.GetComponent<Button>().interactable;
        } else
        {
            if (op == "*")
            {
                go = GameObject.FindGameObjectWithTag("X");
            } else
            {
                go = GameObject.FindGameObjectWithTag(op);
            }
            if (go != null)
            {
                operatorok = go.GetComponent<Button>().interactable;
            }
        }
        if (operatorok && startlength > 0 && Formula.text != "Formula")
		{
			inbuff = Formula.text.Substring(Formula.text.Length - 1, 1);
			index = "*/-+".IndexOf(inbuff);
			if (index == -1)
			{
				Formula.text = Formula.text + "\n" + op;
				// Setting lastop is what lets EvaluateFormula score this cell.
				lastop = op;
			};
		}
	}

	public void delone() {
		string outText;
		string testout = Formula.text;
		if (Formula.text.Length > 0)
		{
			// outop puts a line break before each operator, so deleting an operator also deletes
			// the break before it.
			string testthis = Formula.text.Substring(testout.Length - 1, 1);
			if (testthis == "\n" || testthis == "\r")
			{
				testout = testout.Substring(0, testout.Length - 1);
			}
			// e.g. "12\n+" loses the "+" and TrimEnd drops the break, leaving "12".
			outText = testout.Substring(0, testout.Length - 1);
			Formula.text = outText.TrimEnd('\n', '\r');
		}
	}

	/// <summary>
	/// Formats seconds as mm:ss with two-digit fields, e.g. 125.7 gives 2 minutes and 5 seconds,
	/// "02:05".
	/// </summary>
	public string OutTime(float intime) {
		string mins;
		int fmin = Mathf.FloorToInt(intime / 60);
		int fsec = Mathf.FloorToInt(intime - fmin * 60);
		mins = fmin < 10 ? "0" + fmin : fmin.ToString();
		mins += ":";
		mins += fsec < 10 ? "0" + fsec : fsec.ToString();
		return mins;
	}

	/// <summary>
	/// Scores the current cell when an operator has been entered since it was chosen or when time
	/// has run out; otherwise it does nothing.
	/// </summary>
	public void EvaluateFormula() {
	    if (lastop != " " || currentTime < 0f)
	    {
	        string answer;
	        // Line breaks from outop are removed and a trailing operator is dropped, so "12\n+" is
	        // evaluated as "12".
	        answer = Formula.text.Replace("\n", string.Empty);
	        if (answer.EndsWith("*") || answer.EndsWith("+") || answer.EndsWith("-") || answer.EndsWith("/"))
	            answer = answer.Substring(0, answer.Length - 1);
	        double myanswer = Evaluate(answer);
        
	        enteredAnswer.text = yourAnswerText + myanswer.ToString("0");
            double tempinmazeanswer = inmazeAnswer;
	        // Both values are formatted with no decimals and compared as text, so the match is at
	        // whole-number precision.
	        if (myanswer.ToString("0") == tempinmazeanswer.ToString("0"))
	        {
                // The "O" or "X" text is what the line checks read; the sprite only sets the look.
                gridbuttons[currentbutton].GetComponentInChildren<Text>().text = "O";
                gridbuttons[currentbutton].image.sprite = osymbol[symbolindex];
                GridEvaluate();
	        }
	        else if (currentTime < 0f)
	        {
                gridbuttons[currentbutton].GetComponentInChildren<Text>().text = "X";
                gridbuttons[currentbutton].image.sprite = xysmbol[symbolindex];
                GridEvaluate();
            }
	        else
	        {
                gridbuttons[currentbutton].GetComponentInChildren<Text>().text = "X";
                gridbuttons[currentbutton].image.sprite = xysmbol[symbolindex];
	            GridEvaluate();
	        }
	    }
	}

    /// <summary>
    /// Scans the cells in order and, from the first marked cell that completes a line, takes 0 for
    /// an O line or 1 for an X line; once a result is set later cells are skipped. Columns start
    /// only from the top row, diagonals from cells 0 and 2 and rows from the left column, so each
    /// of the eight lines has one starting cell.
    /// </summary>
    private void GridEvaluate()
    {
        int result = -1;
        retrybutton.SetActive(false);
        string buttext;
        for (int i=0; i<9; i++)
        {
            buttext = gridbuttons[i].GetComponentInChildren<Text>().text;
            if (buttext != " " && result == -1)
            {
                if (result == -1)
                {
                    if (i == 0 || i == 1 || i == 2)
                    {
                        result = gridEvaluateDown(i);
                    }
                    Debug.LogWarning("GridEvaliateDown " + result + ' ' + i);
                    if (result == -1)
                    {
                        if (i == 0 || i == 2)
                        {
                            result = gridEvalueDiaganol(i);
                        }
                        Debug.LogWarning("GridEvaulationDiaganol " + result + ' ' + i);
                    }
                    if (result == -1)
                    {
                        if (i == 0 || i == 3 || i == 6)
                        {
                            result = gridEvaluateAccross(i);
                        }
                        Debug.LogWarning("GridEvaluateAccross " + result + ' ' + i);
                    }
                }
            }
        }

        // An O line wins, and the remaining whole seconds are passed to playerPrefSet as the time.
        if (result == 0)
        {
            gameResult.text = " You Win";
            camaudio.clip = winclip;
            mainListener.mute = !soundToggle.isOn;
            if (!mainListener.mute)
            {
                camaudio.Play();
            }
            playerPrefSet(1, (int)currentTime);
            playerPrefdisp();
            gameResult.enabled = true;
            EndGame(true);
        } else if (result == 1)
        {
            gameResult.text = " You Lose";
            camaudio.clip = loseclip;
            mainListener.mute = !soundToggle.isOn;
            if (!mainListener.mute)
            {
                camaudio.Play();
            }
            gameResult.enabled = true;
            playerPrefSet(0, 9999);
            playerPrefdisp();
            EndGame(false);
        }
        else
        {
            // No line yet but time is up or play has ended: the round counts as a loss.
            if (gameover || currentTime < 0f)
            {
                gameResult.text = " You Lose";
                camaudio.clip = loseclip;
                mainListener.mute = !soundToggle.isOn;
                if (!mainListener.mute)
                {
                    camaudio.Play();
                }
                gameResult.enabled = true;
                playerPrefSet(0, 9999);
                playerPrefdisp();
                EndGame(false);
            }
            else {
                // Otherwise play continues: empty cells reopen for the next choice and the keypad
                // locks until a cell is chosen.
                for (int i = 0; i < gridbuttons.Length; i++)
                {
                    if (gridbuttons[i].GetComponentInChildren<Text>().text == " ")
                    {
                        gridbuttons[i].interactable = true;
                    }
                }
                for (int i = 0; i < numericopkeys.Length; i++)
                {
                    numericopkeys[i].GetComponent<Button>().interactable = false;
                }
                del.interactable = false;
                equals.interactable = false;
                // Every cell is marked and no line is complete: the game is a draw.
                if (!System.Array.Exists(gridbuttons, b => b.interactable))
                {
                    gameResult.text = " Draw";
                    gameResult.enabled = true;
                    EndGame(false);
                }
            }
        }
    }

    /// <summary>
    /// Checks the column from top-row cell currentGrid (0 to 2) through +3 and +6, e.g. cell 1
    /// checks 1, 4 and 7. Returns 1 if all three read "X", 0 for any other equal mark, -1
    /// otherwise; blanks are not tested here, so callers pass only a marked cell.
    /// </summary>
    private int gridEvaluateDown(int currentGrid)
    {
        string current;
        string next;
        string last;
        int result = -1;
        current = gridbuttons[currentGrid].GetComponentInChildren<Text>().text;
        next = gridbuttons[currentGrid + 3].GetComponentInChildren<Text>().text;
        if (next == current)
        {
            last = gridbuttons[currentGrid + 6].GetComponentInChildren<Text>().text;
            if (last == next)
            {
                if (last == "X")
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                };
            }
            else
            {
                result = -1;
            }
        }
        else
        {
            result = -1;
        }
        return result;
    }

    /// <summary>
    /// Cell 0 pairs with 4 and 8, cell 2 with 4 and 6; a blank first cell yields -1. Here "O" gives
    /// 0 and any other equal mark gives 1.
    /// </summary>
    private int gridEvalueDiaganol(int currentGrid)
    {
        int result = -1;

        string current1 = " ";
        string current2 = " ";
        string current3 = " ";
        current1 = gridbuttons[currentGrid].GetComponentInChildren<Text>().text;
        current2 = gridbuttons[4].GetComponentInChildren<Text>().text;
        if (currentGrid == 0)
        {
            current3 = gridbuttons[8].GetComponentInChildren<Text>().text;
        } else if (currentGrid == 2)
            current3 = gridbuttons[6].GetComponentInChildren<Text>().text;
        if (current1 != " ")
        {
            if (current1 == current2 && current1 == current3)
            {
                if (current1 == "O")
                {
                    result = 0;
                }
                else
                {
                    result = 1;
                };
            } else
            {
                result = -1;
            }
        }

        return result;
    }

    /// <summary>
    /// Checks the row from left-column cell currentGrid (0, 3 or 6) and the two cells to its right;
    /// a blank first cell never matches.
    /// </summary>
    private int gridEvaluateAccross(int currentGrid)
    {
        string current;
        string next;
        string last;
        int result = -1;
        current = gridbuttons[currentGrid].GetComponentInChildren<Text>().text;
        next = gridbuttons[currentGrid + 1].GetComponentInChildren<Text>().text;
        if (next == current && current != " ")
        {
            last = gridbuttons[currentGrid + 2].GetComponentInChildren<Text>().text;
            if (last == next)
            {
                if (last == "X")
                {
                    result = 1;
                }
                else
                {
                    result = 0;
                };
            }
            else
            {
                result = -1;
            }
        }
        else
        {
            result = -1;
        }
        return result;
    }

    /// <summary>
    /// Computes an arithmetic string with the XPath number() function on an empty document. XPath
    /// gives div and * precedence over + and -, so "2+3*4" yields 14, and "8/2" becomes "8 div 2"
    /// giving 4. A parse error is logged and the result stays 0.
    /// </summary>
    public static double Evaluate(string expression)
    {
        var loDocument = new XPathDocument(new System.IO.StringReader("<r/>"));
        var loNavigator = loDocument.CreateNavigator();
        string lcExpression = expression;
        double rl = 0.0;
        // Prepare some symbols
        lcExpression = new System.Text.RegularExpressions.Regex(@"([\+\-\*])").Replace(lcExpression, " ${1} ");
        // XPath reads "/" as a path step, so division and remainder are spelled div and mod.
        lcExpression = lcExpression.Replace("/", " div ").Replace("%", " mod ");
        try
        {
            rl =(double) loNavigator.Evaluate("number(" + lcExpression + ")");
        }
        catch
        {
            Debug.LogWarning("catch bad expression " + expression);
        }
        return rl;
    }

    /// <summary>
    /// Enables a random subset of keypad buttons. Counts come from maxnums and maxops; unless a
    /// non-empty key string is passed outside a challenge, that many distinct digits and operators
    /// are drawn, each removed from its list once chosen. At most 6 of 10 digits and 4 of 4
    /// operators are drawn, so the lists never run out.
    /// </summary>
    void showNumericKeypad(string keystouse)
    {
        string onekey;
        string numberkeyslist;
        string opslist;
        int nnums;
        int nops;
        // Random.Range with ints excludes the upper bound, so every index of the arrays can be
        // picked.
        nnums = maxnums[Random.Range(0, maxnums.Length)];
        nops = maxops[Random.Range(0, maxops.Length)];
        if (keystouse == string.Empty || ApplicationModel.inchallenge)
        {
            keystouse = string.Empty;
            numberkeyslist = defaultKeysList;
            opslist = defaultoplist;
            for (int i = 0; i < nnums; i++)
            {
                onekey = numberkeyslist.Substring(Random.Range(0, numberkeyslist.Length), 1);
                keystouse = keystouse + onekey;
                numberkeyslist = numberkeyslist.Replace(onekey, string.Empty);
            }
            for (int i = 0; i < nops; i++)
            {
                onekey = opslist.Substring(Random.Range(0, opslist.Length), 1);
                keystouse = keystouse + onekey;
                opslist = opslist.Replace(onekey, string.Empty);
            }
        }
        // Everything is disabled first so keys from the previous turn do not stay active.
        for (int i = 0; i < numericopkeys.Length; i++)
        {
            numericopkeys[i].GetComponent<Button>().interactable = false;
        };

        GameObject go;
        for (int i = 0; i < keystouse.Length; i++)
        {
            onekey = keystouse.Substring(i, 1);
            // The "/" key is tagged "Divide", matching the lookup in outop.
            if (onekey == "/")
            {
                go = GameObject.FindGameObjectWithTag("Divide");
                go.GetComponent<Button>().interactable = true;
            } else
            {
                go = GameObject.FindGameObjectWithTag(onekey);
                if (go != null)
                {
                    go.GetComponent<Button>().interactable = true;
                }
            }
        }
    }

	/// <summary>
	/// Stops play and shows end panels by mode: outside a challenge the final panel always shows,
	/// with play-again only outside a maze game; in a challenge a maze game hides the final panel,
	/// otherwise both show. All cells and keys are then locked.
	/// </summary>
	private void EndGame(bool wonorlost) {
		gameover = true;
		if (!ApplicationModel.inchallenge) {
            finalGameOver.SetActive(true);
            if (!ApplicationModel.inmazegame)
            {
                playagain.SetActive(true);
            }
        }
		else
        {
            if (ApplicationModel.inmazegame)
            {
                finalGameOver.SetActive(false);
            } else
            {
                finalGameOver.SetActive(true);
                playagain.SetActive(true);
            }
        }
		for (int i = 0; i < numericopkeys.Length; i++)
		{
			numericopkeys[i].GetComponent<Button>().interactable = false;
		}
		for (int i = 0; i < gridbuttons.Length; i++)
		{
			gridbuttons[i].interactable = false;
		}
		equals.interactable = false;
		del.interactable = false;
	}


	/// <summary>
	/// Returns to the MainMenu scene after resetting shared state in ApplicationModel, only when
	/// the GameOver-tagged button is found and interactable.
	/// </summary>
	public void loadgameoverscreen()
	{
		GameObject go = GameObject.FindGameObjectWithTag("GameOver");
		bool gameoverAn = false;
		if (go != null)
		{
			gameoverAn = go.GetComponent<Button>().interactable;
		}
		if (gameoverAn)
		{
			resetGameVars();
            SceneManager.LoadScene("MainMenu");
        }
	}

	public void resetGameVars()
	{
        ApplicationModel.resetGameVars();
    }

    /// <summary>
    /// canMute tracks whether sound is on; each call flips it, the camera AudioSource mute and
    /// ApplicationModel.soundonoff, which Start reads to set the toggle on load.
    /// </summary>
    public void ToggleSound()
    {
        if ((canMute))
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
