/*
 * Drives the main menu scene: panel switching, level loading, sound muting, player details and
 * per-level customization, all stored through PlayerPrefManager2. ShowMenu hides every panel and
 * then shows one, and Update maps number keys, End and a few symbol keys onto the same methods the
 * buttons call, based on which panel is active. CustomizeLevel loads one level's stored settings
 * into sliders and dropdowns and records them as baselines. After that, slider and dropdown
 * callbacks write new values. The check and set methods charge one of that level's collected
 * points per changed setting and restore the baseline when no point is left.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MainMenuManager : MonoBehaviour {
	public GameObject _MainMenu;
	public GameObject _LevelsMenu;
	public GameObject _HistoryMenu;
	public GameObject _CustomizeMenu;
	public GameObject _AboutMenu;
	public GameObject _Playerinfo;
	public GameObject _CustomizeLevelPanel;

	public GameObject MenuDefaultButton;
	public GameObject AboutDefaultButton;
	public GameObject LevelSelectDefaultButton;
	public GameObject HistorySelectDefaultButton;
	public GameObject CustomizeSelectDefaultButton;
	public GameObject PlayerInfoDefaultButton;
	public GameObject CustomizeDefaultField;
	public GameObject QuitButton;
    public int startLives = 3;
    public InputField playerName, playerEmail;
    public Button resetPlayerStats;
    public Dropdown playersymbol;
	public Dropdown NumOperators;
	public Dropdown NumNumbers;
	public Slider GameTime;
	public Slider MaxAnswer;
	public Text   PointsRemaining;
	public Text   outGameTime;
	public Text   outMaxAnswer;
	public Button SaveCustomInfo;

	/// <summary>
	/// Baselines read when the customize panel opens; a change is charged only when the stored
	/// value differs from these.
	/// </summary>
	float wasgameTime;
	float wasMaxAnswer;
	int wasnumops;
	int wasnumnumbers;

	public string[] LevelNames;
	public GameObject LevelsPanel;
	public GameObject LevelButtonPrefab;
	public Text titleText;
	string _mainTitle;

    /// <summary>
    /// Level whose settings the customize panel is editing, set by CustomizeLevel and used by the
    /// slider and dropdown callbacks.
    /// </summary>
    private int custgamelevel = 1;
	/// <summary>
	/// Holds "Start" while CustomizeLevel fills the controls and "Set" afterwards, so callbacks
	/// fired by that filling neither write settings nor charge points.
	/// </summary>
	private string customizeMode;
    private int playerNum = 1;

	public Camera mcamera;
	/// <summary>
	/// Taken from mcamera in Awake; ToggleSound mutes and unmutes it.
	/// </summary>
	AudioSource mainListener;
	/// <summary>
	/// True while sound is on; ToggleSound flips it together with the mute state.
	/// </summary>
	bool canMute = true;

	void Awake(){

		// Caches the original title so ShowMenu can put it back when returning to the main menu.
		mainListener = mcamera.GetComponent<AudioSource>();
		_mainTitle = titleText.text;
		// Starts with sound on, matching canMute's initial true.
		ApplicationModel.soundonoff = true;

		displayQuitWhenAppropriate ();
		ShowMenu ("MainMenu");
	}
	/// <summary>
	/// Adds one button under LevelsPanel for each entry in LevelNames. _level is declared inside
	/// the loop, so each click listener keeps its own name instead of the last one.
	/// </summary>
	private void setLevelSelect(){
		_LevelsMenu.SetActive (true);
		for (int i = 0; i < LevelNames.Length; i++) {
			var _level = LevelNames[i];
			var levelButton = Instantiate (LevelButtonPrefab, Vector3.zero, Quaternion.identity)as GameObject;
			levelButton.name = _level+" Button";
			levelButton.transform.SetParent(LevelsPanel.transform,false);

			var button = levelButton.GetComponent<Button> ();
			button.onClick.RemoveAllListeners ();
			button.onClick.AddListener (() => loadLevel (_level));
			var levelText = levelButton.GetComponentInChildren<Text> ();
			levelText.text = _level;
		}
	}
	/// <summary>
	/// Only the Windows, macOS and Linux standalone players show the Quit button; editors, web,
	/// iPhone and all other platforms hide it.
	/// </summary>
	private void displayQuitWhenAppropriate(){
		switch (Application.platform) {
		case RuntimePlatform.WindowsPlayer:
			QuitButton.SetActive(true);
			break;
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.LinuxPlayer:
			QuitButton.SetActive(true);
			break;
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXWebPlayer:
		case RuntimePlatform.WindowsWebPlayer:
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.WebGLPlayer:
			QuitButton.SetActive(false);
			break;
		default:
			QuitButton.SetActive(false);
			break;
		}
	}

	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
        {
			if (_MainMenu.activeInHierarchy) {
				loadLevel("TicTacToe");
			}
			else if (_LevelsMenu.activeInHierarchy) {
				formulaSolverTicTacToe();
			}
			else if (_CustomizeMenu.activeInHierarchy) {
				CustomizeLevel (1);
			}
        }
		else if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
        {
			if (_MainMenu.activeInHierarchy) {
				ShowMenu ("LevelSelect");
			}
			else if (_LevelsMenu.activeInHierarchy) {
				formulaSolverPyramid ();
			}
			else if (_CustomizeMenu.activeInHierarchy) {
				CustomizeLevel (2);
			}
        }
		else if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
        {
			if (_MainMenu.activeInHierarchy) {
				ShowMenu ("HistorySelect");
			}
			else if (_LevelsMenu.activeInHierarchy) {
				formulaSolverMultiGrid();
			}
			else if (_CustomizeMenu.activeInHierarchy) {
				CustomizeLevel (3);
			}
        }
		else if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
        {
			if (_MainMenu.activeInHierarchy) {
				ShowMenu ("CustomizeSelect");
			}
			else if (_CustomizeMenu.activeInHierarchy) {
				playerinfopanel ();
			}
        }
		else if (Input.GetKeyDown(KeyCode.Alpha5)|| Input.GetKeyDown(KeyCode.Keypad5))
        {
			if (_MainMenu.activeInHierarchy) {
				ShowMenu ("About");
			}
        }
		else if (Input.GetKeyDown(KeyCode.End))
        {
			if (_MainMenu.activeInHierarchy) {
				QuitGame ();
			} else if (_LevelsMenu.activeInHierarchy || _HistoryMenu.activeInHierarchy || _CustomizeMenu.activeInHierarchy ||  _AboutMenu.activeInHierarchy || _CustomizeLevelPanel.activeInHierarchy || _Playerinfo.activeInHierarchy) {
				ShowMenu ("MainMenu");
			}
        }
		else if (Input.GetKeyDown(KeyCode.Colon))
        {
			ToggleSound();
		}
		else if (Input.GetKeyDown(KeyCode.Greater) && _Playerinfo.activeInHierarchy)
		{
			saveplayerinfo ();
		}
		else if (Input.GetKeyDown(KeyCode.Less))
		{
			resetPlayerStatsfnc ();
		}
		else if (Input.GetKeyDown(KeyCode.Greater))
		{
			savecustomizeinfo ();
		}

	}
	/// <summary>
	/// All seven panels are hidden first so exactly one is shown. An unrecognised name leaves every
	/// panel hidden and the title unchanged.
	/// </summary>
	public void ShowMenu(string name){
		_MainMenu.SetActive (false);
		_AboutMenu.SetActive (false);
		_LevelsMenu.SetActive (false);
		_HistoryMenu.SetActive (false);
		_CustomizeMenu.SetActive (false);
		_Playerinfo.SetActive (false);
		_CustomizeLevelPanel.SetActive (false);

        switch (name) {
		case ("MainMenu"):
			_MainMenu.SetActive (true);
			EventSystem.current.SetSelectedGameObject (MenuDefaultButton);
			titleText.text = _mainTitle;
			break;
		case ("LevelSelect"):
			_LevelsMenu.SetActive(true);
			EventSystem.current.SetSelectedGameObject (LevelSelectDefaultButton);
			titleText.text = "Level Select";
			break;
		case ("HistorySelect"):
			_HistoryMenu.SetActive(true);
			EventSystem.current.SetSelectedGameObject (HistorySelectDefaultButton);
			titleText.text = "History Select";
			break;
		case ("CustomizeSelect"):
			_CustomizeMenu.SetActive(true);
			EventSystem.current.SetSelectedGameObject (CustomizeSelectDefaultButton);
			titleText.text = "Customize Select";
			break;
		case ("PlayerInfo"):
			_Playerinfo.SetActive(true);
			EventSystem.current.SetSelectedGameObject (PlayerInfoDefaultButton);
			titleText.text = "Player Information Select";
			break;
		case ("About"):
			_AboutMenu.SetActive(true);
			EventSystem.current.SetSelectedGameObject (AboutDefaultButton);
			titleText.text = "About";
			break;

		}
	}

    public void loadLevel(string leveltoLoad)
    {
		// The scene loaded is the current player's last played level read from storage, which
		// replaces the name passed in.
		leveltoLoad= PlayerPrefManager2.GetLastLevelPlayed (playerNum);

		Debug.LogWarning ("level to load " + leveltoLoad);
		SceneManager.LoadScene(leveltoLoad);

    }

	public void ToggleSound(){
		if (canMute==true) {
			canMute = false;
			mainListener.mute = true;
			ApplicationModel.soundonoff = false;

		} else {
			canMute = true;
			mainListener.mute=false;
			ApplicationModel.soundonoff = true;

		}
	}
	/// <summary>
	/// Quits only when an active object tagged "QuitGame" exists and its Button is interactable, so
	/// the key does nothing while that button is hidden or disabled.
	/// </summary>
	public void QuitGame(){
		GameObject quitButton = GameObject.FindGameObjectWithTag ("QuitGame");
		bool validMovefromthisposition = false;
		if (quitButton != null) {
			validMovefromthisposition = quitButton.GetComponent<Button>().interactable;
		}
		if(validMovefromthisposition ){
			Application.Quit ();
		}
	}

	/// <summary>
	/// The three solver entries set the same challenge flags in ApplicationModel before loading
	/// their scene, so the loaded scene sees them already set.
	/// </summary>
	public void formulaSolverTicTacToe(){
		ApplicationModel.inmazegame = false;
		ApplicationModel.inchallenge = true;
		SceneManager.LoadScene ("TicTacToe");
	}
	public void formulaSolverPyramid(){
		ApplicationModel.inmazegame = false;
		ApplicationModel.inchallenge = true;
		SceneManager.LoadScene ("Pyramid");
	}
	public void formulaSolverMultiGrid(){
		ApplicationModel.inmazegame = false;
		ApplicationModel.inchallenge = true;
		SceneManager.LoadScene ("MultiGrid");
	}

	/// <summary>
	/// Fills the customize panel for one level. It reads that level's points and settings, clamps
	/// them to the level's limits and records baselines. It then enables controls according to the
	/// points held.
	/// </summary>
	public void CustomizeLevel(int gamelevel){

		_CustomizeMenu.SetActive(false);
		_CustomizeLevelPanel.SetActive (true);
		EventSystem.current.SetSelectedGameObject (CustomizeDefaultField);

		custgamelevel = gamelevel;

		int pointsAvailable = PlayerPrefManager2.GetCoinsCollected(playerNum,gamelevel);
		string debugging = "notest";
		// Assigning slider and dropdown values below can fire their change callbacks; "Start"
		// keeps those callbacks from storing or charging.
		customizeMode = "Start";
		Debug.LogWarning ("GAME LEVEL" + gamelevel.ToString () + " Points " + pointsAvailable.ToString ());
		if (pointsAvailable != 4 && debugging == "test") {
			pointsAvailable = 4;
			PlayerPrefManager2.SetCoinsCollected (pointsAvailable, playerNum, gamelevel);
			pointsAvailable = PlayerPrefManager2.GetCoinsCollected(playerNum,gamelevel);
		}
		Debug.LogWarning ("Points " + pointsAvailable.ToString ());
		PointsRemaining.text = "Points: " + pointsAvailable.ToString ();
		int ops = PlayerPrefManager2.GetNumOperators (playerNum, gamelevel);
		Debug.LogWarning ("Get Number operators " + ops.ToString());
		Debug.LogWarning ("Points " + pointsAvailable.ToString ());

		// Dropdown index 0 means one operator, so a stored 3 selects index 2.
		NumOperators.value = ops - 1;
		wasnumops = ops;

		// Number dropdown index 0 means four numbers; a stored 6 selects index 2, and
		// wasnumnumbers adds the 4 back.
		NumNumbers.value  = PlayerPrefManager2.GetNumNums (playerNum, gamelevel) - 4;
		Debug.LogWarning ("Points " + pointsAvailable.ToString ());

		wasnumnumbers = NumNumbers.value + 4;
		Debug.LogWarning ("Get Numbers " + wasnumnumbers.ToString());

		float gametime = PlayerPrefManager2.GetGameTime (playerNum, gamelevel);
		Debug.LogWarning ("Get game Time " + gametime.ToString ());
		Debug.LogWarning ("Points " + pointsAvailable.ToString ());
		GameTime.value = gametime;
		// The time limit is 60 seconds, raised to 90 for level 2 and 120 for level 3. A stored 100
		// on level 2 is cut to 90 and written back.
		GameTime.maxValue = 60;
		if (gamelevel == 2) {
			GameTime.maxValue = 90;
		}
		if (gamelevel == 3) {
			GameTime.maxValue = 120;
		}
		if (GameTime.value > GameTime.maxValue) {
			GameTime.value = GameTime.maxValue;
			gametime = GameTime.value;
			PlayerPrefManager2.SetGameTime( gametime,playerNum, gamelevel);
		}
		gametime = PlayerPrefManager2.GetGameTime (playerNum, gamelevel);
		GameTime.value =  gametime;
		wasgameTime =gametime;
			outGameTime.text = " Time: \n  (seconds) " + GameTime.value.ToString();

		MaxAnswer.value = PlayerPrefManager2.GetMaxAnswer (playerNum, gamelevel);
		Debug.LogWarning ("Get Max Answer 1 " + MaxAnswer.value.ToString ());

		// The answer limit is 255, raised to 512 for level 2 and 999 for level 3. Larger stored
		// values are clamped and saved the same way as the time.
		MaxAnswer.maxValue = 255;
		if (gamelevel == 2) {
			MaxAnswer.maxValue = 512;
		}
		if (gamelevel == 3) {
			MaxAnswer.maxValue = 999;
		}
		Debug.LogWarning ("MAX VALUE " + MaxAnswer.maxValue.ToString () + " " +  MaxAnswer.value.ToString());
		if (MaxAnswer.value > MaxAnswer.maxValue) {
			MaxAnswer.value = MaxAnswer.maxValue;
			Debug.LogWarning ("SetMaxAnswer 1");
			PlayerPrefManager2.SetMaxAnswer((int)(MaxAnswer.value),playerNum, gamelevel);
		}
		MaxAnswer.value = PlayerPrefManager2.GetMaxAnswer (playerNum, gamelevel);
		Debug.LogWarning ("Get Max Answer 2 " + MaxAnswer.value.ToString ());

		wasMaxAnswer = MaxAnswer.value;
		outMaxAnswer.text = "Max \n Answer " + MaxAnswer.value.ToString();

		Debug.LogWarning ("Get Playernum and Gamelevel " + playerNum.ToString () + " " + gamelevel.ToString ());
		MaxAnswer.enabled = true;
		GameTime.enabled = true;
		NumOperators.interactable = true;
		NumNumbers.interactable = true;
		SaveCustomInfo.interactable = true;


		Debug.LogWarning ("Points " + pointsAvailable.ToString ());
		// Each missing point locks one more control. With 3 points only the max answer slider is
		// disabled. With 2 the time slider is also disabled, and with 1 the operator dropdown too.
		// At 0 the number dropdown and the save button are locked as well.
		if (pointsAvailable < 4) {
			MaxAnswer.enabled = false;
			if (pointsAvailable < 3) {
				GameTime.enabled = false;
				if (pointsAvailable < 2) {
					NumOperators.interactable = false;
					if (pointsAvailable < 1) {
						NumNumbers.interactable = false;
						SaveCustomInfo.interactable = false;
					}
				}
			}
		}
		Debug.LogWarning ("Points " + pointsAvailable.ToString () +  " Playernum " + playerNum.ToString ()+ " Level " + gamelevel.ToString ());
		PointsRemaining.text = "Points: " + pointsAvailable.ToString ();
		customizeMode = "Set";

	}
	/// <summary>
	/// Fills the player panel from storage and selects the symbol dropdown entry whose code matches
	/// the stored symbol. An unmatched code leaves index 0 selected.
	/// </summary>
	public void playerinfopanel(){

		_CustomizeMenu.SetActive(false);
		_Playerinfo.SetActive (true);
		playerName.text = PlayerPrefManager2.GetName (playerNum);
		playerEmail.text = PlayerPrefManager2.GetEmail (playerNum);
		EventSystem.current.SetSelectedGameObject (PlayerInfoDefaultButton);

		string textToDisplay = PlayerPrefManager2.GetPlayerSymbol (playerNum,0);
		playersymbol.value = 0;
		Debug.LogWarning ("player symbol " + textToDisplay);
		switch (textToDisplay) {
			// These four codes are the same strings tictactoeSymbols stores for indices 0 to 3.
			case ("274D2716") :
				playersymbol.value = 0;
				break;
			case ("2716274D") :
				playersymbol.value = 1;
				break;
			case ("2639263A") :
				playersymbol.value = 2;
				break;
			case ("26612662") :
				playersymbol.value = 3;
				break;

		}
	}
	/// <summary>
	/// Runs only when an active, interactable button tagged "ResetStats" is found.
	/// FindGameObjectWithTag throws for an undefined tag, and the catch turns that into the same
	/// "no button" case.
	/// </summary>
	public void resetPlayerStatsfnc(){

		bool validMovefromthisposition = false;
		GameObject button;
		try
		{
			button = GameObject.FindGameObjectWithTag ("ResetStats");
		}
		catch
		{
			button = null;
		}
		if (button != null) {
			validMovefromthisposition = button.GetComponent<Button>().interactable;
		}
		if(validMovefromthisposition ){
			Debug.Log ("Player State click.");
			PlayerPrefManager2.ResetPlayerState (0, true, playerNum);
			// Reloads the panel so the fields show the values after the reset.
			playerinfopanel ();
		}

	}
	/// <summary>
	/// Name and email are stored on each edit; saveplayerinfo only calls savePlayerPrefs and
	/// returns to the main menu.
	/// </summary>
	public void nameentered(string inname){
		Debug.Log ("Name entered " + inname);
		PlayerPrefManager2.SetName ( inname, playerNum);
	}
	public void emailentered(string inemail){
		Debug.Log ("Email Entered " + inemail);
		PlayerPrefManager2.SetEmail( inemail, playerNum);
	}
	public void saveplayerinfo(){
		bool validMovefromthisposition = false;
		GameObject button;
		try
		{
			button = GameObject.FindGameObjectWithTag ("SavePlayerInfo");
		}
		catch
		{
			button = null;
		}
		if (button != null) {
			validMovefromthisposition = button.GetComponent<Button>().interactable;
		}
		if(validMovefromthisposition ){
			Debug.Log ("save Player Info ");
			PlayerPrefManager2.savePlayerPrefs (playerNum);
			ShowMenu ("MainMenu");
		}
	}
	/// <summary>
	/// Gated by the "SaveLevelCustom" button like the other saves. Pending time and answer changes
	/// are settled, and charged or reverted, before the prefs are saved.
	/// </summary>
	public void savecustomizeinfo(){
		GameObject button;
		try
		{
			button = GameObject.FindGameObjectWithTag ("SaveLevelCustom");
		}
		catch
		{
			button = null;
		}
		bool validMovefromthisposition = false;
		if (button != null) {
			validMovefromthisposition = button.GetComponent<Button>().interactable;
		}
		if(validMovefromthisposition ){
			Debug.Log ("save customizeInfo Info ");
			checkLevelgameTime (custgamelevel);
			checklevelMaxAnswer (custgamelevel);
			PlayerPrefManager2.savePlayerPrefs (playerNum);
			ShowMenu ("MainMenu");
		}
	}
	/// <summary>
	/// Slider callback that stores the new time immediately once loading is over. Charging happens
	/// later in checkLevelgameTime, which compares the stored value with wasgameTime.
	/// </summary>
	public void setLevelGameTime(){

		if (customizeMode != "Start") {

			PlayerPrefManager2.SetGameTime (GameTime.value, playerNum, custgamelevel);
		}
		outGameTime.text = " Time: \n  (seconds) " + GameTime.value.ToString();
	}
	/// <summary>
	/// Same as setLevelGameTime for the answer slider; the value is truncated to int when stored.
	/// </summary>
	public void setLevelMaxAnswer(){
		Debug.LogWarning ("SetMaxAnswer 2");
		if (customizeMode != "Start") {
			PlayerPrefManager2.SetMaxAnswer((int)(MaxAnswer.value),playerNum, custgamelevel);
		}
		outMaxAnswer.text = "Max \n Answer " + MaxAnswer.value.ToString();
	}
	/// <summary>
	/// Charges one point only when the stored value differs from the baseline taken when the panel
	/// opened. The baseline moves only after a successful deduction; without one the stored value
	/// goes back to the baseline.
	/// </summary>
	public void checklevelMaxAnswer(int glevel){

		float storedvalue = PlayerPrefManager2.GetMaxAnswer (playerNum, glevel);
		if (storedvalue != wasMaxAnswer) {
			bool valid = false;
			if(customizeMode != "Start")	valid = deductPoints (glevel, "Max Answer");
			if (valid) {
				Debug.LogWarning ("SetMaxAnswer 3");
				PlayerPrefManager2.SetMaxAnswer((int)(MaxAnswer.value),playerNum,  glevel);
				wasMaxAnswer = storedvalue;
			} else {
				PlayerPrefManager2.SetMaxAnswer((int)wasMaxAnswer, playerNum, glevel);
			}
		}
		// Shows the baseline, so after a refused change the label reads the restored value.
		outMaxAnswer.text = "Max \n Answer " + wasMaxAnswer.ToString();

	}
	/// <summary>
	/// Compares the stored time with wasgameTime. A difference costs one point and writes the
	/// slider's value; without a point the baseline is written back. Example: baseline 60, slider
	/// moved to 45 with 0 points, stored time returns to 60.
	/// </summary>
	public void checkLevelgameTime(int glevel){

		float storedvalue = PlayerPrefManager2.GetGameTime (playerNum, glevel);
		if (storedvalue != wasgameTime) {
			bool valid = false;
			if(customizeMode != "Start")	valid = deductPoints (glevel, "Game Time ");
			if (valid) {
				PlayerPrefManager2.SetGameTime (GameTime.value, playerNum, glevel);
				wasgameTime = storedvalue;
			} else {
				PlayerPrefManager2.SetGameTime (wasgameTime, playerNum, glevel);
			}
		}
		outGameTime.text = " Time: \n  (seconds) " + wasgameTime.ToString();
	}
	/// <summary>
	/// Before charging for operators, any pending time and answer changes are settled, each at its
	/// own point. Index 2 gives 3 operators; if wasnumops was 1, one point is charged and 3 is
	/// stored. Without a point nothing is written and the baseline stays.
	/// </summary>
	public void setNumops( int selected){
		if (customizeMode == "Set") {
			checkLevelgameTime (custgamelevel);
			checklevelMaxAnswer (custgamelevel);
			int mnumops = NumOperators.value + 1;
			Debug.LogWarning ("Numbers selected + stored value " + NumOperators.value + " " + mnumops);
			if (mnumops != wasnumops) {
				bool valid = true;
				if(customizeMode != "Start")	valid = deductPoints (custgamelevel, " Num Operators ");
				if (valid) {
					PlayerPrefManager2.SetNumOperators (mnumops, playerNum, custgamelevel);
					wasnumops = mnumops;
				}

			}

		}

	}
	/// <summary>
	/// Same flow as setNumops for the number count, with dropdown index plus 4 as the value.
	/// </summary>
	public void setNumNumbers( int selected){

		if (customizeMode == "Set") {
			checkLevelgameTime (custgamelevel);
			checklevelMaxAnswer (custgamelevel);
			int nunums = NumNumbers.value + 4;
			Debug.LogWarning ("Numbers selected + stored value " + NumNumbers.value + " " + nunums);
			if (nunums != wasnumnumbers) {
				bool valid = true;
				if(customizeMode != "Start")	valid = deductPoints (custgamelevel, " Num  ");
				if (valid) {
					PlayerPrefManager2.SetNumNums (nunums, playerNum, custgamelevel);
					wasnumnumbers = nunums;
				}

			}

		}

	}


	/// <summary>
	/// Charges one collected point for the given level. With 2 points it stores 1, shows "Points:1"
	/// and returns true. With 0 it shows "Points: None" and returns false, leaving storage
	/// unchanged.
	/// </summary>
	public bool deductPoints(int gamelevel, string reason){
		int pointsAvailable = PlayerPrefManager2.GetCoinsCollected(playerNum,gamelevel);
		Debug.LogWarning (" Points deducting " + reason + " " + pointsAvailable.ToString () + " "+ playerNum.ToString()  + " "+ gamelevel.ToString()  );
		if (pointsAvailable > 0) {
			pointsAvailable--;
			Debug.LogWarning (" Points deducting " + reason + " " + pointsAvailable.ToString ());
			PointsRemaining.text = "Points:" + pointsAvailable.ToString ();
			PlayerPrefManager2.SetCoinsCollected (pointsAvailable, playerNum, gamelevel);
			return true;
		}
		PointsRemaining.text = "Points: None";
		return false;
	}

	/// <summary>
	/// Stores the code string for the chosen symbol index, the inverse of the lookup in
	/// playerinfopanel. An index outside 0 to 3 stores an empty string.
	/// </summary>
	public void tictactoeSymbols( int selected){
		string textToDisplay = string.Empty;
		switch (selected) {
		case (0) :
			 textToDisplay = "274D2716" ;
			break;
		case (1) :
			 textToDisplay = "2716274D" ;
			break;
		case (2) :
			 textToDisplay = "2639263A" ;
			break;
		case (3) :
			 textToDisplay = "26612662" ;
			break;
		}
		Debug.LogWarning ("selected " + textToDisplay);
		PlayerPrefManager2.SetPlayerSymbol ( textToDisplay,playerNum, 0);
	}

}
