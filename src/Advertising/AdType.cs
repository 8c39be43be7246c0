namespace Advertising
{
    /// <summary>
    /// The full-screen ad kinds that AdCernel.AdShow reports.
    /// </summary>
    public enum AdType
    {
        INTERSTITIAL,
        REWARDED_VIDEO
    }
}
