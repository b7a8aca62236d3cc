// Stand-in for the Unity engine's UI, scenes and event system: not Unity's code. Plain fields, as the
// game's scripts use them: an assignment fires no event and is not clamped.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable
	{
		public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action>();

			public void AddListener(Action call) => listeners.Add(call);
			public void RemoveAllListeners() => listeners.Clear();
		}
	}

	public class Toggle : Selectable
	{
		public bool isOn = true;
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class Dropdown : Selectable
	{
		public int value;
	}

	public class Slider : Selectable
	{
		public float value;
		public float maxValue = 1f;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// For the host: the objects of the scene in play, and the scene asked for, which the host
		// loads at the end of the frame.
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static string sceneToLoad;

		public static void LoadScene(string sceneName) => sceneToLoad = sceneName;

		// For the host: ends the scene in play; what DontDestroyOnLoad marked stays.
		public static void Unload()
		{
			foreach (GameObject gameObject in objects.Where(o => !o.kept && o.transform.parent is null).ToList())
			{
				Object.Destroy(gameObject);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem();

		// The selection only gives a control the keyboard's focus; the host reads keys directly.
		public void SetSelectedGameObject(GameObject selected)
		{
		}
	}
}

namespace UnityEngine.Audio
{
	// The scripts name this namespace in a using directive and call nothing in it; a namespace
	// exists for another assembly only where it holds a type.
	internal class AudioMixer
	{
	}
}
