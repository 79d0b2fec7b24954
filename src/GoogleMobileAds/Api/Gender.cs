namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents a user's gender used for ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown is zero, so an unset Gender reads as Unknown.
        /// </summary>
        Unknown = 0,
        Male = 1,
        Female = 2,
    }
}
