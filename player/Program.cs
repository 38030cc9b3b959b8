// The start program: does the Unity player's part and no more. It registers the scene builders, loads the first scene
// and runs fixed-step frames until the game quits or the frame count given on the command line is reached.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 1800;
        Engine.LogToConsole = true;
        Scenes.Register();
        Engine.LoadSceneNow(Scenes.First);
        for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step();
        if (!Engine.QuitRequested) Application.Quit();
        Console.WriteLine("Stopped after " + Time.frameCount + " frames in scene " + Engine.ActiveScene + ".");
        return Engine.Exceptions.Count == 0 ? 0 : 1;
    }
}
