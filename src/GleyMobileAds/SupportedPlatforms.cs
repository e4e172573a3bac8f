/*
 * Names the three target platforms: Android, iOS and Windows.
 */
using UnityEngine;

namespace GleyMobileAds
{
    public enum SupportedPlatforms
    {
        Android,
        iOS,
        Windows
    }
}
