// The host does the engine's part: it builds each scene's objects as the scene in Unity holds them,
// runs Awake, Start and Update, takes the player's keys, clicks and settings, one line a frame, and
// prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Drives one scene at a time from text commands. Load clears the previous scene, builds the
/// scene's script and fills its public fields with named objects through Build, Make and Control,
/// then wakes only the objects that this load created. Run resets the frame's keys and time,
/// applies one command, runs Frame, switches scene if a script asked for one, and then renders the
/// visible objects through Screen and Show. The scene and script fields, SceneManager.objects,
/// Input.keys and Time.deltaTime are the state shared between these steps, and scene must be set
/// before Build because Make reads it.
/// </summary>
public class Host
{
	// Each scene's script; GameWin and GameLose have none.
	static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>
	{
		["MainMenu"] = typeof(MainMenuManager), ["TicTacToe"] = typeof(FormulaSolverTTT),
		["Pyramid"] = typeof(FormulaSolverTPRY), ["MultiGrid"] = typeof(FormulaSolverTMG),
		["formulaSolveScene"] = typeof(FormulaSolver), ["CoinScene"] = typeof(CoinSceneManager),
		["MazeGame"] = typeof(GameManager), ["GameWin"] = null, ["GameLose"] = null,
	};
	/// <summary>
	/// The number of grid buttons that a Button[] field gets, looked up by the current scene;
	/// TicTacToe gives G1 to G9, and a Button[] field in an unlisted scene throws
	/// KeyNotFoundException.
	/// </summary>
	static readonly Dictionary<string, int> gridSizes = new Dictionary<string, int>
	{
		["TicTacToe"] = 9, ["Pyramid"] = 15, ["MultiGrid"] = 27,
	};
	/// <summary>
	/// A GameObject[] field gets one button for each tag, in this order, named "Key " plus the tag.
	/// </summary>
	static readonly string[] keypadTags = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "+", "-", "X", "Divide" };
	/// <summary>
	/// Control tags by object name; names that are not listed get "Untagged".
	/// </summary>
	static readonly Dictionary<string, string> tags = new Dictionary<string, string>
	{
		["QuitButton"] = "QuitGame", ["resetPlayerStats"] = "ResetStats", ["SaveCustomInfo"] = "SaveLevelCustom",
		["SavePlayerInfo"] = "SavePlayerInfo", ["playagain"] = "PlayAgain", ["finalGameOver"] = "GameOver",
	};
	/// <summary>
	/// Starting values for string fields and Text controls of these names; other strings stay null
	/// and other texts are empty.
	/// </summary>
	static readonly Dictionary<string, string> values = new Dictionary<string, string>
	{
		["titleText"] = "Main Menu", ["levelAfterVictory"] = "GameWin", ["levelAfterGameOver"] = "GameLose",
	};
	// The main menu's controls sit in their panels, so they hide with them.
	static readonly Dictionary<string, string> panels = new Dictionary<string, string>
	{
		["MenuDefaultButton"] = "_MainMenu", ["QuitButton"] = "_MainMenu",
		["LevelSelectDefaultButton"] = "_LevelsMenu", ["LevelsPanel"] = "_LevelsMenu",
		["HistorySelectDefaultButton"] = "_HistoryMenu", ["CustomizeSelectDefaultButton"] = "_CustomizeMenu",
		["AboutDefaultButton"] = "_AboutMenu", ["PlayerInfoDefaultButton"] = "_Playerinfo",
		["playerName"] = "_Playerinfo", ["playerEmail"] = "_Playerinfo", ["playersymbol"] = "_Playerinfo",
		["resetPlayerStats"] = "_Playerinfo", ["SavePlayerInfo"] = "_Playerinfo",
		["CustomizeDefaultField"] = "_CustomizeLevelPanel", ["NumOperators"] = "_CustomizeLevelPanel",
		["NumNumbers"] = "_CustomizeLevelPanel", ["GameTime"] = "_CustomizeLevelPanel",
		["MaxAnswer"] = "_CustomizeLevelPanel", ["PointsRemaining"] = "_CustomizeLevelPanel",
		["outGameTime"] = "_CustomizeLevelPanel", ["outMaxAnswer"] = "_CustomizeLevelPanel",
		["SaveCustomInfo"] = "_CustomizeLevelPanel",
	};

	public string scene;
	/// <summary>
	/// The script is null on GameWin and GameLose, so click and set there throw, and Run logs the
	/// error.
	/// </summary>
	public MonoBehaviour script;

	public Host(string sceneName)
	{
		// The flag is static, so it is cleared here; otherwise Program's loop would end at once
		// after an earlier quit.
		Application.quitRequested = false;
		Load(sceneName);
	}

	// One line is one frame: its keys are down, its click or setting is done, then Update runs.
	public string Run(string line)
	{
		// Splitting at the first space only: "set playerName Ann Lee" gives "set" and "playerName
		// Ann Lee".
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		// Keys and time are reset each frame, so a key lasts one frame and a frame without wait
		// passes no time.
		Input.keys.Clear();
		Time.deltaTime = 0f;
		try
		{
			switch (words[0])
			{
				case "key":
					foreach (string key in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries))
					{
						// The name is matched without case, so "key uparrow a" presses UpArrow and
						// A; an unknown name throws, keeping the keys parsed before it.
						Input.keys.Add(Enum.Parse<KeyCode>(key, true));
					}
					break;
				case "click":
					Click(rest);
					break;
				case "set":
					Set(rest);
					break;
				case "wait":
					Time.deltaTime = float.Parse(rest, CultureInfo.InvariantCulture);
					break;
				case "":
					break;
				default:
					throw new ArgumentException("the commands are key, click, set, wait and quit");
			}
		}
		catch (Exception e)
		{
			// The frame still runs after a failed command, and the inner exception's message
			// replaces the reflection wrapper's.
			Debug.Log("Cannot do \"" + line + "\": " + (e.InnerException ?? e).Message);
		}
		Frame();
		Input.keys.Clear();
		// Scripts only request a scene during the frame; the switch happens after every Update has
		// run, and the new scene's screen is returned.
		if (SceneManager.sceneToLoad != null)
		{
			Load(SceneManager.sceneToLoad);
		}
		return Screen();
	}

	// Calls the script's public method as the button, toggle, dropdown or field wired to it would.
	void Click(string command)
	{
		string[] words = command.Split(' ', 2);
		MethodInfo method = script.GetType().GetMethod(words[0])
			?? throw new ArgumentException(script.GetType().Name + " has no public method " + words[0]);
		// Every parameter gets the whole rest of the line, so "click SetLevel 2" passes int 2; a
		// method that has parameters but gets no argument throws IndexOutOfRangeException.
		object[] arguments = method.GetParameters()
			.Select(p => Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		method.Invoke(script, arguments);
	}

	// Sets the value of the control in that field of the script; as in Unity's UI, no event fires.
	void Set(string command)
	{
		string[] words = command.Split(' ', 2);
		string value = words.Length > 1 ? words[1] : "";
		// An unknown field name throws, and a field of any other control type is left as it is.
		switch (script.GetType().GetField(words[0]).GetValue(script))
		{
			case InputField field:
				field.text = value;
				break;
			case Slider slider:
				slider.value = float.Parse(value, CultureInfo.InvariantCulture);
				break;
			case Dropdown dropdown:
				dropdown.value = int.Parse(value);
				break;
			case Toggle toggle:
				toggle.isOn = bool.Parse(value);
				break;
		}
	}

	public string Screen()
	{
		var screen = new StringBuilder("== " + scene + " ==");
		// Objects are listed in SceneManager.objects order, and an object with nothing to show
		// gets no line.
		foreach (GameObject shown in SceneManager.objects.Where(o => o.activeInHierarchy))
		{
			string[] parts = shown.GetComponents<Component>().Select(Show).Where(s => s != null).ToArray();
			if (parts.Length > 0)
			{
				screen.Append("\n" + shown.name + ": " + string.Join(", ", parts));
			}
		}
		return screen.ToString();
	}

	static string Show(Component component)
	{
		switch (component)
		{
			case Text text:
				// Blank or disabled text is left out, and newlines are escaped so that each object
				// stays on one line.
				return text.enabled && text.text.Trim().Length > 0 ? "\"" + text.text.Replace("\n", "\\n") + "\"" : null;
			case Image image:
				// A button's own image is left out because the button entry already stands for it.
				return image.GetComponent<Button>() is null ? (image.enabled ? "image shown" : "image hidden") : null;
			case InputField field:
				return "input \"" + field.text + "\"";
			case Slider slider:
				return "slider " + slider.value + " of " + slider.maxValue + Usable(slider.enabled);
			case Dropdown dropdown:
				return "dropdown " + dropdown.value + Usable(dropdown.interactable);
			case Toggle toggle:
				return "toggle " + (toggle.isOn ? "on" : "off");
			case Button button:
				return "button" + Usable(button.interactable && button.enabled);
		}
		return null;
	}

	static string Usable(bool usable) => usable ? " usable" : " locked";

	void Load(string sceneName)
	{
		// Cleared first, so a request for a scene that is not in the build is not retried every
		// frame.
		SceneManager.sceneToLoad = null;
		if (!scripts.TryGetValue(sceneName, out Type type))
		{
			Debug.Log("Scene " + sceneName + " is not in the build");
			return;
		}
		SceneManager.Unload();
		// New GameObjects are appended after the objects left by Unload, so Skip(kept) wakes only
		// the objects this load built.
		int kept = SceneManager.objects.Count;
		scene = sceneName;
		script = type == null ? null : Build(type);
		List<MonoBehaviour> woken = Behaviours(SceneManager.objects.Skip(kept));
		// Every Awake runs before any Start.
		woken.ForEach(b => b.Run("Awake"));
		Start(woken);
	}

	void Frame()
	{
		// This is a snapshot, so objects made during Update wait for the next frame; behaviours
		// that were enabled, activated or instantiated since the last frame get their Start here.
		List<MonoBehaviour> live = Behaviours(SceneManager.objects).Where(b => b.enabled).ToList();
		Start(live.Where(b => !b.started));
		// One that this frame destroyed gets no Update.
		foreach (MonoBehaviour behaviour in live.Where(b => b != null))
		{
			behaviour.Run("Update");
		}
	}

	/// <summary>
	/// Inactive objects, and objects under an inactive parent, are left out; disabled behaviours
	/// are still included.
	/// </summary>
	static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects) =>
		objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();

	static void Start(IEnumerable<MonoBehaviour> behaviours)
	{
		foreach (MonoBehaviour behaviour in behaviours)
		{
			// The flag is set before Start runs, so a Start that throws is not retried.
			behaviour.started = true;
			behaviour.Run("Start");
		}
	}

	// Every public field of the script gets an object of its type, named after the field.
	MonoBehaviour Build(Type type)
	{
		var behaviour = (MonoBehaviour)new GameObject(type.Name).AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object made = Make(field.FieldType, field.Name);
			// Null leaves the field's own initializer, as with unlisted string fields.
			if (made != null)
			{
				field.SetValue(behaviour, made);
			}
		}
		// The main menu's save button is made here as a separate object named "SavePlayerInfo", so
		// that the panel loop below can find it by name and put it in its panel. Find throws if
		// any listed name is missing, and a hidden panel hides its children through
		// activeInHierarchy.
		if (behaviour is MainMenuManager)
		{
			Control(typeof(Button), "SavePlayerInfo");
			foreach (KeyValuePair<string, string> inPanel in panels)
			{
				Find(inPanel.Key).transform.SetParent(Find(inPanel.Value).transform, false);
			}
		}
		return behaviour;
	}

	object Make(Type type, string name)
	{
		// The prefab check comes first, so a GameObject prefab field becomes a button object.
		// Removing it from the scene keeps it out of Screen, Frame and Find.
		if (name.EndsWith("Prefab"))
		{
			// A prefab: out of the scene, and not woken until it is instantiated.
			Component prefab = Control(type == typeof(GameObject) ? typeof(Button) : type, name);
			SceneManager.objects.Remove(prefab.gameObject);
			return type == typeof(GameObject) ? prefab.gameObject : prefab;
		}
		if (type == typeof(string))
		{
			return values.GetValueOrDefault(name);
		}
		if (type == typeof(GameObject))
		{
			return Control(typeof(Button), name).gameObject;
		}
		if (type == typeof(AudioClip) || type == typeof(Sprite))
		{
			var asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
			return asset;
		}
		if (type == typeof(Sprite[]))
		{
			// Four sprites, named after the field with 0 to 3 appended.
			return Enumerable.Range(0, 4).Select(i => new Sprite { name = name + i }).ToArray();
		}
		if (type == typeof(GameObject[]))
		{
			return keypadTags.Select(tag => Control(typeof(Button), "Key " + tag, tag).gameObject).ToArray();
		}
		if (type == typeof(Button[]))
		{
			return Enumerable.Range(1, gridSizes[scene]).Select(GridButton).ToArray();
		}
		if (type.IsArray)
		{
			return Array.CreateInstance(type.GetElementType(), 0);
		}
		// Any other type gives null.
		return typeof(Component).IsAssignableFrom(type) ? Control(type, name) : null;
	}

	static Component Control(Type type, string name, string tag = null)
	{
		// An explicit tag wins over the tags table.
		var control = new GameObject(name) { tag = tag ?? tags.GetValueOrDefault(name, "Untagged") };
		Component component = control.AddComponent(type);
		// The extra components go on the control's own object, where GetComponent finds them.
		if (component is Button)
		{
			control.AddComponent(typeof(Image));
		}
		if (component is Camera)
		{
			control.AddComponent(typeof(AudioSource));
		}
		if (name == "returnToMaze")
		{
			control.AddComponent(typeof(CanvasGroup));
		}
		if (component is Text text)
		{
			text.text = values.GetValueOrDefault(name, "");
		}
		return component;
	}

	// A grid cell: its first Text holds the mark or the target, its second the shortcut letter.
	static Button GridButton(int number)
	{
		// GridButton(5) makes "G5", tagged "G5". The mark text is added first, so it comes first
		// among the button's child texts.
		var button = (Button)Control(typeof(Button), "G" + number, "G" + number);
		Control(typeof(Text), "G" + number + " mark").transform.SetParent(button.transform, false);
		Control(typeof(Text), "G" + number + " key").transform.SetParent(button.transform, false);
		return button;
	}

	/// <summary>
	/// First throws when no object in the scene has the name, and prefabs are no longer in the
	/// list.
	/// </summary>
	static GameObject Find(string name) => SceneManager.objects.First(o => o.name == name);
}
