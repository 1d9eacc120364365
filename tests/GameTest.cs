using System;
using System.IO;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with its own persistent data folder, so no PlayerPrefs, fresh singletons and
/// achievements, and the game's printed lines and errors captured.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter output = new StringWriter();
    protected readonly StringWriter errors = new StringWriter();
    readonly TextWriter _console = Console.Out, _errorConsole = Console.Error;
    protected Host host;

    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "treasure-hunt-tests", Guid.NewGuid().ToString());
        SteamUserStats.ResetAll();
        Console.SetOut(output);
        Console.SetError(errors);
        restart();
    }

    /// <summary>As a new run with the same data folder: prefs read again, fresh singletons, Menuscene.</summary>
    protected void restart()
    {
        typeof(PlayerPrefs).GetField("_file", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        GameState.deleteInstance();
        DialogueModel.deleteInstance();
        typeof(GameModel).GetField("_model", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        host = new Host();
    }

    /// <summary>Runs the commands as typed lines; returns what they printed.</summary>
    protected string run(params string[] lines)
    {
        int start = output.ToString().Length;
        foreach (string line in lines) host.execute(line);
        return output.ToString().Substring(start);
    }

    protected static GameObject find(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject root = GameObject.Find(parts[0]);
        return parts.Length == 1 ? root : root?.transform.Find(parts[1])?.gameObject;
    }

    protected string savePath => Path.Combine(Application.persistentDataPath, "save.dat");

    public void Dispose()
    {
        Console.SetOut(_console);
        Console.SetError(_errorConsole);
        Directory.Delete(Application.persistentDataPath, true);
    }
}
