using System;

namespace Dordevel
{
    /// <summary>
    /// What a network offers for rewarded videos.
    /// </summary>
    public interface INetworkRewarded
    {
        void OnInitRewarded(Action onComplete, Action onClose);
        void OnBeginLoadRewarded();
        bool IsRewardedReady();
        void ShowRewarded();
        bool IsRewardedEnabled();
    }
}
