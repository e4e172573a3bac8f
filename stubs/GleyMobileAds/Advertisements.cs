// Stand-in for the mobile ad service (not rebuilt): consent is kept in a file, an interstitial is
// available once initialised, and showing one prints it and closes it at once.
using System.IO;
using UnityEngine;
using UnityEngine.Events;

public class Advertisements
{
    internal static Advertisements instance;

    bool _Initialized;

    public bool debug;

    public static Advertisements Instance
    {
        get { return instance ?? (instance = new Advertisements()); }
    }

    static string ConsentFile
    {
        get { return Path.Combine(Application.persistentDataPath, "AdConsent"); }
    }

    public bool UserConsentWasSet()
    {
        return File.Exists(ConsentFile);
    }

    public void SetUserConsent(bool accept)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(ConsentFile, accept ? "accept" : "deny");
    }

    public void Initialize()
    {
        _Initialized = true;
        Debug.Log("Advertisements initialised");
    }

    public bool IsInterstitialAvailable()
    {
        return _Initialized;
    }

    public void ShowInterstitial(UnityAction<string> InterstitialClosed)
    {
        Debug.Log("Interstitial shown");
        InterstitialClosed?.Invoke("stand-in");
    }
}

public static class ScreenWriter
{
    public static void Write(object message)
    {
        Debug.Log(message);
    }
}
