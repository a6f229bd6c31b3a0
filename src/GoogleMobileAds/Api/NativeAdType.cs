namespace GoogleMobileAds.Api
{
    /**
	 * Supported native ad types.
	 */
    public enum NativeAdType
    {
        /// <summary>
        /// The only member, so it is value 0 and the default.
        /// </summary>
        CustomTemplate
    }
}
