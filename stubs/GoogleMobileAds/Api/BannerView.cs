// Stand-in for the Google Mobile Ads banner (GoogleMobileAds.Api), an ad service; not the real
// library. Loading a banner prints "[banner] <position>" and records that a banner shows.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        /// <summary>
        /// Where the banner shows, or null while none does.
        /// </summary>
        public static AdPosition? showing;

        private readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            showing = position;
            Console.WriteLine("[banner] " + position);
        }

        public void Destroy()
        {
            showing = null;
        }
    }
}
