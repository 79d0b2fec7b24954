namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Default in-app purchase processor. This processes in-app purchases that are configured within
    /// Unity's IAP plugin.
    /// </summary>
    public interface IDefaultInAppPurchaseProcessor
    {
        /// <summary>
        /// Receives a completed purchase, with its ProductId and FinishPurchase.
        /// </summary>
        void ProcessCompletedInAppPurchase(IInAppPurchaseResult result);

        bool IsValidPurchase(string sku);

        string AndroidPublicKey { get; }
    }
}
