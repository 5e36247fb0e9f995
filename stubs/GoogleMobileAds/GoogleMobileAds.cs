// Stands in for Google Mobile Ads (AdMob): interstitial, rewarded and banner ads that load when given an ad unit id, log each request, and are closed by their user on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api.Mediation;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    /// <summary>An ad request: test devices, extras ("npa" = "1" asks for non-personalised ads) and mediation extras.</summary>
    public class AdRequest
    {
        private readonly List<string> testDevices = new();
        private readonly Dictionary<string, string> extras = new();
        private readonly List<MediationExtras> mediationExtras = new();

        public override string ToString() =>
            $"test devices [{string.Join(", ", testDevices)}], extras {{{string.Join(", ", extras.Select(e => e.Key + "=" + e.Value))}}}, mediation [{string.Join(", ", mediationExtras)}]";

        public class Builder
        {
            private readonly AdRequest request = new();

            public Builder AddTestDevice(string deviceId)
            {
                request.testDevices.Add(deviceId);
                return this;
            }

            public Builder AddExtra(string key, string value)
            {
                request.extras[key] = value;
                return this;
            }

            public Builder AddMediationExtras(MediationExtras extras)
            {
                request.mediationExtras.Add(extras);
                return this;
            }

            /// <summary>
            /// Returns the builder's own request, where the plugin builds a new AdRequest, so a
            /// builder call made after Build still changes the request already built.
            /// </summary>
            public AdRequest Build() => request;
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new("SmartBanner");

        private readonly string name;

        private AdSize(string name) => this.name = name;

        public override string ToString() => name;
    }

    public enum AdPosition
    {
        Bottom
    }

    /// <summary>
    /// Carries no Type or Amount, unlike the plugin's Reward.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    /// <summary>A full-screen ad for one ad unit; a destroyed one raises nothing more.</summary>
    public class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;
        private bool showing;
        private bool destroyed;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request)
        {
            Debug.Log($"AdMob interstitial load: ad unit '{adUnitId}', {request}");
            // The answer comes later, as from the ad service.
            EngineHost.RunNextFrame(() =>
            {
                if (destroyed)
                    return;
                loaded = !string.IsNullOrEmpty(adUnitId);
                Debug.Log($"AdMob interstitial '{adUnitId}' " + (loaded ? "loaded" : "failed to load"));
                (loaded ? OnAdLoaded : OnAdFailedToLoad)?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded || showing)
            {
                Debug.Log($"AdMob interstitial '{adUnitId}' show ignored: not loaded");
                return;
            }
            showing = true;
            Debug.Log($"AdMob interstitial show: ad unit '{adUnitId}'");
            // Its user closes it on the next frame.
            EngineHost.RunNextFrame(() =>
            {
                if (destroyed)
                    return;
                showing = false;
                loaded = false;
                Debug.Log($"AdMob interstitial '{adUnitId}' closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            destroyed = true;
            loaded = false;
            Debug.Log($"AdMob interstitial '{adUnitId}' destroyed");
        }
    }

    /// <summary>The one rewarded video ad; the ad unit is given with each load.</summary>
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new();

        private string adUnitId;
        private string adapterClassName;
        private bool loaded;
        private bool showing;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<EventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        private RewardBasedVideoAd() { }

        /// <summary>Names the mediation adapter that serves the next ads (null: AdMob itself).</summary>
        public void SetMediationAdapterClassName(string className) => adapterClassName = className;

        public string MediationAdapterClassName() => adapterClassName;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            Debug.Log($"AdMob rewarded load: ad unit '{adUnitId}', {request}");
            EngineHost.RunNextFrame(() =>
            {
                loaded = !string.IsNullOrEmpty(adUnitId);
                Debug.Log($"AdMob rewarded '{adUnitId}' " + (loaded ? "loaded" : "failed to load"));
                (loaded ? OnAdLoaded : OnAdFailedToLoad)?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded || showing)
            {
                Debug.Log($"AdMob rewarded '{adUnitId}' show ignored: not loaded");
                return;
            }
            showing = true;
            Debug.Log($"AdMob rewarded show: ad unit '{adUnitId}', adapter '{adapterClassName}'");
            // Its user watches it to the end and closes it on the next frame.
            EngineHost.RunNextFrame(() =>
            {
                showing = false;
                loaded = false;
                Debug.Log($"AdMob rewarded '{adUnitId}' rewarded and closed");
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }

    /// <summary>A banner that shows itself once loaded and keeps whether it is shown.</summary>
    public class BannerView
    {
        private readonly string adUnitId;
        private readonly AdSize size;
        private AdPosition position;

        public bool IsShown { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            this.adUnitId = adUnitId;
            this.size = size;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log($"AdMob banner load: ad unit '{adUnitId}', size {size}, {request}");
            EngineHost.RunNextFrame(() =>
            {
                // An empty ad unit id only logs here: this stub has no OnAdFailedToLoad event,
                // unlike the plugin's BannerView.
                if (string.IsNullOrEmpty(adUnitId))
                {
                    Debug.Log($"AdMob banner '{adUnitId}' failed to load");
                    return;
                }
                IsShown = true;
                Debug.Log($"AdMob banner '{adUnitId}' loaded and shown at {position}");
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            IsShown = true;
            Debug.Log($"AdMob banner '{adUnitId}' shown at {position}");
        }

        public void Hide()
        {
            IsShown = false;
            Debug.Log($"AdMob banner '{adUnitId}' hidden");
        }

        /// <summary>
        /// Only stores the position for later log lines, where the plugin moves the shown banner.
        /// </summary>
        public void SetPosition(AdPosition position) => this.position = position;
    }
}

namespace GoogleMobileAds.Api.Mediation
{
    /// <summary>Extras for one mediation network, logged as Name{key=value}.</summary>
    public abstract class MediationExtras
    {
        protected readonly Dictionary<string, string> Extras = new();

        public override string ToString() => $"{GetType().Name}{{{string.Join(", ", Extras.Select(e => e.Key + "=" + e.Value))}}}";
    }
}

namespace GoogleMobileAds.Api.Mediation.Vungle
{
    public class VungleInterstitialMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) => Extras["allPlacements"] = string.Join(",", placements);
    }

    public class VungleRewardedVideoMediationExtras : MediationExtras
    {
        public void SetAllPlacements(string[] placements) => Extras["allPlacements"] = string.Join(",", placements);
    }
}

// AdmobNetwork imports these two namespaces without using a member of them; a namespace exists
// in a library only through a type.
namespace GoogleMobileAds.Api.Mediation.UnityAds
{
    public static class UnityAds
    {
    }
}

namespace GoogleMobileAds.Api.Mediation.AdColony
{
    public static class AdColonyAppOptions
    {
    }
}
