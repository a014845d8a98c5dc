/*
 * Contract for reading a custom native ad: get the template ID and asset names, fetch text or
 * image bytes by key, and pass clicks and impressions back to the platform.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GoogleMobileAds.Common
{
    // The client that represents a custom native ad.
    public interface ICustomNativeTemplateClient
    {
        string GetTemplateId();

        byte[] GetImageByteArray(string key);

        List<string> GetAvailableAssetNames();

        string GetText(string key);

        void PerformClick(string assetName);

        void RecordImpression();
    }
}
