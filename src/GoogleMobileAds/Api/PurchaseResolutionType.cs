namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Purchase result resolution type.
    /// </summary>
    public enum PurchaseResolutionType
    {
        /// <summary>
        /// Failure is zero, so an unset resolution reads as a failure.
        /// </summary>
        Failure = 0,

        Success = 1,

        Cancelled = 2,

        InvalidProduct = 3
    }
}
