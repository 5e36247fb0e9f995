/*
 * Sets up the game's ad and analytics services and gives callers one place to reach them. On Awake
 * the component renames its object, reads the personalised-ads policy and runs PreInit, which
 * keeps one instance across scene loads and destroys later copies. Init runs automatically when
 * InitAtAwake is set. It adds DordevelAds, creates the interstitial, banner, rewarded and native
 * wrappers and can start Amplitude. Most public methods forward to those wrappers and skip null
 * ones before Init or after DisableAds. Update and OnApplicationFocus keep the rewarded, native
 * and banner wrappers ticking and in step with focus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Dordevel.IDChecker;

#pragma warning disable 618

namespace Dordevel
{
    /// <summary>
    /// Single instance that survives scene loads. It owns the ad wrappers and forwards events to
    /// DordevelAds.
    /// </summary>
    public class DordevelPlugin : MonoBehaviour, IDordevel
    {
        private DordevelInterstitialWrapper _interstitial;
        private DordevelBannerWrapper _banner;
        private DordevelRewardedWrapper _rewarded;
        private DordevelNativeWrapper _native;
        /// <summary>
        /// Added by Init rather than in Awake, so it stays null until then.
        /// </summary>
        private DordevelAds _dordevelAds;
        
        [HideInInspector]
        [SerializeField]
        bool ShowDordevelAdsWithoutDelay = false;

        [SerializeField]
        private bool InitAtAwake = true;
        [Tooltip("Amplitude инитится по id, зашитому в приложение (не выкачивается с сервера по старту)")]
        [SerializeField]
        private bool InitAmplitude = true;
        [SerializeField]
        private bool ShowBannerAtLoad = true;
        [SerializeField]
        private float InterstitialMinimalDelay = 5.0f;
        /// <summary>
        /// Seconds passed to DordevelNativeWrapper as its minimum gap between new native ads.
        /// </summary>
        [SerializeField]
        private int NativeMinimalShowRate = 20;
        
        readonly AnalyticsLoader _analytics = new AnalyticsLoader();
        
        private bool _inited;
        private bool _preInited;

        private static DordevelPlugin _instance;

        /// <summary>
        /// Starts at 0, which CheckInterstitialDelay treats as never shown.
        /// </summary>
        private float _lastTimeInterstitialShown;

        #region IDordevel interface

        public bool IsInterstitialLoaded => _interstitial != null && _interstitial.IsLoaded;
        public bool IsRewardedVideoLoaded => _rewarded != null && _rewarded.IsLoaded;
        public bool IsRewardedVideoShowing => _rewarded != null && _rewarded.IsShowing;
        /// <summary>
        /// Read once in Awake from PolicyChecker and not refreshed afterwards.
        /// </summary>
        public bool CanShowPersonalizedAds { get; private set; }

        #endregion
        
        public GameObject GetGameObject()
        {
            return gameObject;
        }
        
        private void Awake()
        {
            name = DordevelAds.GAME_OBJECT_NAME;
            CanShowPersonalizedAds = PolicyChecker.CanShowPersonalizedAds;
            Debug.Log("GDPR personalized allowed: "+CanShowPersonalizedAds);
            PreInit();
        }
        
        private void Update()
        {
            if(_rewarded != null)
                _rewarded.OnUpdate();
            if(_native != null)
                _native.OnUpdate();
        }

        private void PreInit()
        {
            if (_instance == null)
            {
                _instance = this;
            }
            else if (_instance != this)
            {
                // A second plugin, such as one from a later scene, removes its whole GameObject,
                // including any DordevelAds on it.
                Destroy(gameObject);
                return;
            }

            if (_preInited)
                return;
            
            // Set before Init is called, so the PreInit call inside Init returns at once instead
            // of looping back into Init.
            _preInited = true;
            DontDestroyOnLoad(gameObject);
            
            if (InitAtAwake)
            {
                Init();
            }
        }

        public void Init()
        {
            // _inited is set only at the end of InitAfterQueueLoaded, so a repeated Init returns
            // here before it can add a second DordevelAds.
            if (_inited)
            {
                return;
            }
            // DordevelAds is created only here, so the SendEvent methods need Init to have run
            // first.
            _dordevelAds = gameObject.AddComponent<DordevelAds>();
            // Makes sure the singleton and DontDestroyOnLoad setup has happened. After Awake has
            // run, it returns at once.
            PreInit();
            InitAfterQueueLoaded();
            // Amplitude starts only when the flag is on and a non-empty token is found; the token
            // is looked up again for the call.
            if (InitAmplitude && !string.IsNullOrEmpty(DordevelIDChecker.GetTokenByType(TokenType.Amplitude)))
            {
                _analytics.InitAmplitude(DordevelIDChecker.GetTokenByType(TokenType.Amplitude)); 
            }
            
        }

        private void InitAfterQueueLoaded()
        {
            if (_inited)
            {
                return;
            }
            _interstitial = new DordevelInterstitialWrapper();
            _interstitial.Load();
            
            _banner = new DordevelBannerWrapper();
            _banner.Load(ShowBannerAtLoad);
            
            _rewarded = new DordevelRewardedWrapper();
            _rewarded.Load();

            // Unlike the other wrappers, the native one starts its own loading inside its
            // constructor.
            _native = new DordevelNativeWrapper(NativeMinimalShowRate);
            
            _inited = true;
        }

        /// <summary>
        /// Only the interstitial and banner are dropped, while rewarded and native stay. Because
        /// _inited remains true, Init will not recreate them.
        /// </summary>
        public void DisableAds()
        {
            _interstitial = null;
            if(_banner != null)
                _banner.Hide();
            _banner = null;
        }

        public void ShowBanner()
        {
            if (_inited)
            {
                if(_banner != null)
                    _banner.Show();
            }
        }
        
        public void HideBanner()
        {
            if(_banner != null)
                _banner.Hide();
        }

        private bool CheckInterstitialDelay()
        {
            // Values below 0.5 s count as never shown. Example: with a delay of 5 and a last show
            // at t=10, at t=14 the test 10 < 9 fails and the call is refused; at t=15.1 the test
            // 10 < 10.1 passes.
            if (_lastTimeInterstitialShown < 0.5f ||
                _lastTimeInterstitialShown < Time.time - InterstitialMinimalDelay)
            {
                return true;
            }
            return false;
        }

        private void SetInterstitialShownTime()
        {
            _lastTimeInterstitialShown = Time.time;
        }
        
        public void ShowInterstitial()
        {
            // The delay is checked before the loaded state, and the time is recorded only when an
            // ad was actually shown, so an attempt with nothing loaded does not restart the wait.
            if(!CheckInterstitialDelay())
                return;
            if (_interstitial != null && _interstitial.IsLoaded)
            {
                _interstitial.Show();
                SetInterstitialShownTime();
            }
        }

        public void ShowRewardedVideoAd(Action onComplete, Action onClose)
        {
            // If nothing is loaded, neither callback is ever invoked.
            if (_rewarded != null && _rewarded.IsLoaded)
            {
                _rewarded.Show(onComplete, onClose);
            }
        }
        

        public Action ShowNativeOn(Image icon, Text label)
        {
            // Stays null before Init, when no native ad is loaded, or within the rate window if
            // the last attempt returned null.
            Action result = null;
            if (_native != null)
            {
                result = _native.Show(icon, label);
            }
            
            return result;
        }
        
        /// <summary>
        /// Each overload forwards to DordevelAds, whose calls do nothing until its own Init has
        /// created the Java object.
        /// </summary>
        public void SendEvent(string p1)
        {
            _dordevelAds.SendEvent(p1);
        }
        public void SendEvent(string p1,string p2)
        {
            _dordevelAds.SendEvent(p1,p2);
        }
        public void SendEvent(string p1,string p2,string p3)
        {
            _dordevelAds.SendEvent(p1,p2,p3);
        }
        public void SendEvent(string p1,string p2,string p3,string p4)
        {
            _dordevelAds.SendEvent(p1,p2,p3,p4);
        }
        public void SendEvent(string p1,string p2,string p3,string p4,string p5)
        {
            _dordevelAds.SendEvent(p1,p2,p3,p4,p5);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            // Only an existing, enabled banner is touched. Losing focus hides it by passing false,
            // unlike HideBanner.
            if(_banner == null || !_banner.IsEnabled)
                return;
            
            if (hasFocus)
                _banner.Show();
            else
                _banner.Hide(false);
        }
    }
}
