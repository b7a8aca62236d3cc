/*
 * Runs a timed puzzle in which the player builds an arithmetic formula from a limited set of
 * enabled digit and operator keys to reach a target number. Start and playFSagain choose the
 * target, the time limit and the keys, either from ApplicationModel or at random, and
 * showNumericKeypad enables only the chosen keys. Clicks and key presses go through outnumber,
 * outop and delone, which edit Formula.text, the one place the formula is kept. EvaluateFormula
 * removes line breaks, computes the value with Evaluate through XPath, and then either ends the
 * round through EndGame or clears the formula for another try. The gameover flag stops Update from
 * reading keys or timing out once a round has ended.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;


using System.Text.RegularExpressions;  // Needed for Regex.
using System.Xml.XPath;
using System.IO;



public class FormulaSolver : MonoBehaviour
{
  

    public Text UITime;
    public Text Answer;
    public Text Formula;
    public Text gameResult;
    public Text enteredAnswer; 
    public GameObject[] numericopkeys;
    public GameObject finalGameOver;
    public GameObject playagain;
    public GameObject returnToMazeButton;
    public GameObject equals;
    public GameObject delkey;
    public Text outPrize;
    private int myanswer;
    private int outtotal;
    /// <summary>
    /// Prize text for a challenge round; a challenge win appends it to ApplicationModel.prizesWon.
    /// </summary>
    private string prizeToWin;
    private string answerpart;
    public string defaultKeysList = "0123456789";
    public string defaultoplist = "+-/X";
    /// <summary>
    /// Seconds left in the round; Update subtracts the frame time, and a value below zero ends the
    /// round.
    /// </summary>
    public float currentTime;
    public float startTime = 100;

    public AudioClip normalclip;
    public AudioClip winclip;
    public AudioClip loseclip;


    public AudioSource camaudio;



    /// <summary>
    /// One character is picked at random and parsed as the number of distinct digit keys to enable.
    /// </summary>
    private string numberstoshowstr = "55555555555555";
    /// <summary>
    /// One character is picked from here in the same way as the operator count, which also sets the
    /// target's range.
    /// </summary>
    private string operatorstoshow = "22222222222222";
    private int numberstoshow;
    private int opstoshow;
    private string mazeAnswerText = "Maze Answer:  ";
    private string yourAnswerText = "Your Answer:  ";

    private string lastop;
    private bool shifted = false;
    private bool gameover=false;

    
    /// <summary>
    /// The target number, held as a float; EvaluateFormula compares it as a whole number.
    /// </summary>
    private float inmazeAnswer;
    /// <summary>
    /// Characters of the keys to enable: digits plus operator symbols, with X standing for
    /// multiply.
    /// </summary>
    private string keystouse;

    public Camera mcamera;
  
    private AudioSource mainListener;

    public Toggle soundToggle;
    private bool canMute=true;

    
    // Use this for initialization
    void Start()
    {

        mainListener = mcamera.GetComponent<AudioSource>();
        // The saved sound setting drives the toggle, the mute state and canMute together, so all
        // three agree from the start.
        soundToggle.isOn = ApplicationModel.soundonoff;
        canMute = soundToggle.isOn;
        mainListener.mute = !soundToggle.isOn;

        camaudio.clip = normalclip;
       
        // Music plays only when the camera's AudioSource is not muted.
        if (!mainListener.mute)
        {
            camaudio.Play();
        }
        
        prizeToWin = ApplicationModel.currentprize;
        finalGameOver.SetActive(false);
        playagain.SetActive(false);
        equals.SetActive(true);
        delkey.SetActive(true);
        if (ApplicationModel.inchallenge)
        {
            outPrize.text = "Win Prize " + prizeToWin;
        }
        else
        {
            outPrize.text = string.Empty;
        }
        if (!ApplicationModel.inmazegame)
            returnToMazeButton.SetActive(false);

        gameResult.enabled = false;
        enteredAnswer.text = yourAnswerText;
        inmazeAnswer = ApplicationModel.mazeAnswer;
        // The prizes won so far serve as the list of keys to enable outside a challenge.
        keystouse = ApplicationModel.prizesWon;
        Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");
        gameover = false;
        // -1 means ReturntoMaze saved no time, so the round gets the full startTime.
        if (ApplicationModel.formulaSolveTime == -1f)
        {
            currentTime = startTime;
        }
        else
        {
            currentTime = ApplicationModel.formulaSolveTime ;
        }

        lastop = string.Empty;
        // With no target from the maze, or in a challenge, a random target is made and the
        // challenge time limit replaces the one set above.
        if ((inmazeAnswer == 0) || (ApplicationModel.inchallenge))
        {
            int randindx = Mathf.RoundToInt(UnityEngine.Random.Range(0, numberstoshowstr.Length)); // a random number
            numberstoshow = int.Parse(numberstoshowstr.Substring(randindx, 1)); // How many numbers will be displayed 5,5,5,5,5,5,5,5,5,5,5,5,5,5 or 5
            randindx = Mathf.RoundToInt(UnityEngine.Random.Range(0, operatorstoshow.Length)); // a random number
            opstoshow = int.Parse(operatorstoshow.Substring(randindx, 1)); // How many operators 2 or 1
            if (opstoshow == 1) // Only 1 operator so the answer will be a smaller number (because of level of complexity) e.g. 4*15  
            {
                // Random.Range with int bounds excludes the upper bound, so this target is 2 to
                // 80, and the one below is 10 to 254.
                inmazeAnswer = Mathf.RoundToInt(UnityEngine.Random.Range(2, 81));
            }
            else
            {
                inmazeAnswer = Mathf.RoundToInt(UnityEngine.Random.Range(10, 255));
            }
            Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");
            currentTime = ApplicationModel.ChallengeFormulaSolverTime;
        }
        // Outside a challenge, a non-empty key list is used unchanged; otherwise showNumericKeypad
        // picks random keys.
        showNumericKeypad(keystouse);
    }


    /// <summary>
    /// Starts a new round in the same scene: it hides the end panels, restores the placeholder
    /// formula, draws a new target and random keys, and restarts the music.
    /// </summary>
    public void playFSagain()
    {
        finalGameOver.SetActive(false);
        playagain.SetActive(false);
        equals.SetActive(true);
        delkey.SetActive(true);
        gameResult.enabled = false;
        prizeToWin = string.Empty;
        gameover = false;
        Formula.text = "Formula";
      
        enteredAnswer.text = string.Empty;
        if (ApplicationModel.formulaSolveTime == -1f)
        {
            currentTime = startTime;
        }
        else
        {
            currentTime = ApplicationModel.formulaSolveTime;
        }
        // This later assignment wins, so the replayed round runs for ChallengeFormulaSolverTime.
        currentTime = ApplicationModel.ChallengeFormulaSolverTime;
        int randindx = Mathf.RoundToInt(UnityEngine.Random.Range(0, numberstoshowstr.Length)); // a random number
        numberstoshow = int.Parse(numberstoshowstr.Substring(randindx, 1)); // How many numbers will be displayed 5,5,5,5,5,5,5,5,5,5,5,5,5,5 or 5
        randindx = Mathf.RoundToInt(UnityEngine.Random.Range(0, operatorstoshow.Length)); // a random number
        opstoshow = int.Parse(operatorstoshow.Substring(randindx, 1)); // How many operators 2 or 1
        if (opstoshow == 1) // Only 1 operator so the answer will be a smaller number (because of level of complexity) e.g. 4*15  
        {
            inmazeAnswer = Mathf.RoundToInt(UnityEngine.Random.Range(2, 81));
        }
        else
        {
            inmazeAnswer = Mathf.RoundToInt(UnityEngine.Random.Range(10, 255));
        }
        // An empty key list makes showNumericKeypad pick new random keys.
        keystouse = string.Empty;
      
        Answer.text = mazeAnswerText + inmazeAnswer.ToString("0");
        showNumericKeypad(keystouse);

        camaudio.clip = normalclip;
        mainListener.mute = !soundToggle.isOn;
      
        if (!mainListener.mute)
        {
            camaudio.Play();
        }
    }


    // Update is called once per frame

    void Update()
    {
        // The timer counts down every frame; the gameover test below guards only the timeout and
        // the input.
        currentTime -= Time.deltaTime;


        if (gameover == false)
        {
            if (currentTime < 0)
            {
                // At timeout the current formula is judged once; since currentTime is below zero,
                // EvaluateFormula gives the lose result unless the formula already equals the
                // target.
                EvaluateFormula();
                gameover = true;
            }
            else
            {
                UITime.text = "Time: " + OutTime(currentTime);
            }
          
            // The else-if chain handles one key per frame; top-row and keypad digits give the same
            // character.
            if ((Input.GetKeyDown(KeyCode.Keypad0)) || (Input.GetKeyDown(KeyCode.Alpha0)))
            {
                outnumber("0");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad1)) || (Input.GetKeyDown(KeyCode.Alpha1)))
            {
                outnumber("1");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad2)) || (Input.GetKeyDown(KeyCode.Alpha2)))
            {
                
                
                    outnumber("2");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad3)) || (Input.GetKeyDown(KeyCode.Alpha3)))
            {
                outnumber("3");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad4)) || (Input.GetKeyDown(KeyCode.Alpha4)))
            {
                outnumber("4");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad5)) || (Input.GetKeyDown(KeyCode.Alpha5)))
            {
                outnumber("5");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad6)) || (Input.GetKeyDown(KeyCode.Alpha6)))
            {
                outnumber("6");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad7)) || (Input.GetKeyDown(KeyCode.Alpha7)))
            {
                outnumber("7");
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad8)) || (Input.GetKeyDown(KeyCode.Alpha8)))
            {
                
                // Shift+8 counts as multiply, as on a US keyboard layout.
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    outop("*");
                }
                else
                {
                    outnumber("8");
                }
            }
            else if ((Input.GetKeyDown(KeyCode.Keypad9)) || (Input.GetKeyDown(KeyCode.Alpha9)))
            {
                outnumber("9");
            }
            else if (Input.GetKeyDown(KeyCode.Plus) || (Input.GetKeyDown(KeyCode.KeypadPlus)))
            {
                outop("+");
            }
            else if (Input.GetKeyDown(KeyCode.Minus) || (Input.GetKeyDown(KeyCode.KeypadMinus)))
            {
                outop("-");
            }
            else if (Input.GetKeyDown(KeyCode.Asterisk) || (Input.GetKeyDown(KeyCode.KeypadMultiply)))
            {
                outop("*");
            }
            else if (Input.GetKeyDown(KeyCode.Slash) || (Input.GetKeyDown(KeyCode.KeypadDivide)))
            {
                outop("/");
            }
            else if ((Input.GetKeyDown(KeyCode.Delete)) || (Input.GetKeyDown(KeyCode.Backspace)))
            {
                delone();
            }

            else if (Input.GetKeyDown(KeyCode.Equals) || (Input.GetKeyDown(KeyCode.KeypadEquals)))
            {
                // Shift+= counts as plus; = alone submits the formula.
                if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                {
                    outop("+");
                }
                else
                {
                    EvaluateFormula();
                }
            }
        }
    }

    public void outnumber(string outnum)
    {
        // Only a key that the keypad has enabled can be typed, from the screen or the keyboard.
        GameObject numkey = GameObject.FindGameObjectWithTag(outnum);
        if (numkey == null || !numkey.GetComponent<Button>().interactable)
        {
            return;
        }
        // "Formula" is placeholder text, so the first digit replaces it instead of being appended.
        if (Formula.text == "Formula")
        {
            Formula.text = outnum;
        }
        else
        {
            Formula.text = Formula.text + outnum;
        }
    }

    public void outop(string op)
    {
        int lenstring = Formula.text.Length;
        string laststring;
        int pos=0;
        // "/" and "*" are the keys tagged "Divide" and "X"; a disabled operator key is not typed.
        GameObject opkey = GameObject.FindGameObjectWithTag(op == "/" ? "Divide" : op == "*" ? "X" : op);

        // An operator needs text before it, so a formula cannot start with one; after a wrong
        // answer empties the text, a digit must come first.
        if (lenstring > 0 && opkey != null && opkey.GetComponent<Button>().interactable)
        {
            if (Formula.text != "Formula")
            {
                laststring = Formula.text.Substring(Formula.text.Length - 1, 1);
                // An operator after another operator is ignored, so two never sit side by side;
                // for example "12\n+" followed by "-" stays "12\n+".
                pos = "*/-+".IndexOf(laststring);
                if (pos == -1)
                {
                    // Each operator starts a new line in the Text display; EvaluateFormula removes
                    // these line breaks before it computes.
                    Formula.text = Formula.text + "\n" + op;
                    lastop = op;
                }
            }
        }
    }

    public void delone()
    {

       string cutstring;
        string currenttext = Formula.text;
        
      
        if (Formula.text.Length > 0)
        {
            string checkCanc = Formula.text.Substring(currenttext.Length -1 ,1);
            // outop puts a line break before each operator, so one delete removes the operator
            // and its line break together.
            if ((checkCanc == "\n") || (checkCanc == "\r"))
            {
                currenttext = currenttext.Substring(0, currenttext.Length - 1);
            }

            // For example "12\n+" loses "+", leaving "12\n", and TrimEnd then gives "12".
            cutstring = currenttext.Substring(0, currenttext.Length - 1);
            Formula.text = cutstring.TrimEnd('\n', '\r');
            
        }
        
    }

    /// <summary>
    /// Formats seconds as mm:ss with two-digit fields; for example 125.7 gives 2 minutes and
    /// floor(5.7) = 5 seconds, so "02:05".
    /// </summary>
    public string OutTime(float intime)
    {
        string rString;
        int tmins = Mathf.FloorToInt(intime / 60);
        int tsecs = Mathf.FloorToInt(intime - (tmins * 60));
        if (tmins < 10)
        {
            rString = "0" + tmins.ToString();
        }
        else
        {
            rString = tmins.ToString();
        }
        rString = rString + ":";

        if (tsecs < 10)
        {
            rString = rString + "0" + tsecs.ToString();
        }
        else
        {
            rString = rString + tsecs.ToString();
        }
        return rString;
    }

    public void EvaluateFormula()
    {
        // Line breaks added by outop would split the expression, so they are removed first.
        string expression = Formula.text.Replace("\n", string.Empty);
        Debug.LogWarning("Expression Entered " + expression);
        double result = Evaluate(expression);
        enteredAnswer.text = yourAnswerText + result.ToString("0");
        double answerToCheck = inmazeAnswer;
        Debug.LogWarning("inmazeanswer " + answerToCheck);

        // Both sides are formatted with no decimals, so the result is rounded before the
        // comparison; for example 10/3 = 3.333 shows as "3" and matches a target of 3.
        if (result.ToString("0") == answerToCheck.ToString("0"))
        {
            gameResult.text = " You Win";
            if (ApplicationModel.inchallenge)
            {
                gameResult.text = "Challenge Won";
                // The prize string joins prizesWon, which later rounds read as their key list.
                ApplicationModel.prizesWon = ApplicationModel.prizesWon + prizeToWin;
            }
               

            camaudio.clip = winclip;
            mainListener.mute = !soundToggle.isOn;
            if (!mainListener.mute)
            {
                camaudio.Play();
            }

            gameResult.enabled = true;
            EndGame(true);
        }
        else if (currentTime < 0)
        {
            gameResult.text = " You Lose ";
            gameResult.enabled = true;
            camaudio.clip = loseclip;
            mainListener.mute = !soundToggle.isOn;
            if (!mainListener.mute)
            {
                camaudio.Play();
            }
            EndGame(false);
        }
        else
        {
            // The text is set to empty rather than the placeholder, so outnumber simply appends
            // the next digit.
            Formula.text = string.Empty;
            gameResult.text = " No. Keep Trying";
            gameResult.enabled = true;
        }
    }


    // Excel type expression parser - allowing round brackets of any type. But no shift bracket of course!
    public static double Evaluate(string expression)
    {
        // The one-element XML document only gives XPath a navigator to evaluate with; the
        // expression does not refer to it.
        XPathDocument xdoc = new XPathDocument(new StringReader("<r/>"));
        XPathNavigator nav = xdoc.CreateNavigator();
        // Padding +, - and * with spaces keeps each one a separate token for XPath; for example
        // "12*3-4" becomes "12 * 3 - 4".
        expression = new Regex(@"([\+\-\*])").Replace(expression, " ${1} ");  // Secret Sauce!
        // XPath reads / as a path step, so division is rewritten to div and % to mod; for example
        // "8/2+1" becomes "8 div 2 + 1", which gives 5.
        expression = expression.Replace("/", " div ").Replace("%", " mod ");
        double res = 0;

        // A formula that ends in an operator, such as "7+", makes XPath throw: it gives 0, which no
        // target is, so bad input counts as a wrong answer.
        try
        {
            // Wrapping the expression in number() makes the result a double, which the cast needs.
            res = (double)nav.Evaluate("number(" + expression + ")");
        }
        catch
        {
            Debug.LogWarning("catch bad expression " + expression);
        }

        return res;
    }



    private void showNumericKeypad(string keystouse)
    {
        // The parameter hides the field of the same name, so the keys picked here are not stored
        // in the field.
        if ((keystouse == string.Empty) || (ApplicationModel.inchallenge))
        {
            string allowedkeys;
            string allowedops;
            keystouse = string.Empty;
            allowedops = defaultoplist;
            allowedkeys = defaultKeysList;
            int randindex;
            string pickchar;
            for (int col = 0; col < numberstoshow; col++)
            {
                // Each pick is removed from the pool, so the digits are distinct; five picks might
                // give "37081".
                pickchar = allowedkeys.Substring(UnityEngine.Random.Range(0, allowedkeys.Length), 1);
                keystouse = keystouse + pickchar;
                allowedkeys = allowedkeys.Replace(pickchar, string.Empty);
            }
            // The operator count is drawn again here, apart from the draw that set the target's
            // range; distinct operators are then picked from "+-/X".
            randindex = Mathf.RoundToInt(UnityEngine.Random.Range(0, operatorstoshow.Length));
            opstoshow = int.Parse(operatorstoshow.Substring(randindex, 1));
            for (int randcol = 0; randcol < opstoshow; randcol++)
            {
                pickchar = allowedops.Substring(UnityEngine.Random.Range(0, allowedops.Length), 1);
                keystouse = keystouse + pickchar;
                allowedops = allowedops.Replace(pickchar, string.Empty);
            }
        }
        // All keys are disabled first, so only the listed ones end up usable.
        for (int cnt = 0; cnt < numericopkeys.Length; cnt++)
        {
            numericopkeys[cnt].GetComponent<Button>().interactable = false;
        }

        Debug.LogWarning("keystouse " + keystouse);

     

        for (int cnt = 0; cnt < keystouse.Length; cnt++)
        {
          
            GameObject numkey;
            string tchar = keystouse.Substring(cnt, 1);
       
            // The divide key is tagged "Divide" rather than "/"; other characters, X included, are
            // used as tags directly.
            if (tchar == "/")
            {
                numkey = GameObject.FindGameObjectWithTag("Divide");
                numkey.GetComponent<Button>().interactable = true;

            }
            else
            {
                numkey = GameObject.FindGameObjectWithTag(tchar);
                if (numkey != null)
                {
                    numkey.GetComponent<Button>().interactable = true;
                }
            }
        }
    }
        /// <summary>
        /// Ends the round. In a challenge started from the maze, only the return button shows.
        /// Otherwise the game-over panel shows, and play-again shows when the round was not started
        /// from the maze; outside a challenge it is also hidden when the round came from the maze.
        /// </summary>
        private void EndGame(bool wonorlost)
        {
            // Setting gameover stops Update from reading input or judging a timeout again.
            gameover = true;
            if (ApplicationModel.inchallenge == false)
            {
                finalGameOver.SetActive(true);
                returnToMazeButton.SetActive(false);
                if (ApplicationModel.inmazegame == false)
                {
                    playagain.SetActive(true);
                }
            }
            else
            {
                if (ApplicationModel.inmazegame)
                {
                    finalGameOver.SetActive(false);
                    returnToMazeButton.SetActive(true);
                }
                else
                {
                    finalGameOver.SetActive(true);
                    returnToMazeButton.SetActive(false);
                    playagain.SetActive(true);
                }
            }

            // lock keypad and remove equals and delete
            for (int cnt = 0; cnt < numericopkeys.Length; cnt++)
            {
                numericopkeys[cnt].GetComponent<Button>().interactable = false;
            }
            equals.SetActive(false);
            delkey.SetActive(false);
        }


    public void loadgameoverscreen()
    {
        resetGameVars();
        // Compares with the exact text EvaluateFormula sets for a plain win, leading space
        // included.
        if (gameResult.text == " You Win")
        {
            SceneManager.LoadScene("GameWin");
        }
        else
        {
            SceneManager.LoadScene("GameLose");
        }
    }

    public void resetGameVars()
    {
        ApplicationModel.resetGameVars();
    }
    public void ReturntoMaze()
    {

        string scenetoload = "MazeGame";
        if (ApplicationModel.inchallenge)
        {
            // -1 makes the next Start give the full time; outside a challenge the remaining time
            // is saved, so the round resumes where it stopped.
            ApplicationModel.formulaSolveTime = -1;
        }
        else
        {
            ApplicationModel.formulaSolveTime = currentTime;
        }
        SceneManager.LoadScene(scenetoload);
    }

    public void ToggleSound()
    {
        // canMute starts from the saved sound setting, so each toggle flips the sound that is on now.
        if (canMute)
        {
            canMute = false;
            mainListener.mute = true;
            ApplicationModel.soundonoff = false;
        } else
        {
            canMute = true;
            mainListener.mute = false;
            ApplicationModel.soundonoff = true;
        }
    }
}
