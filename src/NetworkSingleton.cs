/*
 * Base for ad network wrappers: each getter returns this object as the requested interface when it
 * implements that interface, or else the shared dummy's version, so callers never get null.
 */
namespace Dordevel {
    public class NetworkSingleton {

        public INetworkInterstitial GetInterstitial() {
            return (this as INetworkInterstitial) ?? NetworksFactory.GetDummy().GetInterstitial();
        }

        public INetworkRewarded GetRewarded() {
            return (this as INetworkRewarded) ?? NetworksFactory.GetDummy().GetRewarded();
        }

        public INetworkNative GetNative() {
            return (this as INetworkNative) ?? NetworksFactory.GetDummy().GetNative();
        }
    }
}
