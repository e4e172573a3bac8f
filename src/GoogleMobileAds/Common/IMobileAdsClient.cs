namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        /// <summary>
        /// Takes the application id; returning void, it reports no failure here.
        /// </summary>
        void Initialize(string appId);

        // Sets application volume.
        void SetApplicationVolume(float volume);

        // Sets application muted state.
        void SetApplicationMuted(bool muted);

        // Set iOS app pause on background.
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
