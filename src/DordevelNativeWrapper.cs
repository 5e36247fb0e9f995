/*
 * Rotates native ads between a fixed list of networks. The constructor gets a wrapper per network
 * from NetworksFactory, initialises it, keeps only the supported ones and starts loading them
 * once. Show then picks the next loaded network in round-robin order and limits how often a new ad
 * is taken. OnUpdate must be called each frame to tick every kept wrapper.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel
{
    using System;
    using System.Collections.Generic;

    public class DordevelNativeWrapper
    {
        private int _currentNetwork = 0;
        /// <summary>
        /// Holds every listed network, including unsupported ones that have no wrapper; Show steps
        /// past those.
        /// </summary>
        private readonly AdNetwork[] _networksQueue;
        private readonly Dictionary<AdNetwork, NetworkSingleton> _networkWrappers = new Dictionary<AdNetwork, NetworkSingleton>();
        /// <summary>
        /// float.MinValue plus a few seconds is still hugely negative, so the first Show is never
        /// throttled.
        /// </summary>
        private float _lastTimeShown = float.MinValue;
        private readonly int NativeMinimalShowRate = 15;
        private Action _lastReturnedAction = null;

        public DordevelNativeWrapper(int nativeMinimalRefreshRate)
        {
            NativeMinimalShowRate = nativeMinimalRefreshRate;
            AdNetwork[] networksToLoad =
            {
                AdNetwork.DordevelAds,
                AdNetwork.Admob,
            };
            for (int i = 0; i < networksToLoad.Length; i++)
            {
                if(_networkWrappers.ContainsKey(networksToLoad[i]))
                    continue;
                
                var wrapper = NetworksFactory.GetWrapperFor(networksToLoad[i]);
                // OnInitNative runs before IsSupported is checked, so even networks that end up
                // dropped are initialised.
                wrapper.GetNative().OnInitNative(); 
                if(wrapper.GetNative().IsSupported())
                    _networkWrappers.Add(networksToLoad[i], wrapper);
            }
            _networksQueue = networksToLoad;
            _currentNetwork = 0;
            Load();
        }

        private void Load()
        {
            foreach (var item in _networkWrappers)
            {
                if (item.Value.GetNative().IsSupported())
                {
                    Debug.Log("Begin load native: " + item.Key);
                    item.Value.GetNative().LoadNative();
                }
            }
        }

        public Action Show(Image icon, Text label)
        {
            float currentTime = Time.time;
            // Within the rate window the previous result is returned again, even if it was null.
            // Example: with a rate of 20 and a show at t=100, a call at t=110 gets the same
            // action, and one at t=121 tries for a new ad.
            if (currentTime < _lastTimeShown + NativeMinimalShowRate)
            {
                return _lastReturnedAction;
            }

            // Tries each queue slot at most once, starting at _currentNetwork, and every slot
            // tried, hit or miss, advances the index. Example with two networks and index 0:
            // DordevelAds is not loaded, so the index becomes 1; Admob is loaded, so it is shown
            // and the index becomes 2, and the next call starts at DordevelAds.
            for (int i = 0; i < _networksQueue.Length; i++)
            {
                AdNetwork networkToUse = _networksQueue[_currentNetwork % _networksQueue.Length];
                foreach (var item in _networkWrappers)
                {
                    if (networkToUse == item.Key)
                    {
                        if (item.Value.GetNative().IsSupported() && item.Value.GetNative().IsNativeLoaded())
                        {
                            Debug.Log("Show native: " + networkToUse);
                            _currentNetwork++;
                            _lastTimeShown = currentTime;
                            _lastReturnedAction = item.Value.GetNative().ShowNative(icon, label);
                            return _lastReturnedAction;
                        }
                    }
                }
                _currentNetwork++;
            }

            // Null when no network had an ad loaded; the throttle time and last action are left
            // unchanged.
            return null;
        }


        public void OnUpdate()
        {
            foreach (var item in _networkWrappers)
            {
                item.Value.GetNative().OnUpdateNative();
            }
        }
    }
}
