/*
 * Opens the rating flow through a native Android Java object when the connection check passes,
 * then sets the lifetime daily-task stat "rate" to 1. It also holds iOS store URL templates chosen
 * by version.
 */
using UnityEngine;

public class RateApp : MonoBehaviour {

    private const string RATE_URL_TEMPLATE_PRIOR_IOS7 = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id={0}";
    private const string RATE_URL_TEMPLATE_IOS7 = "itms-apps://itunes.apple.com/app/id{0}";
    private const string RATE_URL_TEMPLATE_IOS8_PLUS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id={0}&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    public string appId;
    private const string UNIVERSAL_VERSION_REGEXP = ".+ (\\d+)\\..+";
    private const string IOS_VERSION_REGEXP = "(\\d+)\\..+";

    private int getIOSVersion() { return -1; }

    private string getCurVersionURLTemplate()
    {
        // getIOSVersion returns -1, so version < 7 holds and the pre-iOS 7 template is returned.
        int version = getIOSVersion();
        if (version < 7)
        {
            return RateApp.RATE_URL_TEMPLATE_PRIOR_IOS7;
        }
        else if (version == 7)
        {
            return RateApp.RATE_URL_TEMPLATE_IOS7;
        }
        else
        {
            return RateApp.RATE_URL_TEMPLATE_IOS8_PLUS;
        }
    }

    private string getRateURL() { return string.Format(getCurVersionURLTemplate(), appId); }

    public void onRateAppClick()
    {
        if (Utils.checkForInternetConnection())
        {
            AndroidJavaObject rateApp = new AndroidJavaObject("net.prilenix.android.natlib.RateApp");
            rateApp.Call("rateApp");
            // The stat is set to 1 whenever the call is made, without waiting for any rating
            // result.
            StateHolder.setDailyTaskStatLifetime("rate", 1);
        }
        else
        {
            
        }
    }

}
