using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started as the example host starts it, from the repository root, with a fixed seed.
/// </summary>
public abstract class Play
{
    protected readonly Host host;

    protected Play()
    {
        string dir = Directory.GetCurrentDirectory();
        while (!File.Exists(Path.Combine(dir, "data", "Rooms.txt"))) dir = Path.GetDirectoryName(dir);
        Directory.SetCurrentDirectory(dir);
        Random.InitState(7);
        host = new Host(TextWriter.Null, false);
    }

    protected KeyboardControl control => host.player.GetComponent<KeyboardControl>();
    protected GamePlay gamePlay => Object.FindObjectOfType<GamePlay>();
    protected Transform player => host.player.transform;
    protected string display => host.benson.text.Trim();

    /// <summary>Runs through the crash landing, until the player stands at the landing spot.</summary>
    protected void Land() => host.Run(8.5f);

    /// <summary>Holds the keys for a frame, then lets go for a frame.</summary>
    protected void Press(params string[] keys)
    {
        host.Run(1 / 60f, keys);
        host.Run(1 / 60f);
    }

    /// <summary>Runs frame by frame with the keys held until the condition holds, at most the given seconds.</summary>
    protected bool Until(System.Func<bool> done, float seconds, params string[] keys)
    {
        for (float t = 0; t < seconds && !done(); t += 1 / 60f) host.Run(1 / 60f, keys);
        return done();
    }

    /// <summary>Runs until the display shows the text, at most the given seconds; true when it did.</summary>
    protected bool Shows(string text, float seconds = 10) => Until(() => display.Contains(text), seconds);

    protected static T Field<T>(object script, string name) =>
        (T)script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(script);

    protected static void SetField(object script, string name, object value) =>
        script.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(script, value);
}
