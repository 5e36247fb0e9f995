/*
 * Lists what the game can ask of the ad and analytics plugin: whether interstitial and rewarded
 * ads are loaded or showing, and whether ads may be personalized. It also covers starting the
 * plugin, showing each ad format, sending analytics events and reaching the plugin's GameObject.
 * The rewarded video reports through two callbacks, one for completion and one for closing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    /// <summary>
    /// The plugin's public calls, as DordevelLocator.getPlugin() hands them to the game.
    /// </summary>
    public interface IDordevel
    {
        bool IsInterstitialLoaded { get; }
        bool IsRewardedVideoLoaded { get; }
        bool IsRewardedVideoShowing { get; }
        bool CanShowPersonalizedAds { get; }

        void Init();
        void ShowInterstitial();
        void ShowBanner();
        void HideBanner();
        void DisableAds();
        void ShowRewardedVideoAd(Action onComplete, Action onClose);
        Action ShowNativeOn(Image icon, Text label);
        /// <summary>
        /// The overloads take one to five string parts of a single event.
        /// </summary>
        void SendEvent(string p1);
        void SendEvent(string p1, string p2);
        void SendEvent(string p1, string p2, string p3);
        void SendEvent(string p1, string p2, string p3, string p4);
        void SendEvent(string p1, string p2, string p3, string p4, string p5);
        GameObject GetGameObject();
    }
}
