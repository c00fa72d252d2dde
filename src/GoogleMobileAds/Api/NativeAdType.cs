namespace GoogleMobileAds.Api
{
    /// <summary>
    /// The type of Native ad.
    /// </summary>
    public enum NativeAdType
    {
        // Native Custom Template, can be used to display natively rendered ads in a UI.
        CustomTemplate = 0
    };
}
