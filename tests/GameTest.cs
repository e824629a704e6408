/*
 * Sets up each test on shared static Host state, which is why test parallelization is turned off.
 * The constructor registers the scenes, clears quit, sends Host log lines into log, loads the
 * scene and runs one frame. Run passes command lines to Commands.Run in order. Find throws when no
 * object has the name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays scene 1 (or the scene it loads) through the example's own scene building and typed commands.
public abstract class GameTest
{
    protected readonly List<string> log = new List<string>();

    protected GameTest(int scene = 1)
    {
        Scenes.Register();
        Host.quit = false;
        Host.log = log.Add;
        Host.LoadScene(scene);
        Host.Frame();
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Run(line);
        }
    }

    protected static GameObject Find(string name)
    {
        return Host.Objects.First(o => o.name == name);
    }

    protected static T Get<T>(string name)
    {
        return Find(name).GetComponent<T>();
    }

    protected static PlayerInteract Player => FloatingWorldOrigin.playerInteracts[0];
}
