namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Custom in-app purchase representation.
    /// </summary>
    public interface ICustomInAppPurchase
    {
        /// <summary>
        /// Gets the product identifier of the purchased item.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Records the resolution of an in-app purchase.
        /// </summary>
        /// <param name="resolution">Purchase resolution.</param>
        void RecordResolution(PurchaseResolutionType resolution);
    }
}
