// The start: launches the game, then plays a typed command a line and prints the screen.
using System;
using UnityEngine;

Host.Launch(GameScene.Build);
Console.WriteLine(GameScene.Show());
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine(GameScene.Play(line));
}
