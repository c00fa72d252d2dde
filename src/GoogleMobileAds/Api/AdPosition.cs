/*
 * Defines the screen anchors for a banner ad, each with a fixed integer value from Top as 0 to
 * Center as 6.
 */
namespace GoogleMobileAds.Api
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Enum containing pre-defined positions that a banner may be anchored to the screen with.
    /// </summary>
    public enum AdPosition
    {
        Top = 0,
        Bottom = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        Center = 6
    };
}
