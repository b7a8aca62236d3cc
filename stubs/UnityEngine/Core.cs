// Stand-in for the Unity engine (UnityEngine): not Unity's code. Input, time, random numbers,
// maths, the log, the platform, the camera and sound, as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Delete, Space, Home, End, Period, Colon, Semicolon, Less, Greater, Equals,
		Plus, Minus, Asterisk, Slash, LeftShift, RightShift, UpArrow, DownArrow, LeftArrow, RightArrow,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPlus, KeypadMinus, KeypadMultiply, KeypadDivide, KeypadEquals,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		// For the host: the keys pressed, and held, in this frame.
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
	}

	public static class Time
	{
		// Set by the host: the game time that passes in this frame.
		public static float deltaTime;
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed) => generator = new System.Random(seed);

		// The maximum is excluded, and min is given back when max is not above it.
		public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);

		// Both ends are included.
		public static float Range(float min, float max) => min + (max - min) * value;

		public static float value => generator.Next(0x1000001) / (float)0x1000000;
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine(message);
	}

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer,
		LinuxPlayer, WebGLPlayer
	}

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		// Read by the host, which ends when the game quits.
		public static bool quitRequested;

		public static void Quit() => quitRequested = true;
	}

	public struct Vector3
	{
		public static Vector3 zero => new Vector3();
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public enum CameraClearFlags
	{
		Skybox, Depth
	}

	public class Camera : Behaviour
	{
		// The scene's camera.
		public static Camera main =>
			SceneManager.objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => !(c is null));

		public CameraClearFlags clearFlags;
		public Rect rect;
	}

	public class AudioClip : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public AudioClip clip;

		public void Play() => Debug.Log("Playing " + clip?.name);
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
