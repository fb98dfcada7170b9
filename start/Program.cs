// The start: does the engine's and the scene's part. It builds the scene, runs the menu, clicks a
// difficulty (the argument, else the last played) and Play, runs a few seconds of frames and
// reports what came of it, read from the game's own objects.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        var gm = GameScene.Build();
        EngineLoop.Frame();
        Console.WriteLine($"menu: difficulties unlocked up to {gm.difficultyLevel_Unlocked}, last played {gm.difficultyLevel_LastSelected}, focus on {EventSystem.current.currentSelectedGameObject.name}");

        int chosen = gm.difficultyLevel_LastSelected;
        if (args.Length > 0 && !(int.TryParse(args[0], out chosen) && chosen >= 0 && chosen <= 2))
        {
            Console.Error.WriteLine("usage: start [difficulty 0, 1 or 2]");
            return 2;
        }
        var button = GameObject.Find("Button_Diff" + chosen).GetComponent<Button>();
        Console.WriteLine($"clicking Button_Diff{chosen}{(button.interactable ? "" : " (locked: the click does nothing)")}, then Play");
        GameScene.Click("Button_Diff" + chosen);
        GameScene.Click("Button_Play");
        for (int frame = 0; frame < 180 && !EngineLoop.quitRequested; frame++)
            EngineLoop.Frame();

        var generator = GameObject.Find("LevelGenerator").GetComponent<LevelGenerator>();
        var player = GameObject.Find("PlayerCharacter").GetComponent<PlayerController>();
        var folder = GameObject.Find("LevelObjectsFolder").transform;
        int rooms = Enumerable.Range(0, folder.childCount).Count(i => folder.GetChild(i).name.StartsWith("Room_"));
        Console.WriteLine($"difficulty played: {gm.difficultyLevel_Current}");
        Console.WriteLine($"tower: {generator.numFloorsToBuild} floors of {generator.floor_Rows} rows by {generator.floor_Columns} columns, {rooms} rooms built");
        Console.WriteLine($"player: {player.hitPoints} hit points, {(player.isGrounded ? "standing on the ground" : "in the air")}");
        Console.WriteLine($"script errors: {EngineLoop.errors.Count}");
        Application.Quit();
        return EngineLoop.errors.Count == 0 ? 0 : 1;
    }
}
