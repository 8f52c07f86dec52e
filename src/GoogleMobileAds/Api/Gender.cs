namespace GoogleMobileAds.Api
{
    // Gender.
    public enum Gender
    {
        // Unknown gender.
        Unknown,

        // Male gender.
        Male,

        // Female gender.
        Female
    };
}
