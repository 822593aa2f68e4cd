// The console host, Unity's part: one typed line is one frame of the game's Main scene.
using System;
using UnityEngine.SceneManagement;

if (args.Length > 0)
{
    UnityEngine.Random.InitState(int.Parse(args[0]));
}
var scene = new MainScene();
string line;
while (SceneManager.GetActiveScene().name != "Main Menu" && (line = Console.ReadLine()) != null)
{
    Console.WriteLine(scene.Play(line));
}
