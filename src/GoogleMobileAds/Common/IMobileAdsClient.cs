using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Interface for Google Mobile Ads SDK initialization.
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Initialize takes the app id; volume and mute apply to ads.
        /// </summary>
        void Initialize(string appId);

        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);
    }
}
