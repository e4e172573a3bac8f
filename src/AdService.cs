/*
 * Shows interstitial ads no more often than a set number of seconds. Start begins a counter that
 * rises by one each second. showInterstitial checks that counter against AdCapSeconds, with the
 * very first call exempt, then resets it and restarts a coroutine that waits briefly for an ad to
 * become available before showing it. adIsActive is true only between a successful show and the
 * close callback. DisableAdvertising switches the whole path off and removes the component.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.XR;
using GleyMobileAds;

public class AdService : MonoBehaviour
{
    [HideInInspector]
    public bool adIsActive;
    public bool testMode;
    public int AdCapSeconds = 180; //wait three minutes
    /// <summary>
    /// Counts seconds since start or since the last accepted request; CountSecond adds one each
    /// second and showInterstitial resets it to zero.
    /// </summary>
    private int secondsCounter;
    private Coroutine showIntRoutine;
    private bool firstAd = true; //skip time limitation

    private bool AllowAds = true;

    // Use this for initialization
    void Start()
    {
        if (!AllowAds)
        {
            Destroy(this);
        }

        InvokeRepeating("CountSecond", 1, 1);
    }

    private void CountSecond()
    {
        secondsCounter++;
    }

    public void DisableAdvertising()
    {
        AllowAds = false;
        Destroy(this);
    }

    public void showInterstitial()
    {
        if (AllowAds)
        {
            Debug.Log("AllowAds");
            // Ads are skipped in test mode, in the editor, and while an XR device is active.
            if (testMode == false && !Application.isEditor && !XRSettings.isDeviceActive)
            {

                Debug.Log("Show Interstitial");

                // check for cap limitation
                if (secondsCounter >= AdCapSeconds || firstAd == true)
                {
                    if (firstAd == true)
                    {
                        firstAd = false;
                    }

                    secondsCounter = 0;

                    //check if coroutine already exists. If yes, stop it. If No, create new one.
                    if (showIntRoutine == null)
                    {
                        showIntRoutine = StartCoroutine(ShowIntCoroutine());
                    }

                    else
                    {
                        // Stopping the running poll before starting a new one keeps only one ad
                        // request waiting at a time.
                        StopCoroutine(showIntRoutine);
                        showIntRoutine = StartCoroutine(ShowIntCoroutine());
                    }
                }

                else
                {
                    // Example: with AdCapSeconds at 180 and secondsCounter at 120, the log asks
                    // for a 60 second wait.
                    int timeToWait = AdCapSeconds - secondsCounter;
                    Debug.Log("Ad Cap Limit. Please wait " + timeToWait + " seconds.");
                }
            }

            else
            {
                Debug.Log("Test Mode. No Ads possible.");
            }
        }
    }

    IEnumerator ShowIntCoroutine()
    {
        int count = 0;

        // Checks every 0.1 seconds, at most 27 times, so it gives up after about 2.7 seconds.
        while (!Advertisements.Instance.IsInterstitialAvailable() && count < 27)
        {
            count++;
            yield return new WaitForSeconds(0.1f);
        }

        if (Advertisements.Instance.IsInterstitialAvailable())
        {
            adIsActive = true;

            Debug.Log("Interstitial Available");
            Advertisements.Instance.ShowInterstitial(InterstitialClosed);
            
        }

        else
        {
            adIsActive = false;
            Debug.Log("Cant reach ad server in desired time.");
        }
        yield return null;
    }

    void InterstitialClosed(string advertiser)
    {
        // Cleared on close so anything watching adIsActive can carry on.
        adIsActive = false;
		
		if (Advertisements.Instance.debug)
		{
            Debug.Log("Interstitial closed from: " + advertiser + " -> Resume Game ");
            ScreenWriter.Write("Interstitial closed from: " + advertiser + " -> Resume Game ");
        }
        
    }

    void CompleteMethod(bool completed, string advertiser)
    {
		if (Advertisements.Instance.debug)
		{
            Debug.Log("Closed rewarded from: " + advertiser + " -> Completed " + completed);
            ScreenWriter.Write("Closed rewarded from: " + advertiser + " -> Completed " + completed);
        }
    }

}
