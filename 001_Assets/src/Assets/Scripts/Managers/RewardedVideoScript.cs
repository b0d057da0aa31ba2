/*
 * Shows the rewarded placement when it is ready and maps the show result to one of AdsManager's
 * three callbacks; a placement that is not ready reports failure at once.
 */
using UnityEngine;
using UnityEngine.Advertisements;

// Shows the rewarded video and reports its end to AdsManager.
public class RewardedVideoScript : MonoBehaviour
{
    private const string placementId = "rewardedVideo";

    public void ShowRewardedVideo()
    {
        if (!Advertisement.IsReady(placementId))
        {
            AdEnded(Singleton<AdsManager>.Instance.OnAdFailed);
            return;
        }

        Advertisement.Show(placementId, new ShowOptions { resultCallback = HandleShowResult });
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                AdEnded(Singleton<AdsManager>.Instance.OnAdFinished);
                break;
            case ShowResult.Skipped:
                AdEnded(Singleton<AdsManager>.Instance.OnAdSkipped);
                break;
            case ShowResult.Failed:
                AdEnded(Singleton<AdsManager>.Instance.OnAdFailed);
                break;
        }
    }

    private void AdEnded(System.Action callback)
    {
        // The callback is read from AdsManager when the ad ends, so one assigned after the show
        // started is still used, and an unset one is skipped.
        if (callback != null)
            callback();
    }
}
