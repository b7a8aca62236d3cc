/*
 * Runs a timed pyramid puzzle of fifteen cells in rows of one to five (indices 0, 1–2, 3–5, 6–9,
 * 10–14), played upward from the bottom row. Picking a cell, by button or by its hint letter,
 * draws a random target number and unlocks a random set of digit and operator keys. The typed
 * formula is scored by an XPath evaluation when equals is pressed, when another cell is picked or
 * when time runs out. A hit marks the cell O and opens the row above, a miss marks it X and leaves
 * the row open, and GridEvaluate decides win or loss from the top cell or from a row full of
 * misses. Wins, losses, best time and retry points persist through PlayerPrefManager2, while
 * ApplicationModel carries sound, prize and mode flags between scenes.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;
using System.Xml.XPath;
using System.IO;

public class FormulaSolverTPRY : MonoBehaviour {
	public Text UITime;
	public Text Answer;
	public Text Formula;
	public Text gameResult;
	public Text enteredAnswer;
	public GameObject[] numericopkeys;
	public Button[] gridbuttons ;
	/// <summary>
	/// Index into gridbuttons of the cell whose formula is pending; assignAnswertoButton treats 0
	/// as no cell picked yet.
	/// </summary>
	private int currentbutton  ;
	public GameObject finalGameOver;
	public GameObject playagain;
	public GameObject retrybutton;

	public Sprite[] osymbol;
	public Sprite[] xysmbol;
	public Sprite blank;
	public Sprite prohibited;
	public Text outPrize;
	public Button equals;
	public Button del;
	private int myanswer;
	private int outtotal;
	private string prizeToWin;
	private string answerpart;
	public float currentTime;
	public string defaultKeysList = "0123456789";
	public string defaultoplist = "+-/X";
	public float startTime = 100f;
	public AudioClip normalclip;
	public AudioClip winclip;
	public AudioClip loseclip;
	public AudioSource camaudio;
	public Text playername;
	public Text winstext;
	public Text losstext;
	public Text bestTime;
	public Text points;
	private int playernum = 1;
	/// <summary>
	/// Last operator appended by outop; set to a single space whenever a cell is picked, which
	/// tells EvaluateFormula there is nothing to score yet.
	/// </summary>
	private string lastop;
	private bool shifted;
	/// <summary>
	/// True once the round has ended; Update then only listens for Space and Home.
	/// </summary>
	private bool gameover;
	private int playerMaxNums;
	private int gamelevel = 2;
	private int playerMaxOps;
	/// <summary>
	/// Tag such as "G12" of the last picked cell, kept so retrybuttonproc can redraw that same
	/// cell.
	/// </summary>
	private string lastbuttontag;
	private float inmazeAnswer;
	/// <summary>
	/// Keys to unlock, as a string of digit and operator characters; emptied on each pick so
	/// showNumericKeypad draws a new random set.
	/// </summary>
	private string keystouse;
	private string mazeAnswerText = "Maze Answer:  ";
	private string yourAnswerText = "Your Answer:  ";
	/// <summary>
	/// Selects which sprite from osymbol and xysmbol marks hits and misses, chosen in Start from
	/// the player's stored symbol.
	/// </summary>
	private int symbolindex;
	private string xoroout;
	public Camera mcamera;
	private AudioSource mainListener;
	/// <summary>
	/// True while sound is on; ToggleSound flips it together with the listener's mute flag.
	/// </summary>
	private bool canMute =true;
	public Toggle soundToggle;

	/// <summary>
	/// Caps on how many distinct digits and operators showNumericKeypad unlocks; one entry of each
	/// is drawn at random per cell, and Start overwrites these literal values from the player's
	/// settings.
	/// </summary>
	private int[] maxnums = {4,5,6,4,5,6,6,5,4,5,4,5,4,5,4,5,4,5,4,6,6,4,5,6,5,4,5};
	private int[] maxops ={ 1,2,3,2,1,1,2,4,2,2,3,1,4,3,1,4,1,2,1,3,2,3,2,1,2,3,4};

	static Dictionary<string, int> digitvalues = new Dictionary<string, int> () {

		{"1", 1},
		{"2", 2 },
		{"3",3 },
		{"4",4 },
		{"5",5},
		{"6",6 },
		{"7",7 },
		{"8",8 },
		{"9",9 },
		{"0",0 }

	};

	public FormulaSolverTPRY()
	{

	}



	void Start () {
		// iniatlize Maxnums from player prefs data
		playerMaxNums = PlayerPrefManager2.GetNumNums (playernum,gamelevel);
		Debug.LogWarning ("Player Max Nums " + playerMaxNums);
		// Every entry starts at 4 and later checks override earlier ones, so with a stored value
		// of 6, index 0 becomes 5 (even beats multiple of three), index 3 becomes 6 and index 1
		// stays 4. A stored 5 gives 5 on even and 4 on odd indices; a stored 4 leaves all at 4.
		for(int i=0;i< maxnums.Length;i++) {
			maxnums [i] = 4;
			if (i % 3==0 && playerMaxNums ==6) {
				maxnums [i] = playerMaxNums;
			}
			if(i % 2==0 && playerMaxNums !=4) {
				maxnums[i] = 5;
			}
		}
		playerMaxOps = PlayerPrefManager2.GetNumOperators (playernum,gamelevel);
		Debug.LogWarning ("Player Prefs  " + playerMaxOps);
		// Same scheme for operators, later checks winning: for a stored 4, index 0 gets 4, index 3
		// gets 3 and index 1 keeps 2; a stored 1 gives 1 on even indices and 2 on odd ones. No
		// entry exceeds the four characters of the default defaultoplist.
		for(int i=0;i< maxops.Length;i++) {
			maxops [i] = 2; // this is the default for the pyramid sets up for only the level of 2 maximum no triangles or 3
			if (i % 2==0 && playerMaxOps ==1) {
				maxops [i] = 1;
			}
			if (i % 3==0 && playerMaxOps > 2) {
				maxops [i] = 3;
			}
			if (i % 4==0 && playerMaxOps > 3) {
				maxops [i] = 4;
			}

		}

		// The camera's AudioSource mute follows the saved sound setting, and canMute is kept equal
		// to it so the first ToggleSound call flips the right way.
		mainListener = mcamera.GetComponent<AudioSource>();
        soundToggle.isOn = ApplicationModel.soundonoff;
        canMute = soundToggle.isOn;
		mainListener.mute = !soundToggle.isOn;
		camaudio.clip = normalclip;
			if (!mainListener.mute) {
				camaudio.Play();
		}
		prizeToWin = ApplicationModel.currentprize;
		outPrize.text = string.Empty;
		gameResult.enabled = false;
		enteredAnswer.text = yourAnswerText;
		// A target and key set can arrive from the maze scene through ApplicationModel; the first
		// pick replaces both.
		inmazeAnswer = ApplicationModel.mazeAnswer;
		keystouse = ApplicationModel.prizesWon;
		Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");
		gameover = false;
		playagain.SetActive (false);
		finalGameOver.SetActive (false);
		retrybutton.SetActive (false);
		currentTime = PlayerPrefManager2.GetGameTime(playernum,gamelevel);
		Debug.LogWarning ("Game time " + currentTime.ToString ());
		// The stored symbol string picks the sprite pair; a value not listed leaves index 0.
		xoroout = PlayerPrefManager2.GetPlayerSymbol (playernum,0);
		symbolindex = 0;
		switch (xoroout) {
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
		// Only the bottom row is open at first, and every keypad key stays off until a cell is
		// picked.
		setGridvalues ();
		for (int i = 0; i < numericopkeys.Length; i++) {
			numericopkeys [i].GetComponent<Button> ().interactable = false;
		}
		del.interactable = false;
		equals.interactable = false;

		del.interactable = false;
		equals.interactable = false;
		PlayerPrefManager2.setLastLevelPlayed ("Pyramid", playernum);
		playerPrefdisp();

	}
	public void setGridvalues() { // set the unused keys to images
		// One hint letter per cell index; each letter is the key Update maps to that cell's tag, p
		// to G1 through v to G15.
		string keycompare = "polikmjuyhnbgtv";
		Text[] gridbuttontext;
		for (int i = 0; i < gridbuttons.Length; i++) { 
			// Each grid button is read as having at least two Text children: [0] holds the target
			// or the O/X mark, [1] the hint letter.
			gridbuttontext =	gridbuttons[i].GetComponentsInChildren<Text> ();
			gridbuttontext [0].text =" ";
			// Cells 0–9 start locked with the prohibited sprite; cells 10–14, the bottom row, open
			// with their hint letter.
			if (i < 10) {
				gridbuttons [i].interactable=false;
				gridbuttons[i].image.sprite = prohibited;
				gridbuttontext[1].text =" ";
			} else {
				gridbuttons[i].image.sprite = blank;
				gridbuttons [i].interactable = true;
				gridbuttontext[1].text = keycompare.Substring(i,1);
			}
		}

	}
	/// <summary>
	/// Refreshes the name, wins, losses, best time and points labels from the stored values for
	/// this player and level; called after every change to them.
	/// </summary>
	public void playerPrefdisp() {
		Debug.LogWarning ("PlayerPRefDisp " + playernum.ToString () + " " + gamelevel.ToString ());
		playername.text = "Name: " + PlayerPrefManager2.GetName (playernum);
		winstext.text = "Wins: " + PlayerPrefManager2.GetWins (playernum,gamelevel).ToString() ;
		losstext.text = "Lost: " + PlayerPrefManager2.GetLoss (playernum,gamelevel).ToString();
		bestTime.text = "Best Time: " + PlayerPrefManager2.GetLowTime (playernum,gamelevel).ToString();
		points.text = "Points: " + PlayerPrefManager2.GetCoinsCollected (playernum,gamelevel).ToString();
		Debug.LogWarning ("PlayerPrefDisp 2");
	}
	/// <summary>
	/// Records one finished round: a win adds one win and one point, a loss adds one loss.
	/// timeelapsed is the seconds left on the clock, so a larger value is better.
	/// </summary>
	public void playerPrefSet(int winorloss,int timeelapsed) {
		int wins = PlayerPrefManager2.GetWins (playernum,gamelevel);
		int loss;
		int coinscollected = PlayerPrefManager2.GetCoinsCollected (playernum,gamelevel);
		loss = PlayerPrefManager2.GetLoss (playernum,gamelevel);
		if (winorloss == 1) {
			wins = wins + 1;
			PlayerPrefManager2.SetWins (wins,playernum,gamelevel);
			coinscollected = coinscollected + 1;
			PlayerPrefManager2.SetCoinsCollected (coinscollected,playernum,gamelevel);
		} else {
			loss = loss + 1;
			PlayerPrefManager2.SetLoss (loss,playernum,gamelevel);
		}
		// 9999 is treated as no best time yet, and only a win can replace it. Example: stored 40,
		// a win with 55 seconds left stores 55, while a win with 30 left keeps 40.
		int lastTime = PlayerPrefManager2.GetLowTime(playernum,gamelevel);
		Debug.LogWarning ("Best Time " + lastTime.ToString() + "  timeelapsed " + timeelapsed.ToString() );
		if (timeelapsed > lastTime || lastTime == 9999) {
			if (winorloss == 1) {
			    PlayerPrefManager2.SetLowTime (timeelapsed,playernum,gamelevel);
			    lastTime = timeelapsed;
			}
		}
		// The final save passes the updated totals and whichever best time is now current.
		PlayerPrefManager2.SavePlayerState(wins,loss,lastTime,coinscollected,playernum,gamelevel);
	}
	/// <summary>
	/// Spends one point to give the last picked cell a new target and key set before its formula is
	/// scored. The tag's number minus one is the cell index, so "G12" gives 11.
	/// </summary>
	public void retrybuttonproc() {
		int numretrys = PlayerPrefManager2.GetCoinsCollected (playernum,gamelevel);
		Debug.LogWarning ("retry Button " + numretrys);
		if (numretrys > 0) {
			numretrys -= 1;
			PlayerPrefManager2.SetCoinsCollected (numretrys,playernum,gamelevel);
			playerPrefdisp ();
			int btoget = int.Parse (lastbuttontag.Substring(1,lastbuttontag.Length-1))-1;
			Debug.LogWarning (" " + lastbuttontag);
			GameObject lastbutton = GameObject.FindGameObjectWithTag (lastbuttontag);
			Text[] gridbuttontext =	gridbuttons[btoget].GetComponentsInChildren<Text> ();
			gridbuttontext [0].text =" ";
			gridbuttontext [1].text =" ";
			// Re-enabling the cell is needed because assignAnswertoButton had locked every cell
			// and ignores a pick whose tagged button is not interactable.
			gridbuttons [btoget].interactable = true;
			// No operator is pending, so assignAnswertoButton does not score the formula being
			// replaced.
			lastop = " ";
			assignAnswertoButton( lastbuttontag);
		}

	}
	//called when answer randomizer in maze is activated
	public void assignAnswertoButton(string buttontag) {
		// Does nothing unless the object tagged buttontag exists and its button is interactable,
		// which limits picks to the open row.
		int btoget;
		bool validButton = false;
		btoget = int.Parse (buttontag.Substring(1,buttontag.Length-1))-1;
		int maxAnswer;
		int numretrys;
		GameObject button = GameObject.FindGameObjectWithTag (buttontag);
		if (button != null) {
			validButton = button.GetComponent<Button> ().interactable;
		}
		Debug.LogWarning (" " + validButton + " " + btoget);
		if (validButton) {
			lastbuttontag = buttontag;
			// If a cell was picked earlier, its pending formula is scored first; EvaluateFormula
			// skips that when no operator was typed since the pick.
			if (currentbutton == 0) {
				currentbutton = btoget;
			} else { // evaluate
				EvaluateFormula ();
				currentbutton = btoget;
			}
			// Retry is offered only when the player has at least one point to spend.
			numretrys = PlayerPrefManager2.GetCoinsCollected (playernum,gamelevel);
			Debug.LogWarning (" Points Available for retry " + numretrys);			
			if (numretrys > 0) {
				Debug.LogWarning (" Points Available for retry assignAnswertoBu " + numretrys);
				retrybutton.SetActive (true);
			} else {
				retrybutton.SetActive (false);
				Debug.LogWarning ("Retry Set Active False assignAnswertoButton");
			}
			maxAnswer = PlayerPrefManager2.GetMaxAnswer(playernum,gamelevel);
			// Random.Range with int bounds excludes the upper bound, so the target lies between 10
			// and maxAnswer minus 1.
			inmazeAnswer = Random.Range (10, maxAnswer);
			Answer.text = mazeAnswerText + inmazeAnswer.ToString ("0");
			// Clearing keystouse makes showNumericKeypad draw a fresh random set of digits and
			// operators.
			keystouse = string.Empty;
			lastop = " ";
			Text[] gridbuttontext =	gridbuttons[btoget].GetComponentsInChildren<Text> ();
			gridbuttontext [0].text =" ";
			gridbuttontext [1].text =" ";
			gridbuttontext [0].text = inmazeAnswer.ToString ("0");
			Formula.text = string.Empty;
			showNumericKeypad (keystouse);
			equals.interactable = true;
			del.interactable = true;
			gridbuttons[btoget].interactable = false;
			// Every cell is locked until GridEvaluate reopens a row, so only one cell is in play
			// at a time.
			for (int i = 0; i < gridbuttons.Length; i++) {
				gridbuttons [i].interactable = false;
			}
		}

	}
	/// <summary>
	/// Resets the board in place, without reloading the scene, and only when the button tagged
	/// PlayAgain is interactable; grid, panels, music and timer return to their starting state and
	/// currentbutton goes back to 0.
	/// </summary>
	public void playAgain() {
		// reload scene
		bool playAgainEnabled = false ;

		GameObject go = GameObject.FindGameObjectWithTag("PlayAgain");
		if (go != null) {
			playAgainEnabled = go.GetComponent<Button> ().interactable;
		}
		if (playAgainEnabled) {
			// reset the game screen from here insead of scene change
			Formula.text = "Formula";
			lastop = string.Empty;
			setGridvalues ();
			playagain.SetActive (false);
			finalGameOver.SetActive (false);
			Debug.LogWarning("Play Again set retry button false");
			retrybutton.SetActive (false);
			currentbutton = 0;
			gameResult.enabled = false;
			camaudio.clip = normalclip;
			if (!mainListener.mute) {
				camaudio.Play();
			}
			if (ApplicationModel.formulaSolveTime == -1 ) { // no time was carried from previous game so use the start time
			currentTime = startTime;
			} else {
				currentTime =  ApplicationModel.formulaSolveTime ;
			}
			currentTime = PlayerPrefManager2.GetGameTime(playernum,gamelevel);
			gameover = false;
			playerPrefdisp();
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		// The clock keeps counting down every frame, even after the round ends.
		currentTime -= Time.deltaTime;
		
		if (!gameover) {
			// else not game over

			if (currentTime < 0) {
				// On time-out the pending formula is scored once, since EvaluateFormula runs
				// regardless of lastop when currentTime is negative, and gameover stops this
				// branch from repeating.
				EvaluateFormula();
				gameover = true;
			}else {
				UITime.text = "Time: " + OutTime (currentTime);				
			}
			// Keyboard input mirrors the on-screen buttons: outnumber and outop check that the
			// matching button is interactable, so locked keys are ignored.
			if (Input.GetKeyDown (KeyCode.Alpha0) || Input.GetKeyDown (KeyCode.Keypad0)) {
				outnumber ("0");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha1) || Input.GetKeyDown (KeyCode.Keypad1)) {
				outnumber ("1");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha2) || Input.GetKeyDown (KeyCode.Keypad2)) {
				outnumber ("2");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha3) || Input.GetKeyDown (KeyCode.Keypad3)) {
				outnumber ("3");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha4) || Input.GetKeyDown (KeyCode.Keypad4)) {
				outnumber ("4");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha5) || Input.GetKeyDown (KeyCode.Keypad5)) {
				outnumber ("5");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha6) || Input.GetKeyDown (KeyCode.Keypad6)) {
				outnumber ("6");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha7) || Input.GetKeyDown (KeyCode.Keypad7)) {
				outnumber ("7");
			}
			else if (Input.GetKeyDown (KeyCode.Alpha8) || Input.GetKeyDown (KeyCode.Keypad8)) {
				// Shift with 8 is read as the multiply sign rather than the digit.
				if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift) ) {
					outop ("*");
				}
				else {
					outnumber ("8");
				}
			}
			else if (Input.GetKeyDown (KeyCode.Alpha9) || Input.GetKeyDown (KeyCode.Keypad9)) {

				outnumber ("9");
			}
			else if (Input.GetKeyDown (KeyCode.Plus) || Input.GetKeyDown (KeyCode.KeypadPlus)) {

				outop ("+");
			}
			else if (Input.GetKeyDown (KeyCode.Minus) || Input.GetKeyDown (KeyCode.KeypadMinus)) {
				outop ("-");
			}
			else if (Input.GetKeyDown (KeyCode.Asterisk) || Input.GetKeyDown (KeyCode.KeypadMultiply)) {
				outop ("*");
			}
			else if (Input.GetKeyDown (KeyCode.Slash) || Input.GetKeyDown (KeyCode.KeypadDivide)) {
				outop ("/");
			}

			else if ((Input.GetKeyDown (KeyCode.Delete) || Input.GetKeyDown (KeyCode.Backspace)) && del.interactable) {
				delone ();
			}
			else if (Input.GetKeyDown (KeyCode.Equals) || Input.GetKeyDown (KeyCode.KeypadEquals)) {
				// Shift+= is read as '+'. A plain '=' scores the formula while equals can be used.
				if (Input.GetKey (KeyCode.LeftShift) || Input.GetKey (KeyCode.RightShift) ) {
					outop ("+");
				}
				else if (equals.interactable) {
					EvaluateFormula ();
				}
			}
			else if (Input.GetKeyDown(KeyCode.P)) {
				// Letter keys pick cells by tag; each letter matches the hint shown on that cell
				// by setGridvalues.
				assignAnswertoButton ("G1");		
			}
			else if (Input.GetKeyDown(KeyCode.O)) {
				assignAnswertoButton ("G2");		
			}

			else if (Input.GetKeyDown(KeyCode.L)) {
				assignAnswertoButton ("G3");		
			}

			else if (Input.GetKeyDown(KeyCode.I)) {
				assignAnswertoButton ("G4");		
			}
			else if (Input.GetKeyDown(KeyCode.K)) {
				assignAnswertoButton ("G5");		
			}
			else if (Input.GetKeyDown(KeyCode.M)) {
				assignAnswertoButton ("G6");		
			}
			else if (Input.GetKeyDown(KeyCode.J)) {
				assignAnswertoButton ("G7");		
			}
			else if (Input.GetKeyDown(KeyCode.U)) {
				assignAnswertoButton ("G8");		
			}			
			else if (Input.GetKeyDown(KeyCode.Y)) {
				assignAnswertoButton ("G9");		
			}
			else if (Input.GetKeyDown(KeyCode.H)) {
				assignAnswertoButton ("G10");		
			}
			else if (Input.GetKeyDown(KeyCode.N)) {
				assignAnswertoButton ("G11");		
			}
			else if (Input.GetKeyDown(KeyCode.B)) {
				assignAnswertoButton ("G12");		
			}
			else if (Input.GetKeyDown(KeyCode.G)) {
				assignAnswertoButton ("G13");		
			}
			else if (Input.GetKeyDown(KeyCode.T)) {
				assignAnswertoButton ("G14");		
			}
			else if (Input.GetKeyDown(KeyCode.V)) {
				assignAnswertoButton ("G15");		
			}
			else if (Input.GetKeyDown(KeyCode.Greater) && retrybutton.activeInHierarchy) {
				// The greater-than key spends a retry only while the retry button is visible.
				retrybuttonproc ();		
			}
		}




		else if (Input.GetKeyDown(KeyCode.Space)) {
			// After the round ends, Space restarts the board and Home returns to the main menu,
			// each only when its button is interactable.
			playAgain();

		}
		else if (Input.GetKeyDown(KeyCode.Home)) {
			loadgameoverscreen();

		}
	}
	/// <summary>
	/// Appends a digit only when the key tagged with that digit is interactable; the placeholder
	/// text "Formula" is replaced rather than extended.
	/// </summary>
	public void outnumber(string outnum) {
		GameObject go =  GameObject.FindGameObjectWithTag(outnum);
		bool isEnabled=false;
		if (go != null) {
			isEnabled = go.GetComponent<Button> ().interactable;				
		}
		if (isEnabled) {
			if (Formula.text == "Formula") {
				Formula.text = outnum;
			}
			else {
				Formula.text = Formula.text + outnum;
			}
		}
	}
	/// <summary>
	/// Appends an operator on a new line only when its key is unlocked and the formula is not
	/// empty, not the placeholder and does not already end in an operator. Example: "12" with +
	/// becomes "12\n+", and a second + is ignored. '/' and '*' are looked up by the tags "Divide"
	/// and "X".
	/// </summary>
	public void outop(string op) {
		int	len = Formula.text.Length;
		string lastchar;
		int found=0;
		GameObject go;
		bool isEnabled=false;
		if (op == "/") {
			go =  GameObject.FindGameObjectWithTag("Divide");
			isEnabled = go.GetComponent<Button> ().interactable;	
		} 
		else {
			if (op=="*") {
				go =  GameObject.FindGameObjectWithTag("X");
			}
			else {
				go =  GameObject.FindGameObjectWithTag(op);
			}
		
			if (go != null) {
				isEnabled = go.GetComponent<Button> ().interactable;				
			}
		}
		if (isEnabled) {
			if (len > 0) {
				if (Formula.text != "Formula") {
					lastchar = Formula.text.Substring (Formula.text.Length - 1, 1);
					found = "*/-+".IndexOf (lastchar);
					if (found == -1) {
						Formula.text = Formula.text + "\n" + op;
						// lastop records that an operator was typed, which lets EvaluateFormula
						// score this cell.
						lastop = op;
					}
				}
			}
		}
	}
	public void delone() {
		string strippedtext;
		string ftext = Formula.text;
		// outop puts a line break before each operator, so the operator and its line go in one
		// press.
		if (Formula.text.Length > 0) {
			// An empty formula is left unchanged.
			string checknewline = Formula.text.Substring (ftext.Length - 1, 1);
			if (checknewline == "\n" || checknewline == "\r") {
				ftext = ftext.Substring (0, ftext.Length - 1);

			}
		

		// Example: "12\n+" drops the "+" to "12\n" and the trim leaves "12"; "12\n+3" drops only
		// the "3".
		strippedtext = ftext.Substring(0,ftext.Length-1);
		Formula.text = strippedtext.TrimEnd('\n', '\r');

		}

	}
	/// <summary>
	/// Formats seconds as zero-padded minutes and seconds, dropping fractions: 125.7 gives 2
	/// minutes and 5 seconds, shown as "02:05".
	/// </summary>
	public string OutTime(float intime) {
		string displaystring;
		int minutes = Mathf.FloorToInt (intime / 60F);
		int seconds = Mathf.FloorToInt (intime - minutes * 60);
		displaystring = minutes < 10 ? "0"+ minutes.ToString () : minutes.ToString ();
		displaystring += ":";
		displaystring += seconds < 10 ? "0" + seconds.ToString () : seconds.ToString ();
		return displaystring;
	}

	/// <summary>
	/// Scores the formula for the current cell, marks it O on a hit or X on a miss, then lets
	/// GridEvaluate decide what opens next or whether the round ends.
	/// </summary>
	public void EvaluateFormula() {
		Debug.LogWarning ("Evaluating Formula");
		// Runs only when an operator was typed since the pick or when time has run out.
		if (lastop != " " ||  currentTime < 0) {
			string txt = Formula.text.Replace ("\n", string.Empty); // removed spaces for new format
			
			// A trailing operator is dropped so a half-typed formula can still be scored: "12+3*"
			// becomes "12+3".
			if (txt.EndsWith ("*") || txt.EndsWith ("+") || txt.EndsWith ("-") || txt.EndsWith ("/")) {
				txt = txt.Substring (0, txt.Length - 1);
			}
			
			
			double result = Evaluate (txt);
			
			enteredAnswer.text = yourAnswerText + result.ToString ("0");
			double mazeAnswer = inmazeAnswer;
			// Both values are compared after rounding to whole numbers, so with a target of 25 a
			// result of 24.6 counts as a hit and 24.4 as a miss.
			if (result.ToString("0") == mazeAnswer.ToString("0")) {
				// The mark goes into the cell's first Text child, which GridEvaluate and
				// checksquare read back.
				gridbuttons [currentbutton].GetComponentInChildren<Text> ().text = "O";
				gridbuttons[currentbutton].image.sprite = osymbol[symbolindex];
				GridEvaluate ();
			} else if (currentTime < 0) {
				gridbuttons [currentbutton].GetComponentInChildren<Text> ().text = "X";
				gridbuttons [currentbutton].image.sprite = xysmbol [symbolindex];
				GridEvaluate ();
			} else {
				gridbuttons [currentbutton].GetComponentInChildren<Text>().text = "X";
				gridbuttons[currentbutton].image.sprite = xysmbol[symbolindex];
				GridEvaluate();
			}

		}
	}
	/// <summary>
	/// Scans cells from the top; bresult 0 is a win, 1 a loss, 2 a hit that opens the row above,
	/// and -1 means keep scanning. lastlevel names the row to open next, 0 being the top cell and 4
	/// the bottom row.
	/// </summary>
	private void GridEvaluate() {
		int bresult;
		int lastlevel;
		string celltext;
		string keycompare = "polikmjuyhnbgtv";
		Text[] gridbuttontext;
		// level with 15 squares
		bresult = -1;
		lastlevel = 4;
		retrybutton.SetActive (false); // retry disable available unit points won
		for (int i = 0; i < gridbuttons.Length; i++) { 
			celltext = gridbuttons[i].GetComponentInChildren<Text>().text;
			// Blank cells are skipped, and once bresult leaves -1 no later cell changes the
			// outcome.
			if (celltext != " " && bresult == -1) {
				// The top cell ends the round either way: O wins, anything else loses.
				if (i == 0) {
					Debug.LogWarning (" Level 0 check " + i);
					if (celltext == "O") {
						bresult = 0;
					}
					else {
						bresult=1;
					}
				}
				if (i==1 || i==2) {
					Debug.LogWarning (" Level 1 check " + i);
					// A failed cell ends the game only when its whole row is filled with misses
					// (checksquare returns 1). Otherwise the same row stays open.
					if (celltext != "O") {
						bresult = checksquare (1,2);
						if (bresult != 1) {
							lastlevel = 1;
						}
					}
					else if (celltext == "O") {
						bresult = 2;
						lastlevel = 0;
					}
			}
				if (i==3 || i==4 || i==5 ) {
					Debug.LogWarning (" Level 2 check " + i);
					if (celltext != "O") {
						bresult = checksquare (3,5);
						if (bresult != 1) {
							lastlevel = 2;
						}
					}
					else {
						lastlevel = 1;
						bresult = 2;
					}
				}
				// Example: a hit at cell 12 opens cells 6–9; a later miss at cell 7 gets -1 from
				// checksquare since 6, 8 and 9 are blank, the scan reaches cell 12 and keeps
				// lastlevel at 3, so that row stays open.
				if (i>=6 && i<=9) {
					Debug.LogWarning (" Level 3 check " + i);
					if (celltext != "O") {
						bresult = checksquare (6,9);
						if (bresult != 1) {
							lastlevel = 3;
						}
					} 
					else {
						lastlevel = 2;
						bresult = 2;
					}
				}
				// The bottom row ends the round only when all five of its cells are misses.
				if (i>=10) {
					Debug.LogWarning (" Level 4 check " + i);
					if (celltext != "O") {
						bresult = checksquare (10,14);
						if (bresult != 1) {
							lastlevel = 4;
						}
					} 
					else {
						lastlevel = 3;
						bresult = 2; // level down if could not get to a level 3
					}
				}
			}
		}
		Debug.LogWarning (" next level " + lastlevel);
		// A win stores the whole seconds left as the round's time, replays the win clip if sound
		// is on and ends the round.
		if (bresult == 0) {
			gameResult.text = " You Win";
			camaudio.clip = winclip;
			mainListener.mute = !soundToggle.isOn; 
			if (!mainListener.mute) {
				camaudio.Play();
			}
			playerPrefSet (1,(int)currentTime);
			playerPrefdisp();
			gameResult.enabled = true;
		
			EndGame (true);
		} else if (bresult == 1) {
			gameResult.text = " You Lose";
			camaudio.clip = loseclip;
			mainListener.mute = !soundToggle.isOn; 
			if (!mainListener.mute) {
				camaudio.Play();
			}
			// A loss passes 9999 as the time, which playerPrefSet never stores as a best time.
			playerPrefSet (0,9999);
			playerPrefdisp();
			gameResult.enabled = true;

			EndGame (false);

		}  else if (gameover || currentTime < 0) {
			gameResult.text = " You Lose";
			camaudio.clip = loseclip;
			mainListener.mute = !soundToggle.isOn; 
			if (!mainListener.mute) {
				camaudio.Play();
			}
			playerPrefSet (0,9999);
			playerPrefdisp();
			gameResult.enabled = true;
			EndGame (false);
		} else { // must still have squares to fill so do some setups
			// Unlocks the still-blank cells of row lastlevel with their hint letters, then locks
			// the keypad, delete and equals until the next pick.
			for (int k = 0; k < gridbuttons.Length; k++) { 
				gridbuttontext =	gridbuttons[k].GetComponentsInChildren<Text> ();
				if (gridbuttontext [0].text == " ") {
					 if (lastlevel == 0 && k == 0) {
						gridbuttons [k].interactable = true;
						gridbuttons[k].image.sprite = blank;
						gridbuttontext[1].text =keycompare.Substring(k,1);
					}
					if (lastlevel == 1 && k == 1 | k==2) {
						gridbuttons [k].interactable = true;
						gridbuttons[k].image.sprite = blank;
						gridbuttontext[1].text =keycompare.Substring(k,1);
					}
					if (lastlevel == 2 && k >= 3 && k <= 5) {
						gridbuttons [k].interactable = true;
						gridbuttons[k].image.sprite = blank;
						gridbuttontext[1].text = keycompare.Substring(k,1);
					}
					if (lastlevel == 3 && k >= 6 && k <= 9) {
						gridbuttons [k].interactable = true;
						gridbuttons[k].image.sprite = blank;
						gridbuttontext[1].text = keycompare.Substring(k,1);
					}
					if (lastlevel == 4 && k >= 10 && k <= 14) {
						gridbuttons [k].interactable = true;
						gridbuttons[k].image.sprite = blank;
						gridbuttontext[1].text = keycompare.Substring(k,1);
					}
				}
			}
			for (int k = 0; k < numericopkeys.Length; k++) {
				numericopkeys [k].GetComponent<Button> ().interactable = false;
			}
			del.interactable = false;
			equals.interactable = false;
		}
	}

	/// <summary>
	/// Returns 1 when every cell from start to endset, inclusive, is a miss, or -1 if any is still
	/// blank or a hit.
	/// </summary>
	private int checksquare(int start,int endset) {
		int bresult=1;
		string strcheck;
		for (int j=start;j <= endset; j++) { 
			strcheck = gridbuttons [j].GetComponentInChildren<Text> ().text;
			// Any other text, such as "X" or a target not yet scored, counts as a miss.
			if (strcheck == " " || strcheck == "O") {
				bresult = -1;

			}
		}
		return bresult;
	}
	/// <summary>
	/// Computes an arithmetic expression with the XPath 1.0 engine of System.Xml: a one-element
	/// document only supplies a navigator, and number(...) makes the result a double. Spaces go
	/// around +, - and *, and / and % become div and mod, so "12+3*2" becomes "12 + 3 * 2" and
	/// gives 18, and "7/2" gives 3.5. An expression XPath rejects is logged and yields 0.
	/// </summary>
	public static double Evaluate(string expression)
	{
		// Evaluate Expression.
		
		var xPathDocument = 
			new XPathDocument (new StringReader ("<r/>"));
		var xPathNavigator = xPathDocument.CreateNavigator ();
		
		string testexpression = expression;
		double evalanswer = 0;
		testexpression = new Regex(@"([\+\-\*])") 
			.Replace(testexpression, " ${1} ");
		testexpression = testexpression.Replace("/", " div ")
			.Replace("%", " mod ");
		
		
		
		
		try {
			evalanswer = (double)xPathNavigator.Evaluate("number("+ testexpression + ")");
		} catch {
			Debug.LogWarning ("catch bad expression "+ expression);
		}	
		return evalanswer;
	}
	/// <summary>
	/// Unlocks keys for the current cell. With no key list, or in challenge mode, it draws
	/// randnummax distinct digits and randopmax distinct operators; removing each pick from its
	/// source string prevents repeats, so caps 4 and 2 can give "3807+X". Then every key is locked
	/// and each listed character unlocks the key with that tag, '/' using "Divide".
	/// </summary>
	private void showNumericKeypad(string keystouse) {
		// disable all the keys 
		// reenable the keys for the operator
		string skey;
		string inputNum;string testoperators;
		int randnummax =  maxnums[Random.Range(0,maxnums.Length)];
		int randopmax = maxops [Random.Range (0, maxops.Length)];


		if (keystouse == string.Empty || ApplicationModel.inchallenge ) { // do a random setup new setup level 0  eg. 024
			
			keystouse = string.Empty ;
			inputNum = defaultKeysList;
			testoperators = defaultoplist;
			for (int i = 0; i < randnummax; i++) {
				skey = inputNum.Substring (Random.Range (0, inputNum.Length),1);
				keystouse = keystouse + skey;
				inputNum = inputNum.Replace (skey, string.Empty);
			}
			for (int i = 0; i < randopmax; i++) {
				skey = testoperators.Substring (Random.Range (0, testoperators.Length),1);
				keystouse = keystouse + skey;
				testoperators = testoperators.Replace (skey, string.Empty);
			}
		}
		 

		for (int i = 0; i < numericopkeys.Length; i++) {
			numericopkeys [i].GetComponent<Button> ().interactable = false;
		}
		for (int i = 0; i < keystouse.Length; i++) {
			skey = keystouse.Substring (i, 1);
			if (skey == "/") {
				GameObject g = GameObject.FindGameObjectWithTag ("Divide");
				g.GetComponent<Button> ().interactable = true;
			} else {
				GameObject g = GameObject.FindGameObjectWithTag (skey);
				if (g != null) {
						g.GetComponent<Button> ().interactable = true;
				}
			}
		}
	}
	/// <summary>
	/// Sets gameover and locks every input. Outside a challenge the game-over panel shows, plus
	/// play again unless the round came from the maze; in a challenge from the maze the panel is
	/// hidden, otherwise both show.
	/// </summary>
	private void EndGame(bool wonorlost) {
		gameover = true;
		if (!ApplicationModel.inchallenge) { // normal start up game
				finalGameOver.SetActive (true);
				if (!ApplicationModel.inmazegame) {
					playagain.SetActive (true);
				}
			
			} else {
				if (ApplicationModel.inmazegame) { 
					finalGameOver.SetActive (false);
				} else {
					finalGameOver.SetActive (true);
					playagain.SetActive (true);
				}
			}
		
		for (int i = 0; i < numericopkeys.Length; i++) {
			numericopkeys [i].GetComponent<Button> ().interactable = false;
		}
		for (int i = 0; i < gridbuttons.Length; i++) {
			gridbuttons [i].interactable = false;
		}
		equals.interactable = false;
		del.interactable = false;
		
	}
	/// <summary>
	/// Returns to the MainMenu scene after clearing shared state in ApplicationModel, only when the
	/// button tagged GameOver is interactable.
	/// </summary>
	public void loadgameoverscreen( ) {
	


		GameObject go = GameObject.FindGameObjectWithTag("GameOver");
		bool playAgainEnabled = false ;
		if (go != null) {
			playAgainEnabled = go.GetComponent<Button> ().interactable;
		}
		
		if (playAgainEnabled) {
			// clear Global vars and return to Main Splash
			resetGameVars ();
			SceneManager.LoadScene("MainMenu");
		}
		
		
	}
	public void resetGameVars() {
		ApplicationModel.resetGameVars ();
    }
	
	/// <summary>
	/// Flips sound on or off and saves the choice in ApplicationModel.soundonoff, which Start reads
	/// next time; canMute true means sound is currently on.
	/// </summary>
	public void ToggleSound()
	{
		if(canMute)
		{
			canMute=false;
			mainListener.mute = true;
			ApplicationModel.soundonoff = false;
		}
		else
		{
			canMute=true;
			mainListener.mute = false; 
			ApplicationModel.soundonoff = true;
		}
		
	}
}
