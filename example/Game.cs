using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: the build list, the scene layouts and the typed commands.
/// </summary>
public static class Game
{
    public static readonly string[] BuildList =
    {
        "Ixnera SplashScreen", "BeginningPoem", "MainMenu", "Spring", "AfterSpringPoem", "Summer", "AfterSummerPoem",
        "Fall", "AfterFallPoem", "Winter", "AfterWinterPoem", "Concert", "ConcertPoem", "Credits",
    };

    /// <summary>A fresh start of the player: no objects, static instances cleared, the assets made anew.</summary>
    public static void Start(string scene = null)
    {
        Host.Reset();
        MainMenu.mainMenuButtonNumber = 0;
        Host.buildList = BuildList;
        Host.layouts = Layouts.All();
        Assets.Make();
        Host.Open(scene ?? BuildList[0]);
    }

    /// <summary>KEY, hold KEY SECONDS, wait SECONDS or send OBJECT METHOD [ARG]; false if not understood.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        float seconds = 0f;
        bool timed = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds);
        if (words[0] == "wait" && words.Length == 2 && timed)
        {
            Host.Run(seconds);
            return true;
        }
        if (words[0] == "hold" && words.Length == 3 && timed && Enum.TryParse(words[1], out KeyCode held))
        {
            Host.Press(held);
            Host.Run(seconds);
            Host.Release(held);
            Host.Frame();
            return true;
        }
        if (words[0] == "send" && words.Length >= 3)
        {
            // Object names may hold spaces: the method is the last word, or the one before the argument.
            for (int methodAt = words.Length - 1; methodAt >= Math.Max(2, words.Length - 2); methodAt--)
            {
                string arg = methodAt + 1 < words.Length ? words[methodAt + 1] : null;
                if (Host.Send(string.Join(" ", words.Skip(1).Take(methodAt - 1)), words[methodAt], arg)) return true;
            }
            return false;
        }
        if (words.Length == 1 && Enum.TryParse(words[0], out KeyCode key) && !int.TryParse(words[0], out _))
        {
            Host.Press(key);
            Host.Frame();
            Host.Release(key);
            Host.Frame();
            return true;
        }
        return false;
    }
}
