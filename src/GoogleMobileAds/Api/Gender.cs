/*
 * Defines gender values, with Unknown as the default value 0.
 */
namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Enum containing the gender values.
    /// </summary>
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
