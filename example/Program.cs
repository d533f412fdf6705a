// Plays the engine's part: opens the menu, then runs the player's commands, one a line, until the input ends or the game quits.
using System;
using UnityEngine;

Scenes.Start();
string line;
while (Application.isPlaying && (line = Console.ReadLine()) != null)
{
    try
    {
        Scenes.Run(line);
    }
    catch (Exception e)
    {
        Console.WriteLine("cannot run '" + line + "': " + e.Message);
    }
}
