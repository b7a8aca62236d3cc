using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game's statics (ApplicationModel, the prefs, the engine's scene) are shared.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays a scene through the host as a player would, and reads the host's screen.
/// </summary>
class Game
{
	public readonly Host host;
	public string screen;

	static readonly int[] gameTimes = { 60, 90, 120 }, maxAnswers = { 255, 512, 999 };

	// Starts with player 1's results and level settings at their defaults, nothing carried
	// between scenes, and the engine's random numbers seeded.
	[ModuleInitializer]
	internal static void NoStoredPrefs() => File.Delete("playerprefs.json");

	public Game(string scene, int seed = 1, int points = 0, Action before = null)
	{
		ApplicationModel.resetGameVars();
		ApplicationModel.soundonoff = true;
		PlayerPrefManager2.ResetPlayerState(points, false, 1);
		for (int level = 1; level <= 3; level++)
		{
			PlayerPrefManager2.SetNumOperators(2, 1, level);
			PlayerPrefManager2.SetNumNums(4, 1, level);
			PlayerPrefManager2.SetGameTime(gameTimes[level - 1], 1, level);
			PlayerPrefManager2.SetMaxAnswer(maxAnswers[level - 1], 1, level);
		}
		before?.Invoke();
		UnityEngine.Random.InitState(seed);
		host = new Host(scene);
		screen = host.Screen();
	}

	public string Scene => host.scene;

	public string Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			screen = host.Run(line);
		}
		return screen;
	}

	// What the scripts log while the lines are played.
	public string Logged(params string[] lines)
	{
		var log = new StringWriter();
		Console.SetError(log);
		Do(lines);
		Console.SetError(new StreamWriter(Console.OpenStandardError()) { AutoFlush = true });
		return log.ToString();
	}

	// What the screen shows for that object, or null when it shows nothing.
	public string this[string name] =>
		screen.Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();

	public int Target => int.Parse(this["Answer"].Trim('"').Split(' ').Last());

	// Types a formula made of the usable keys that hits the target, or misses it, and more, then =.
	public void Enter(bool hit, string more = "")
	{
		string formula = Find(Target, Usable("0123456789"), Usable("+-X") + (this["Key Divide"] == "button usable" ? "/" : ""), hit);
		Assert.True(formula != null, "No formula found on\n" + screen);
		Type(formula + more);
		Do("key Equals");
	}

	// Picks each cell by its key and enters a formula that hits, or misses, its target.
	public Game Pick(string cells, bool hit)
	{
		foreach (char cell in cells)
		{
			Do("key " + cell);
			Enter(hit);
		}
		return this;
	}

	public void Type(string formula)
	{
		foreach (char c in formula)
		{
			Do("key " + (char.IsDigit(c) ? "Alpha" + c : c == '+' ? "Plus" : c == '-' ? "Minus" : c == 'X' ? "Asterisk" : "Slash"));
		}
	}

	public string Usable(string keys) => string.Concat(keys.Where(k => this["Key " + k] == "button usable"));

	// Two numbers of up to three digits, else a number of up to three and two of up to two.
	static string Find(int target, string digits, string ops, bool hit)
	{
		var small = new List<string>(digits.Select(d => d.ToString()));
		small.AddRange(small.Where(n => n != "0").SelectMany(n => digits.Select(d => n + d)).ToList());
		var numbers = small.Concat(small.Where(n => n.Length == 2).SelectMany(n => digits.Select(d => n + d))).ToList();
		foreach (string a in numbers)
		{
			foreach (char op in ops)
			{
				string b = numbers.FirstOrDefault(n => Hits(Calc(double.Parse(a), op, double.Parse(n)), target) == hit);
				if (b != null)
				{
					return a + op + b;
				}
			}
		}
		foreach (string a in numbers)
		{
			foreach (char op in ops)
			{
				foreach (string b in small)
				{
					foreach (char op2 in ops)
					{
						string c = small.FirstOrDefault(n => Hits("X/".Contains(op2) && "+-".Contains(op)
							? Calc(double.Parse(a), op, Calc(double.Parse(b), op2, double.Parse(n)))
							: Calc(Calc(double.Parse(a), op, double.Parse(b)), op2, double.Parse(n)), target));
						if (c != null)
						{
							return a + op + b + op2 + c;
						}
					}
				}
			}
		}
		return null;
	}

	static bool Hits(double value, int target) => Math.Round(value, MidpointRounding.AwayFromZero) == target;

	static double Calc(double a, char op, double b) => op == '+' ? a + b : op == '-' ? a - b : op == 'X' ? a * b : a / b;
}
