// The start: sets the data folders, boots the game and reads the typed commands from standard input
// until EOF or `quit`. Options: --data DIR (default ~/.ball_puzzle), --assets DIR (default the
// StreamingAssets folder beside the program).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".ball_puzzle");
        string assets = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data")
            {
                data = Path.GetFullPath(args[i + 1]);
            }
            else if (args[i] == "--assets")
            {
                assets = args[i + 1];
            }
        }
        Engine.EchoLog = true;
        Commands.Output = Console.WriteLine;
        Game.Setup(data, assets);
        Game.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit")
            {
                Application.Quit();
                break;
            }
            Commands.Run(line);
        }
        if (!Engine.QuitRequested)
        {
            Application.Quit();
        }
        return 0;
    }
}
