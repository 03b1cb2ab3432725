/*
 * Wraps Unity Ads rewarded video: it initializes the service and shows an ad when one is ready,
 * turning the SDK's ShowResult into its own AdResult for the caller. Each show creates a
 * UnityAdWrapper that holds the caller's callback until the SDK reports the outcome.
 */
using UnityEngine.Advertisements;
public class VideoAdController
{
    public enum AdResult
    {
        Failed = 0,
        Skipped = 1,
        Finished = 2
    }

    public static void InitVideoAds(bool testMode = false)
    {
        Advertisement.Initialize("YOUR_GAME_ID", testMode);
    }

    public static void ShowRewardedAd(System.Action<AdResult> callback)
    {
        if (Advertisement.IsReady())
        {
            UnityAdWrapper adwrapper = new UnityAdWrapper(callback);

            ShowOptions options = new ShowOptions();

            options.resultCallback = adwrapper.ShowRewardedAd;

            Advertisement.Show(options);
        }
        else
        {
            // With no ad ready, the callback runs at once with Failed, so callers get a result on
            // both paths.
            callback.Invoke(AdResult.Failed);
        }
    }

}

public class UnityAdWrapper
{
    System.Action<VideoAdController.AdResult> _callBack;
    /// <summary>
    /// Keeps the callback so the SDK's result delegate, which carries only a ShowResult, can reach
    /// the caller.
    /// </summary>
    public UnityAdWrapper(System.Action<VideoAdController.AdResult> callBack)
    {
        _callBack = callBack;
    }

    public void ShowRewardedAd(ShowResult result)
    {
        // A ShowResult outside these three cases invokes no callback.
        switch (result)
        {
            case ShowResult.Finished:
                // Reward the user for watching the ad to completion.
                PostMaster.Log("The ad was successfully shown.", PostMaster.Priority.normal);

                _callBack.Invoke(VideoAdController.AdResult.Finished);
                break;
            // Do not reward the user for skipping the ad.
            case ShowResult.Skipped:
                PostMaster.Log("The ad was skipped before reaching the end.", PostMaster.Priority.normal);
                _callBack.Invoke(VideoAdController.AdResult.Skipped);

                break;
            case ShowResult.Failed:
                PostMaster.Log("The ad failed to be shown.", PostMaster.Priority.normal);
                _callBack.Invoke(VideoAdController.AdResult.Failed);

                break;
        }
    }
}
