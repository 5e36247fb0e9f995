/*
 * Keeps one AdMob bottom banner and an enabled flag recording whether the caller wants it visible.
 * Load and Show create and request the banner view on first use, while Hide and the loaded handler
 * keep it hidden whenever the flag is off.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using static Dordevel.IDChecker.DordevelIDChecker;

namespace Dordevel
{
    public class DordevelBannerWrapper 
    {

        /// <summary>
        /// Starts true, but Load(false) clears it before any view exists.
        /// </summary>
        private bool isEnabled = true;
        public bool IsEnabled { get { return isEnabled; } }

        private BannerView admobBannerView;
        
        public void Load(bool ShowBannerAtLoad)
        {
            if (ShowBannerAtLoad)
            {
                isEnabled = true;
                RequestAdmobBanner();
            }
            else isEnabled = false;
        }

        public void Show()
        {
            isEnabled = true;
            if (admobBannerView != null)
            {
                admobBannerView.SetPosition(AdPosition.Bottom);
                admobBannerView.Show();
            }
            else RequestAdmobBanner();
        }

        /// <summary>
        /// Passing false hides the view but keeps the flag, so a load that finishes later leaves
        /// the banner visible.
        /// </summary>
        public void Hide(bool disable = true)
        {
            if (disable) isEnabled = false;

            if (admobBannerView != null) { admobBannerView.Hide(); }
        }

        private void RequestAdmobBanner()
        {
            if (admobBannerView == null) {
                admobBannerView = new BannerView(GetTokenByType(Dordevel.IDChecker.TokenType.AdMob_Banner), AdSize.SmartBanner, AdPosition.Bottom);
                // A load can finish after Hide was called; this re-hides the banner if it was
                // disabled in the meantime.
                admobBannerView.OnAdLoaded += (obj, args) => { 
                    if (!isEnabled) admobBannerView.Hide(); 
                };
            }

            AdRequest.Builder builder = new AdRequest.Builder().AddTestDevice("SIMULATOR");

            if (DordevelTestDevices.AdmobTestDevices != null)
                for (int i = 0; i < DordevelTestDevices.AdmobTestDevices.Length; i++)
                    builder.AddTestDevice(DordevelTestDevices.AdmobTestDevices[i]);

            // The "npa" extra set to "1" asks AdMob for non-personalized ads.
            if (!DordevelLocator.getPlugin().CanShowPersonalizedAds)
            {
                builder.AddExtra("npa", "1");
                Debug.Log("Request non-personalized banner");
            }

            AdRequest request = builder.Build();
            admobBannerView.LoadAd(request);
        }
    }
}
