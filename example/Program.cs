using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Plays the game: loads scene 0, then clicks each tap (the arguments, or one a line from standard
// input), runs three simulated seconds and prints the screen; at the end the game quits and saves.
Host.Launch(Path.Combine(Environment.CurrentDirectory, "StreamingAssets"));
Console.Write(Host.Screen());
foreach (string tap in args.Length > 0 ? args : Lines())
{
    Console.WriteLine("> " + tap);
    Host.Tap(tap);
    Host.Run(3);
    Console.Write(Host.Screen());
}
Application.Quit();

static IEnumerable<string> Lines()
{
    for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
    {
        yield return line.Trim();
    }
}
