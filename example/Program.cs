// Starts the game in the host: the scene named on the command line, MainMenu by default, then one
// command a line from standard input, printing the screen after each.
using System;
using UnityEngine;

var host = new Host(args.Length > 0 ? args[0] : "MainMenu");
Console.WriteLine(host.Screen());
string line;
while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
{
	Console.WriteLine(host.Run(line));
}
