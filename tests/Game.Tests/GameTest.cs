using System;
using System.IO;
using BayatGames.SaveGamePro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine world with its own data folder and a captured log.
public abstract class GameTest : IDisposable
{
    readonly string _DataHome = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    readonly TextWriter _Console = Console.Out;
    readonly StringWriter _Log = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _DataHome);
        Engine.Reset();
        SaveGame.DefaultSettings = new SaveGameSettings();
        UnityEngine.Random.InitState(7);
        Console.SetOut(_Log);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(_Console);
        if (Directory.Exists(_DataHome))
        {
            Directory.Delete(_DataHome, true);
        }
    }

    protected string Log
    {
        get { return _Log.ToString(); }
    }

    // Keeps the saved data but starts the engine afresh, as a new start of the program does.
    protected static void Restart()
    {
        Engine.Reset();
    }

    protected static void StartMainMenu()
    {
        Program.Start(null);
    }

    // Enters Level_1 with the flags the menu sets for a mode; no Settings object means developer mode.
    // Objects that build adds are part of the scene, as if the scene held them.
    protected static Settings StartLevel(bool withSettings = true, Action<Settings> mode = null, Action build = null)
    {
        SceneBuilder.Register();
        if (build != null)
        {
            SceneManager.sceneLoaded += (scene, loadMode) => build();
        }
        Settings settings = null;
        if (withSettings)
        {
            settings = SceneBuilder.CreateSettings();
            mode?.Invoke(settings);
        }
        SceneManager.LoadScene("Level_1");
        Engine.Frame();
        return settings;
    }

    protected static GameObject Find(string path)
    {
        string[] parts = path.Split('/', 2);
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null && t.name == parts[0])
            {
                return parts.Length == 1 ? t.gameObject : t.Find(parts[1])?.gameObject;
            }
        }
        return null;
    }

    protected static T Find<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    protected static void Click(string handler, string argument = null)
    {
        Program.Play("click " + handler + (argument == null ? "" : " " + argument));
    }

    protected static void Look(float pitch, float yaw)
    {
        Program.Play("look " + pitch + " " + yaw);
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.001f, "Expected " + expected + ", was " + actual);
    }

    protected static void NoErrors()
    {
        Assert.Empty(Engine.Errors);
    }
}
