/*
 * Configures and initializes Unity Ads once at startup, keeps this object alive across scene
 * loads, and reports ad outcomes through three public callbacks. ShowAd hands the request to a
 * RewardedVideoScript on the same GameObject. The coroutine variant waits for the "rewardedVideo"
 * placement for up to adWaitTimeout seconds before showing it. HandleShowResult then maps the
 * result onto OnAdFinished, OnAdSkipped or OnAdFailed. The log flags must be set before
 * initialization, because they decide which Unity Ads debug levels are combined.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;


public class AdsManager : Singleton<AdsManager>
{
    public string androidGameID;
    public string iOSGameID;
    public bool showInfoLogs;
    public bool showDebugLogs;
    public bool showWarningLogs = true;
    public bool showErrorLogs = true;

    public Action OnAdFinished;
    public Action OnAdSkipped;
    public Action OnAdFailed;

    /// <summary>
    /// Seconds, compared against Time.time, so the timeout counts scaled game time.
    /// </summary>
    private float adWaitTimeout = 10;

    private void Start()
    {
        DontDestroyOnLoad(gameObject);
        ConfigureAndInitializeUnityAds();
    }

    public void ShowAd()
    {
        // Expects a RewardedVideoScript component on this same GameObject.
        RewardedVideoScript reward = GetComponent<RewardedVideoScript>();
        reward.ShowRewardedVideo();
    }

    IEnumerator ShowRewardedAd()
    {
        //add timeout
        var startWaitingTime = Time.time;
        // Polls once per frame. For example, with a timeout of 10 and a start time of 3.0, it
        // gives up and fails once Time.time passes 13.0.
        while (!Advertisement.IsReady("rewardedVideo"))
        {
            if (Time.time > startWaitingTime + adWaitTimeout)
            {
                OnAdFailed();
                Debug.Log("BRAKE BY TIMEOUT");
                yield break;
            }
            yield return null;
        }

        var options = new ShowOptions { resultCallback = HandleShowResult };
        Advertisement.Show("rewardedVideo", options);
    }

    void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
    {
        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                OnAdFinished();
                break;
            case UnityEngine.Advertisements.ShowResult.Skipped:
                OnAdSkipped();
                break;
            case UnityEngine.Advertisements.ShowResult.Failed:
                OnAdFailed();
                break;
        }
    }

    public void ConfigureAndInitializeUnityAds()
    {
        // The early return also means the log flags are not applied a second time.
        if (Advertisement.isInitialized)
        {
            Debug.LogWarning("Unity Ads is already initialized.");
            return;
        }

        // Resets to NONE first so the flags are OR-ed onto a clean mask. With the default flags
        // this gives WARNING|ERROR.
        Advertisement.debugLevel = Advertisement.DebugLevel.NONE;

        if (showInfoLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.INFO;
        if (showDebugLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.DEBUG;
        if (showWarningLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.WARNING;
        if (showErrorLogs) Advertisement.debugLevel |= Advertisement.DebugLevel.ERROR;

        Advertisement.Initialize(androidGameID);
    }

}
