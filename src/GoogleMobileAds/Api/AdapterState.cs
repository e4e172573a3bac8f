/*
 * Readiness of an adapter: either not ready or ready.
 */
namespace GoogleMobileAds.Api
{
    public enum AdapterState
    {
        NotReady,
        Ready
    }
}
