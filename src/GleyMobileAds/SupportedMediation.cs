/*
 * Two enums naming mediation modes: by order or by percentage weight.
 */
using UnityEngine;

namespace GleyMobileAds
{
    [System.Serializable]
    public enum SupportedMediation
    {
        OrderMediation,
        PercentMediation,
    }

    public enum MediationTypes
    {
        Order,
        Weight
    }

}
