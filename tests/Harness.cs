/*
 * Base class for the xunit tests that drive the player through Play. Each test instance gets its
 * own temporary data folder and sends Console output into a buffer. Tests call Start, then send
 * commands with Run and read the new output with Printed. Dispose restores the real console and
 * deletes the folder.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the player on a fresh data folder and runs its commands, with what they print captured.
/// </summary>
public abstract class Harness : IDisposable
{
    /// <summary>
    /// A new GUID for each instance keeps tests' saved data apart, since xunit builds one instance
    /// per test.
    /// </summary>
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Kept so Dispose can put the real console back after the test.
    /// </summary>
    private readonly TextWriter console = Console.Out;

    protected Harness()
    {
        Console.SetOut(output);
    }

    protected void Start(int seed = 1, bool offline = false, int width = 640, int height = 960)
    {
        Play.Start(dataDir, seed, offline, width, height);
    }

    protected void Run(params string[] lines)
    {
        // Each command must report success, and the failing command text becomes the assertion
        // message.
        foreach (string line in lines) Assert.True(Play.Run(line), line);
    }

    /// <summary>What was printed since the last call.</summary>
    protected string Printed()
    {
        string text = output.ToString();
        // Clearing the buffer makes the next call return only text printed after this one.
        output.GetStringBuilder().Clear();
        return text;
    }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static string TextOf(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    public void Dispose()
    {
        Console.SetOut(console);
        // Deleting recursively removes everything the player saved during the test.
        if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
    }
}
