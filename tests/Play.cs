// How the tests play: the example's scenes on the stand-in engine, driven only by input and frames.
// The engine's state is shared, so tests run one at a time and each starts from an empty world.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
    // What Debug.Log and the sounds printed.
    public static StringWriter Output;

    public static string Scene => SceneManager.GetActiveScene().name;

    public static void Menu()
    {
        Listen();
        Scenes.Open();
    }

    // A new game, its earlier fights ended with these defeats, gone on to the scene.
    public static void Story(string scene, int phase1Defeated = 0, int humanoidDefeated = 0)
    {
        Listen();
        Scenes.Open("SampleScene");
        // One frame lets SampleScene's scripts start before the counts are set on the manager.
        Engine.Frame();
        EvolutionManager.instance.phase1Defeated = phase1Defeated;
        EvolutionManager.instance.humanoidDefeated = humanoidDefeated;
        SceneManager.LoadScene(scene);
        // The load happens at the end of this frame, so the new scene's Start has not run yet when
        // Story returns.
        Engine.Frame();
    }

    // A fight whose dialogue has been clicked through.
    public static void Fight(int day, int phase1Defeated = 0, int humanoidDefeated = 0)
    {
        Story("fight " + day, phase1Defeated, humanoidDefeated);
        Until(() => Find<CharacterMovement>("Player").enabled, clicking: true);
    }

    public static void Click()
    {
        Input.Press(KeyCode.Mouse0);
        // 0.1 s is 5 frames, and the press is read in the first of them.
        Engine.Run(0.1f);
    }

    public static void Press(KeyCode key)
    {
        Input.Press(key);
        Engine.Frame();
    }

    public static void Hold(KeyCode key, float seconds)
    {
        // The key stays down for round(seconds / 0.02) frames, for example 25 frames for 0.5 s.
        Input.Hold(key, true);
        Engine.Run(seconds);
        Input.Hold(key, false);
    }

    // Lets frames run until it is so, for a minute at the most; clicking each frame strikes whenever the attack is ready.
    public static void Until(Func<bool> done, bool clicking = false)
    {
        // done is checked before each frame, and a minute is 3000 frames of 0.02 s.
        for (var end = Engine.time + 60; !done(); Engine.Frame())
        {
            Assert.True(Engine.time < end, "it did not happen within a minute");
            // The click is pressed before the frame that reads it.
            if (clicking) Input.Press(KeyCode.Mouse0);
        }
    }

    /// <summary>
    /// GameObject.Find gives null when no active object has the name, so this throws
    /// NullReferenceException.
    /// </summary>
    public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    public static Vector3 Position(string name) => GameObject.Find(name).transform.position;

    static void Listen()
    {
        // Each game gets a fresh writer, so Output holds only that test's lines.
        Output = new StringWriter();
        Console.SetOut(Output);
    }
}
