using System.Collections.Generic;

namespace GoogleMobileAds.Common
{
    public interface ICustomNativeTemplateClient
    {
        // Returns the templateId for the custom native template.
        string GetTemplateId();

        // Returns the image bytes associated with an image asset.
        byte[] GetImageByteArray(string key);

        /// <summary>
        /// Names the assets this ad holds, which can be used as keys for GetText and
        /// GetImageByteArray.
        /// </summary>
        List<string> GetAvailableAssetNames();

        // Returns a text asset associated with a given key.
        string GetText(string key);

        // Called when the native custom template view was clicked.
        void PerformClick(string assetName);

        // Called when the native custom template view was shown to the user.
        void RecordImpression();
    }
}
