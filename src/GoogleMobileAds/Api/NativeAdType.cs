namespace GoogleMobileAds.Api
{
    // Native ad types.
    public enum NativeAdType
    {
        /// <summary>
        /// The only native ad type this enum defines.
        /// </summary>
        CustomTemplate
    };
}
