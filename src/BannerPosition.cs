using UnityEngine;

//define the banner position on the screen
public enum BannerPosition
{
    /// <summary>
    /// TOP is first, so an unset field means the top position.
    /// </summary>
    TOP, BOTTOM
}
