/*
 * Ad formats the code can name, with None as the default.
 */
using UnityEngine;

public enum SupportedAdTypes
{
    None,
    Banner,
    Interstitial,
    Rewarded
}
