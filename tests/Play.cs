using UnityEngine;
using Xunit;

// The engine stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as a player does, on the values saved so far, and types commands into it.
internal static class Play
{
    public static MenuController Menu()
    {
        // Statics outlive scene loads and tests, so each start begins on car 0, with no ad count
        // and offline.
        MenuController.carSelectNo = 0;
        MenuController.videoReklamSay = 0;
        MenuController.baglantiDurumu = false;
        Example.Start();
        return (MenuController)Example.Controller;
    }

    // The menu, then a car and a level chosen with the commands given, and the race loaded.
    public static GameController Race(params string[] choices)
    {
        Menu();
        Run(choices);
        // The choices act on car select; CarSelect then LevelSelect take level 0.
        Run("CarSelect", "LevelSelect");
        return (GameController)Example.Controller;
    }

    public static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Example.Run(command);
        }
    }

    public static float Music => GameObject.Find("Sound").GetComponent<AudioSource>().volume;
}
