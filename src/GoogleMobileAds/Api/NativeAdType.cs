namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Custom templates are the only native ad kind listed.
    /// </summary>
    public enum NativeAdType
    {
        // Custom native template ad.
        CustomTemplate,
    }
}
