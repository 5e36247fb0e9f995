namespace Dordevel.IDChecker
{
    /// <summary>
    /// The ids an app holds. The names are the keys of the tokens JSON.
    /// </summary>
    public enum TokenType
    {
        Amplitude,
        Dordevel_Token,
        AdMob_Interstitial,
        AdMob_Rewarded,
        AdMob_Banner,
        Vungle_rewarded,
        Vungle_interstitial
    }
}
