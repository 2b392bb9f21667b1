using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, as Unity's is: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example as the start command does and types its commands.</summary>
public abstract class Play
{
    protected readonly List<string> seen = new List<string>();

    protected void Start(string scene = null)
    {
        Host.output = seen.Add;
        Game.Start(scene);
    }

    protected void Type(params string[] commands)
    {
        foreach (string command in commands) Assert.True(Game.Command(command), command);
    }

    /// <summary>Runs frames until the condition holds.</summary>
    protected static void Until(System.Func<bool> condition)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < 3000, "timed out");
            Host.Frame();
        }
    }

    protected int Count(string text) => seen.Count(line => line.Contains(text));

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
