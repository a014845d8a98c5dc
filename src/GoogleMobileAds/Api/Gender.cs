/*
 * Declares a three-value gender enum; Unknown is 0, so it is the default value.
 */
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }
}
