// The start: plays the Unity engine's part for the game. Loads Main.layout as the scene, runs frames
// in real time and takes commands from standard input (see UnityEngine.StandIn.EngineHost).
using System;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        var platform = RuntimePlatform.Android;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                data = args[++i];
            }
            else if (args[i] == "--platform" && i + 1 < args.Length && Enum.TryParse(args[i + 1], out platform) && (platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer))
            {
                i++;
            }
            else
            {
                Console.Error.WriteLine("usage: UnityPlayer [--data DIR] [--platform Android|IPhonePlayer]");
                return 2;
            }
        }
        var host = new EngineHost(data, platform);
        host.LoadScene();
        host.RunConsole(Console.In, Console.Out);
        Environment.Exit(0);
        return 0;
    }
}
