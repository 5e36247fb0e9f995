/*
 * Lazily creates one wrapper per supported network and caches it in a static field, so repeated
 * calls return the same object. Admob and DordevelAds get their own wrappers; any other value,
 * UnityAds included, gets the shared DummyNetwork.
 */
namespace Dordevel {
    public static class NetworksFactory {
        static DummyNetwork instanceDummyNetwork;
        static AdmobNetwork instanceAdmobNetwork;
        static DordevelNetwork instanceDordevelNetwork;

        public static NetworkSingleton GetWrapperFor(AdNetwork network) {
            switch (network) {
                case AdNetwork.Admob:
                    return (instanceAdmobNetwork ?? (instanceAdmobNetwork = new AdmobNetwork()));
                case AdNetwork.DordevelAds:
                    return (instanceDordevelNetwork ?? (instanceDordevelNetwork = new DordevelNetwork()));
                default: //none
                    return GetDummy();
            }
        }

        public static NetworkSingleton GetDummy() {
            return (instanceDummyNetwork ?? (instanceDummyNetwork = new DummyNetwork()));
        }
    }
}
