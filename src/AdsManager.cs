/*
 * Runs a rewarded video ad on request and reports the outcome to an IAdsResultListener.
 * onViewAdsRequested stores the listener and either reports success at once (ads switched off),
 * shows a no-internet popup, or shows the ad. The ad's result arrives later in handleShowResult,
 * which reports true or false to the stored listener.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public class AdsManager : MonoBehaviour
{
    public PopupScreensController popupController;

    /// <summary>
    /// Read once in Start, so a later change to the stored setting is not seen by this instance.
    /// </summary>
    private bool adsDisabled;
    /// <summary>
    /// Kept because the ad result arrives asynchronously; each new request replaces it.
    /// </summary>
    private IAdsResultListener listener;

    void Start()
    {
        adsDisabled = StateHolder.isAdsDisabled();
    }

    void Update()
    {
        
    }

    public void onViewAdsRequested(IAdsResultListener source)
    {
        listener = source;

        if (!adsDisabled)
        {
            if(Utils.checkForInternetConnection())
            {
                displayAds();
            }
            else
            {
                popupController.displayNoInternet(source as AbstractPopupScreenController);
            }
        }
        else
        {
            // With ads switched off the request counts as watched, so the caller gets the reward
            // without any ad.
            listener.onAdsResult(true);
        }
    }
    
    private void displayAds()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = handleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            // An ad that is not loaded yet is handled exactly like a failed show, so the listener
            // still gets a false result.
            handleShowResult(ShowResult.Failed);
        }
    }

    private void handleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                onShownSuccessfully();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                listener.onAdsResult(false);
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                listener.onAdsResult(false);
                break;
        }
    }

    private void onShownSuccessfully()
    {
        listener.onAdsResult(true);
        // The daily "ads" stat only counts fully watched ads, not skipped or failed ones.
        DailyTasksManager.incStatIfTaskAvailable("ads", 1);
    }
}
