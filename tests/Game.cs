/*
 * Helpers shared by the tests. Parallel runs are turned off because the engine, Time.timeScale and
 * PlayerPrefs are static state that all tests share.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes on a freshly reset engine and finds their objects.</summary>
static class Game
{
    public static void Start(bool tutorialShown = true, string scene = "Game")
    {
        Engine.Reset();
        Scenes.Register();
        // Marking the tutorial as shown makes the Game scene open in its Game state rather than in
        // the tutorial.
        if (tutorialShown)
            PlayerPrefs.SetInt("tutorialShown", 1);
        Engine.Load(scene);
        Engine.Frames(1);
    }

    public static void Seconds(float seconds) => Engine.Frames((int)System.Math.Round(seconds / Engine.FrameTime));

    public static GameObject Obj(string name) => Engine.Objects.First(g => g.name == name);

    public static T Get<T>(string name) => Obj(name).GetComponentInChildren<T>(true);

    public static int Logged(string line) => Engine.Logs.Count(l => l == line);
}
