/*
 * Records, for each ad placement, whether a network is enabled, as a four-slot array indexed by
 * the placement's integer value. The network constructor presets which slots are on, and
 * SetPlacement can change them later; IsEnabled is true when any slot is on.
 */
using System.Linq;

namespace Dordevel {
    public class NetworkSettings {
        /// <summary>
        /// Empty is one shared, lazily created instance with all slots off, so calling SetPlacement
        /// on it changes it for every later caller.
        /// </summary>
        private static NetworkSettings _empty = null;
        public static NetworkSettings Empty {
            get {
                if (_empty == null) {
                    _empty = new NetworkSettings();
                }
                return _empty;
            }
        }

        private bool[] _enabled;

        public NetworkSettings() {
            _enabled = new bool[4];
        }

        public NetworkSettings(AdNetwork network) {
            switch (network) {
                case AdNetwork.Admob:
                    _enabled = new bool[] { true, false, true, false };
                    break;
                case AdNetwork.UnityAds:
                    _enabled = new bool[] { false, true, false, false };
                    break;
                case AdNetwork.DordevelAds:
                    _enabled = new bool[] { true, false, false, true };
                    break;
                default: //none
                    _enabled = new bool[4];
                    break;
            }
        }

        public bool IsEnabledForPlacement(AdPlacement placement) {
            // A placement whose integer value is outside 0 to 3 throws IndexOutOfRangeException,
            // here and in SetPlacement.
            return _enabled[(int)placement];
        }

        public bool IsEnabled() {
            return _enabled.Count(v=>v) > 0;
        }

        public void SetPlacement(AdPlacement placement, bool enabled) {
            _enabled[(int)placement] = enabled;
        }
    }
}
