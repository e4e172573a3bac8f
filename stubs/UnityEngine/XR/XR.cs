// Stand-in for the Unity engine's XR settings: plain state.
namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled;

        public static string loadedDeviceName { get; private set; } = "";

        public static bool isDeviceActive
        {
            get { return enabled && loadedDeviceName != ""; }
        }

        public static void LoadDeviceByName(string deviceName)
        {
            loadedDeviceName = deviceName;
        }
    }
}
