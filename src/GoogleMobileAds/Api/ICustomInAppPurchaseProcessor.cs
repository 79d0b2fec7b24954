namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Custom in-app purchase processor.
    /// </summary>
    public interface ICustomInAppPurchaseProcessor
    {
        /// <summary>
        /// Processes the in-app purchase and records the resolution with the given
        /// in-app purchase object.
        /// </summary>
        /// <param name="purchase">In-app purchase.</param>
        void ProcessInAppPurchase(ICustomInAppPurchase purchase);
    }
}
