/*
 * Exercises an ads plugin reached through DordevelLocator.getPlugin(): Start initialises it, and
 * public parameterless methods suited to UI buttons show interstitial, banner, native and rewarded
 * ads, send events and load another scene, reporting results in a Text field.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

namespace Dordevel.Example
{
    public class EvvovioAdsController : MonoBehaviour
    {
        public Text textField;
        public Text buttonText;
        public Image image;
        /// <summary>
        /// Static, so the banner state is kept across LoadScene and new instances; starting at true
        /// means the first ToggleBanned call hides the banner.
        /// </summary>
        private static bool _isBannerShown = true;
        private System.Action buttonAction;
        void Start()
        {
            DordevelLocator.getPlugin().Init();
        }

        public void ShowAd()
        {
            DordevelLocator.getPlugin().ShowInterstitial();
        }

        public void ToggleBanned()
        {
            _isBannerShown = !_isBannerShown;
            if (_isBannerShown)
            {
                DordevelLocator.getPlugin().ShowBanner();
            }
            else
            {
                DordevelLocator.getPlugin().HideBanner();
            }

            textField.text = "Banner: " + _isBannerShown;
        }

        public void LoadButton()
        {
            // The returned action is stored for RunButtonAction; a null result means no native ad
            // was loaded, and RunButtonAction then does nothing.
            buttonAction = DordevelLocator.getPlugin().ShowNativeOn(image, textField);
            if (buttonAction != null)
            {
                Debug.Log("Loaded native!");
            }
            else
            {
                Debug.Log("No native :(");
            }
        }

        public void RunButtonAction()
        {
            if (buttonAction != null)
            {
                buttonAction();
            }
        }

        public void ShowUnity()
        {
            // The first delegate logs the reward and shows it in the text field, the second only
            // logs the close; when each runs is up to the plugin.
            DordevelLocator.getPlugin().ShowRewardedVideoAd(delegate
            {
                Debug.Log("Rewarded!");
                textField.text = "Rewarded!";
            }, delegate { Debug.Log("On reward closed"); });
        }

        public void SendEvent()
        {
            // The same event name is sent with one to five string arguments, one call per
            // overload.
            DordevelLocator.getPlugin().SendEvent("test1");
            DordevelLocator.getPlugin().SendEvent("test1", "test2");
            DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3");
            DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3", "test4");
            DordevelLocator.getPlugin().SendEvent("test1", "test2", "test3", "test4", "test5");
            textField.text = "Events sent";
        }

        public void LoadScene()
        {
            SceneManager.LoadScene("DordevelAdsTestScene2");
        }
    }
}
