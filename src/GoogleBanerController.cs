/*
 * Shows an AdMob banner at the bottom of the screen. Start initializes the SDK with the app id and
 * then requests a banner, and ButtonRequest repeats that request on demand. A request only goes
 * out while GameSettingsController.adsActive is true.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class GoogleBanerController : MonoBehaviour
{

    private const string appId = "YOUR_ADMOB_APP_ID";

    private const string banerId = "YOUR_ADMOB_BANNER_UNIT_ID";
    BannerView bannerView;
   
    void Awake()
    {
       
    }

    void Start()
    {
        MobileAds.Initialize(appId);
        RequestBanner();
    }

    public void ButtonRequest()
    {       
        RequestBanner();
    }
   
    private void RequestBanner()
    {
        if (GameSettingsController.adsActive == true)
        {
            // A new request replaces the banner that shows, so the old view goes first.
            bannerView?.Destroy();
            // Each request builds a standard-size banner and keeps it in bannerView, so the next
            // request can destroy it first.
            bannerView = new BannerView(banerId, AdSize.Banner, AdPosition.Bottom);
            AdRequest request = new AdRequest.Builder().Build();
            bannerView.LoadAd(request);
        }
        else

            return;
    }
   
}
