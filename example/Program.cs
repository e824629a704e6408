using System;
using UnityEngine;

// The start: scene 0 as the game opens, then typed commands until quit or the end of input.
Scenes.Register();
Host.LoadScene(0);
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    Commands.Run(line);
}
