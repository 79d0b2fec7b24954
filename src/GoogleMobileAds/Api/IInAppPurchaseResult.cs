namespace GoogleMobileAds.Api
{
    /// <summary>
    /// In-app purchase result interface.
    /// </summary>
    public interface IInAppPurchaseResult
    {
        /// <summary>
        /// Gets the product identifier of the purchased product.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Takes no arguments and returns nothing, so the caller gets no outcome back.
        /// </summary>
        void FinishPurchase();
    }
}
