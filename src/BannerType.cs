using UnityEngine;

//supported banner types
public enum BannerType
{
    /// <summary>
    /// Banner is first, so it is the default value.
    /// </summary>
    Banner,
    SmartBanner
}
