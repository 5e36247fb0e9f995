/*
 * Shows interstitial ads from several networks in a fixed priority order. The constructor gets one
 * wrapper per network from NetworksFactory and initializes its interstitial. Load starts loading
 * on every network. Show checks that something is ready, then asks each network in order until one
 * shows an ad.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    public class DordevelInterstitialWrapper
    {

        /// <summary>
        /// Becomes true as soon as any wrapped network reports a ready interstitial. It is false
        /// when none is ready, including when the dictionary is empty.
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                bool isReady = false;
                foreach (KeyValuePair<AdNetwork, NetworkSingleton> network in networkWrappers)
                {
                    isReady |= network.Value.GetInterstitial().IsInterstitialReady();
                    if (isReady) return true;
                }
                return isReady;
            }
        }

        private readonly Dictionary<AdNetwork, NetworkSingleton> networkWrappers = new Dictionary<AdNetwork, NetworkSingleton>();
        private readonly AdNetwork[] networksQueue;

        public DordevelInterstitialWrapper()
        {
            // Array order is show priority: Admob is tried only when DordevelAds has nothing
            // ready.
            AdNetwork[] networks = new AdNetwork[] {
                 AdNetwork.DordevelAds,
                 AdNetwork.Admob
            };

            // The ContainsKey check skips a network listed twice, so each network gets one wrapper
            // and one init call.
            for (int j = 0; j < networks.Length; j++)
            {
                if (!networkWrappers.ContainsKey(networks[j]))
                {
                    NetworkSingleton wrapper = NetworksFactory.GetWrapperFor(networks[j]);
                    wrapper.GetInterstitial().OnInitInterstitial();
                    networkWrappers.Add(networks[j], wrapper);
                }
            }

            // Show walks this array, not the dictionary, so the array keeps the priority order.
            networksQueue = networks;
        }

        public void Load()
        {
            foreach (KeyValuePair<AdNetwork, NetworkSingleton> network in networkWrappers)
                network.Value.GetInterstitial().OnBeginLoadInterstitial();
        }


        public void Show()
        {
            // With nothing ready on any network, no network is asked and no attempt is logged.
            if (!IsLoaded) return;

            for (int j = 0; j < networksQueue.Length; j++)
            {
                AdNetwork network = networksQueue[j];

                // Stops after the first network that shows an ad. For example, if DordevelAds is
                // not ready but Admob is, Admob's interstitial is shown.
                if (TryShowNetwork(network)) break;
            }
        }

        /// <summary>
        /// Returns false both when the network has no wrapper and when its interstitial is not
        /// ready.
        /// </summary>
        private bool TryShowNetwork(AdNetwork network)
        {
            Debug.Log("Try show " + network + " interstitial");
            foreach (KeyValuePair<AdNetwork, NetworkSingleton> net in networkWrappers)
            {
                if (net.Key == network)
                {
                    if (net.Value.GetInterstitial().IsInterstitialReady())
                    {
                        Debug.Log("Show " + network + " interstitial");
                        net.Value.GetInterstitial().ShowInterstitial();
                        return true;
                    }
                    else return false;
                }
            }
            return false;
        }
    }
}
