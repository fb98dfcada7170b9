// Test helpers: the start's scene, a saved state of its own, frames run and clicks made as the
// engine would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    static Game() => PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), $"playerprefs-tests-{Environment.ProcessId}.txt");

    /// <summary>Builds the start's scene over the given saved progress and runs the menu's first frame.</summary>
    public static GameManager Menu(int unlocked = 0, int lastPlayed = 0, int thumbsticks = 1)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("diffUnlocked", unlocked);
        PlayerPrefs.SetInt("diffLastPlayed", lastPlayed);
        PlayerPrefs.SetInt("useThumbstickButtons", thumbsticks);
        var gm = GameScene.Build();
        Frames(1);
        return gm;
    }

    public static PlayerController Play(int difficulty = 0)
    {
        Menu(2, 0);
        return PressPlay(difficulty);
    }

    /// <summary>From the menu on screen, clicks the difficulty and Play, and runs the game's first frames.</summary>
    public static PlayerController PressPlay(int difficulty = 0)
    {
        GameScene.Click("Button_Diff" + difficulty);
        GameScene.Click("Button_Play");
        Frames(2);
        return GameObject.Find("PlayerCharacter").GetComponent<PlayerController>();
    }

    /// <summary>Runs frames of 1/60 s; a script that throws fails the test.</summary>
    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame();
        Assert.Empty(EngineLoop.errors);
    }

    public static void Seconds(float seconds) => Frames((int)Math.Round(seconds * 60));

    public static T Make<T>(string name = null, string tag = "Untagged") where T : Component, new() =>
        new GameObject(name ?? typeof(T).Name) { tag = tag }.AddComponent<T>();

    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");

    public static string[] Played(Component c) => c.GetComponent<AudioSource>().played.Select(clip => clip?.name).ToArray();
}
