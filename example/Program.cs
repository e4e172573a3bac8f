// The start: does the engine's part at start, then plays the lines of standard input, each a frame
// of input or a wait, and prints the game's own log.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : null);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Play(line);
        }
        if (!Engine.QuitRequested)
        {
            Application.Quit();
        }
    }

    // With no scene name: the Settings object and the main menu. With --oculus: the Oculus build's
    // Settings object and its menu. With a scene name: that scene alone, with no Settings object, as
    // when a level is opened on its own (the scripts' developer mode).
    public static void Start(string sceneName)
    {
        SceneBuilder.Register();
        if (sceneName == null || sceneName == "--oculus")
        {
            bool oculus = sceneName != null;
            SceneBuilder.CreateSettings(oculus);
            sceneName = oculus ? "Oculus_MainMenu" : "MainMenu";
        }
        SceneManager.LoadScene(sceneName);
        Engine.Frame();
    }

    public static void Play(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "click":
                    Click(words[1], words.Length > 2 ? words[2] : null);
                    Engine.Frame();
                    return;
                case "key":
                    KeyCode key = Enum.Parse<KeyCode>(words[1]);
                    float held = Seconds(words, 2);
                    Engine.HoldKey(key, held);
                    Engine.Run(held);
                    return;
                case "axis":
                    float seconds = Seconds(words, 3);
                    Engine.SetAxis(words[1], Number(words[2]), seconds);
                    Engine.Run(seconds);
                    return;
                case "look":
                    Camera.main.transform.parent.localEulerAngles = new Vector3(Number(words[1]), Number(words[2]), 0f);
                    Engine.Frame();
                    return;
                case "wait":
                    Engine.Run(Number(words[1]));
                    return;
                case "ovr":
                    OVRInput.touchpad = words.Length > 3 ? new Vector2(Number(words[2]), Number(words[3])) : Vector2.zero;
                    OVRInput.Press(Enum.Parse<OVRInput.Button>(words[1]));
                    Engine.Frame();
                    OVRInput.touchpad = Vector2.zero;
                    return;
                case "touchpad":
                    OVRInput.touching = true;
                    OVRInput.touchpad = new Vector2(Number(words[1]), Number(words[2]));
                    Engine.Run(Seconds(words, 3));
                    OVRInput.touching = false;
                    OVRInput.touchpad = Vector2.zero;
                    return;
                case "remote":
                    OVRInput.connected.Add(Enum.Parse<OVRInput.Controller>(words[1]));
                    Engine.Frame();
                    return;
            }
        }
        catch (Exception ex) when (ex is IndexOutOfRangeException || ex is FormatException || ex is ArgumentException || ex is NullReferenceException)
        {
        }
        Console.WriteLine("Unknown input: " + line);
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static float Seconds(string[] words, int index)
    {
        return words.Length > index ? Number(words[index]) : 0f;
    }

    // Calls a public handler, optionally named with its script (TouchMenu.ContinueGame), on the
    // first active script that has it, as a UI button does; a handler that takes a GameObject is
    // given the object of the name that follows. The Buy handlers are the store's callbacks, not
    // buttons: the start never calls them.
    static void Click(string handler, string argument)
    {
        string[] parts = handler.Split('.');
        string methodName = parts[parts.Length - 1];
        if (methodName.StartsWith("Buy"))
        {
            throw new ArgumentException(handler);
        }
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (parts.Length == 2 && script.GetType().Name != parts[0])
            {
                continue;
            }
            MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (method != null)
            {
                try
                {
                    method.Invoke(script, argument == null ? null : new object[] { FindIncludingInactive(argument) });
                }
                catch (TargetInvocationException ex)
                {
                    Engine.Errors.Add(ex.InnerException);
                    Console.WriteLine(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message);
                }
                return;
            }
        }
        throw new ArgumentException(handler);
    }

    static GameObject FindIncludingInactive(string name)
    {
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Transform found = Search(t.root, name);
            if (found != null)
            {
                return found.gameObject;
            }
        }
        return null;
    }

    static Transform Search(Transform t, string name)
    {
        if (t.name == name)
        {
            return t;
        }
        foreach (Transform child in t)
        {
            Transform found = Search(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
