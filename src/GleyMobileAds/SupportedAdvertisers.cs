using UnityEngine;

namespace GleyMobileAds
{
    //add and remove to define list of advertisers users will see in the inspector
    [System.Serializable]
    public enum SupportedAdvertisers
    {
        /// <summary>
        /// Member order sets the serialized values; append new entries to keep saved selections.
        /// </summary>
        Admob,
        Vungle,
        AdColony,
        Chartboost,
        Unity,
        Heyzap,
        AppLovin,
        Facebook
    }

}
