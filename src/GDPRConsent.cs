/*
 * Consent choice, which stays unset until it is accepted or denied.
 */
using UnityEngine;

public enum GDPRConsent
{
    Unset,
    Accept,
    Deny
}
