using System;
using UnityEngine;

/// <summary>
/// The start: dotnet run --project example -- AlleLio|HorseRace [--user ID] [--printer]
/// Builds the game's scene and runs it under the host loop, reading commands from standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string game = args.Length > 0 ? args[0] : "";
        string userId = "1001";
        bool printerEnabled = false;
        for (int i = 1; i < args.Length; i++)
        {
            if (args[i] == "--user" && i + 1 < args.Length) userId = args[++i];
            else if (args[i] == "--printer") printerEnabled = true;
        }

        // As the terminal's log-in leaves it.
        PlayerPrefs.SetString("user_id", userId);
        PlayerPrefs.Save();

        if (game == "AlleLio") AlleLio.AlleLioScene.Build(printerEnabled);
        else if (game == "HorseRace") HorseRace.HorseRaceScene.Build(printerEnabled);
        else
        {
            Console.Error.WriteLine("usage: example AlleLio|HorseRace [--user ID] [--printer]");
            return 2;
        }
        Host.RunCommands(Console.In, Console.Out);
        return 0;
    }
}
