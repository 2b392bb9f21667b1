using System;
using UnityEngine;

/// <summary>
/// The start: opens build index 0 (or the scene named on the command line) and reads one command a line
/// from standard input until it ends or the application quits.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Game.Start(args.Length > 0 ? string.Join(" ", args) : null);
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            if (!Game.Command(line)) Console.WriteLine($"unknown command: {line}");
            Host.TellMoves();
        }
    }
}
