namespace GoogleMobileAds.Api
{
    /**
	 * Represents the status of a purchase resolution.
	 */
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Failure is 0, so an unset value reads as a failure.
        /// </summary>
        Failure,
        Success,
        Cancelled,
        InvalidProduct
    }
}
