namespace GoogleMobileAds.Common
{
    using System.Collections.Generic;
    using GoogleMobileAds.Api;

    /// <summary>
    /// Assets are addressed by string name. GetAvailableAssetNames lists the names that GetText,
    /// GetImageByteArray and PerformClick accept.
    /// </summary>
    internal interface ICustomNativeTemplateClient
    {
        // Gets the template Id.
        string GetTemplateId();

        // Returns the bytes of an image asset.
        byte[] GetImageByteArray(string key);

        // Returns the native custom template asset names.
        List<string> GetAvailableAssetNames();

        // Gets an asset based on its key.
        string GetText(string key);

        // Performs the click action.
        void PerformClick(string assetName);

        // Records impression.
        void RecordImpression();
    }
}
