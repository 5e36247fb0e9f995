namespace Dordevel
{
    /// <summary>
    /// What a network offers for interstitials.
    /// </summary>
    public interface INetworkInterstitial
    {
        void OnInitInterstitial();
        void OnBeginLoadInterstitial();
        bool IsInterstitialReady();
        void ShowInterstitial();
        bool IsInterstitialEnabled();
    }
}
