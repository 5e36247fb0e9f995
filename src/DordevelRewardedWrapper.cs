/*
 * Shows a rewarded ad from the configured networks, currently only Admob, and passes the network's
 * completion and close events back to the caller's delegates. These events go into a locked queue
 * instead of being invoked directly. OnUpdate, which must be called repeatedly, drains the queue
 * and runs them. An IsShowing flag blocks overlapping shows; it is cleared by either event or by a
 * ten-second timeout in OnUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    public class DordevelRewardedWrapper
    {
        /// <summary>
        /// Replaced on every Show call, so events from a show reach the delegates of the latest
        /// call.
        /// </summary>
        private Action onComplete;
        private Action onClose;

        public bool IsLoaded
        {
            get
            {
                bool isReady = false;
                foreach (KeyValuePair<AdNetwork, NetworkSingleton> network in networkWrappers)
                {
                    isReady |= network.Value.GetRewarded().IsRewardedReady();
                    if (isReady) return true;
                }
                return isReady;
            }
        }

        private readonly Dictionary<AdNetwork, NetworkSingleton> networkWrappers = new Dictionary<AdNetwork, NetworkSingleton>();
        private readonly Queue<Action> callbacks = new Queue<Action>();
        private readonly AdNetwork[] networksQueue;

        public bool IsShowing
        {
            get
            {
                return isShowing;
            }
            // Only setting the flag to true records the start time; clearing it leaves the last
            // start time for the timeout check.
            private set
            {
                isShowing = value;
                if (value) lastTimeVideoStarted = Time.unscaledTime;
            }
        }

        private bool isShowing = false;
        private float lastTimeVideoStarted = 0f;

        public DordevelRewardedWrapper()
        {
            AdNetwork[] networks = new AdNetwork[] {
                AdNetwork.Admob
            };

            for (int j = 0; j < networks.Length; j++)
            {
                if (!networkWrappers.ContainsKey(networks[j]))
                {
                    NetworkSingleton wrapper = NetworksFactory.GetWrapperFor(networks[j]);
                    // The parameterless TryEnqueueCallback is registered as the completion event
                    // and OnClose as the close event.
                    wrapper.GetRewarded().OnInitRewarded(TryEnqueueCallback,OnClose);
                    networkWrappers.Add(networks[j], wrapper);
                }
            }

            networksQueue = networks;
        }

        public void Load()
        {
            foreach (KeyValuePair<AdNetwork, NetworkSingleton> network in networkWrappers)
                network.Value.GetRewarded().OnBeginLoadRewarded();
        }


        public void Show(Action onComplete, Action onClose)
        {
            if (IsShowing)
            {
                Debug.Log("Already showing!");
                return;
            }

            // These are stored even when no network is ready and nothing shows; IsShowing then
            // stays false.
            this.onComplete = onComplete;
            this.onClose = onClose;

            for (int j = 0; j < networksQueue.Length; j++)
            {
                AdNetwork network = networksQueue[j];

                if (TryShowNetwork(network))
                {
                    IsShowing = true;
                    break;
                }
            }
        }

        private bool TryShowNetwork(AdNetwork network)
        {
            Debug.Log("Try show " + network + " rewarded");
            foreach (KeyValuePair<AdNetwork, NetworkSingleton> net in networkWrappers)
            {
                if (net.Key == network)
                {
                    if (net.Value.GetRewarded().IsRewardedReady())
                    {
                        Debug.Log("Show " + network + " rewarded");
                        net.Value.GetRewarded().ShowRewarded();
                        return true;
                    }
                    else return false;
                }
            }
            return false;
        }


        private void OnClose()
        {
            if (onClose != null) TryEnqueueCallback(onClose);
        }

        /// <summary>
        /// Both the completion and close handlers clear IsShowing, so a closed ad unblocks Show
        /// even when no reward was earned.
        /// </summary>
        private void TryEnqueueCallback()
        {
            if (onComplete != null) TryEnqueueCallback(onComplete);
        }

        private void TryEnqueueCallback(Action action)
        {
            bool isEnqueued = false;
            // Retries until the enqueue succeeds; any exception thrown inside is swallowed and the
            // loop tries again.
            while (!isEnqueued)
            {
                try
                {
                    lock (callbacks)
                    {
                        if (action != null) callbacks.Enqueue(action);
                        isEnqueued = true;
                        IsShowing = false;
                    }
                }
                catch (Exception) { }
            }
        }

        public void OnUpdate()
        {
            // For example, a show that started at unscaled time 5.0 is treated as finished on the
            // first call after 15.0, even if no event arrived.
            if (IsShowing && Time.unscaledTime > lastTimeVideoStarted + 10)
            {
                IsShowing = false;
            }
            try
            {
                // Callbacks run while the queue lock is held. An exception from one callback is
                // logged and the remaining callbacks still run.
                lock (callbacks)
                {
                    if (callbacks.Count > 0)
                    {
                        while (callbacks.Count > 0)
                        {
                            Action action = callbacks.Dequeue();
                            if (action != null)
                            {
                                try { action(); } // Call delegate
                                catch (Exception e) { Debug.LogError("Exception in callback: " + e.Message + Environment.NewLine + e.StackTrace); }
                            }
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
