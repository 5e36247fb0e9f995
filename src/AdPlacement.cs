namespace Dordevel
{
    /// <summary>
    /// Ad formats. The values index the flag arrays of NetworkSettings.
    /// </summary>
    public enum AdPlacement
    {
        Interstitial,
        Rewarded,
        Banner,
        Native
    }
}
