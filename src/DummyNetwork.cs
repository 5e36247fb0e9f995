/*
 * Implements every ad interface with no behaviour: each readiness, enabled or support query
 * returns false, every init, load and show call does nothing, and ShowNative returns null.
 * NetworksFactory hands out one shared instance, and NetworkSingleton falls back to it for any
 * interface a wrapper lacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dordevel {
	public class DummyNetwork : NetworkSingleton, INetworkInterstitial, INetworkRewarded, INetworkNative {

		void INetworkInterstitial.OnInitInterstitial() { }

		void INetworkInterstitial.OnBeginLoadInterstitial() { }

		bool INetworkInterstitial.IsInterstitialReady() {
			return false;
		}

		void INetworkInterstitial.ShowInterstitial() { }

		bool INetworkInterstitial.IsInterstitialEnabled() {
			return false;
		}

		void INetworkRewarded.OnInitRewarded(Action onComplete, Action onClose) { }

		void INetworkRewarded.OnBeginLoadRewarded() { }

		bool INetworkRewarded.IsRewardedReady() {
			return false;
		}

		void INetworkRewarded.ShowRewarded() { }

		bool INetworkRewarded.IsRewardedEnabled() {
			return false;
		}

		public void OnInitNative() { }

		public void LoadNative() { }

		public bool IsSupported() {
			return false;
		}

		public void OnUpdateNative() { }

		public bool IsNativeLoaded() {
			return false;
		}

		public Action ShowNative(Image icon, Text label) {
			return null;
		}

	}
}
