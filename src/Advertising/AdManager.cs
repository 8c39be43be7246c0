/*
 * Connects the game to the Appodeal ad network for banner, interstitial and rewarded-video ads. A
 * scene component passes its key to a static helper, which starts the network and registers one
 * listener object for both full-screen ad kinds. Each show method first checks that its ad kind is
 * loaded; only then does it run the caller's callback, raise AdShow and show the ad, and it
 * returns whether the ad was shown. When either full-screen ad closes, the listener reads the
 * static linksFromObjects.isTutorial flag to hand control back to the UI controller or to the
 * tutorial component.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Advertising
{
    public class AdCallbackForAppodeal : IInterstitialAdListener, IRewardedVideoAdListener
    {
        public void onInterstitialClicked()
        {
        }

        /// <summary>
        /// Control only comes back to the game when the ad closes; the shown, loaded and failed
        /// callbacks do nothing.
        /// </summary>
        public void onInterstitialClosed()
        {
            //после закрытия реклмы
            if (!linksFromObjects.isTutorial)
            {

                linksFromObjects.UIControllerS.AfterAds();
            }
            else
            {
                linksFromObjects.CharacterS.GetComponent<tutorial>().StartAfterGunAd(false, false, false);
            }


        }

        public void onInterstitialFailedToLoad()
        {
        }

        public void onInterstitialLoaded()
        {
        }

        public void onInterstitialShown()
        {
        }

        /// <summary>
        /// Runs the same hand-back as an interstitial close, whether or not the video was watched
        /// to the end, since onRewardedVideoFinished is empty.
        /// </summary>
        public void onRewardedVideoClosed()
        {
            //после показа реклмы
            if (!linksFromObjects.isTutorial)
            {

                linksFromObjects.UIControllerS.AfterAds();
            }
            else
            {
                linksFromObjects.CharacterS.GetComponent<tutorial>().StartAfterGunAd(false, false, false);
            }
        }

        public void onRewardedVideoFailedToLoad()
        {
        }

        public void onRewardedVideoFinished(int amount, string name)
        {

        }

        public void onRewardedVideoLoaded()
        {
        }

        public void onRewardedVideoShown()
        {
        }
    }

    public class AdCernel
    {
        /// <summary>
        /// Subscribers get the ad type after the caller's callback has run and before the network's
        /// show call.
        /// </summary>
        public static event Action<AdType> AdShow;

        /// <summary>
        /// Assigning null drops every subscriber at once, which only the declaring class is allowed
        /// to do.
        /// </summary>
        public static void UnsubscribeEvents()
        {
            AdShow = null;
        }

        /// <summary>
        /// Only ShowBanner reads this flag, so HideAd still hides the banner when it is false.
        /// </summary>
        public static bool IsBanner = true;

        static AdCallbackForAppodeal callbacks;

        /// <summary>
        /// Each call creates a new listener. An empty key logs an error and skips initialize, but
        /// the listeners are still registered; a null key throws at Equals.
        /// </summary>
        public static void InitAd(string key)
        {
            // Create Callbacks object
            callbacks = new AdCallbackForAppodeal();

            if (!key.Equals(string.Empty))
            {
                Appodeal.initialize(key, Appodeal.BANNER | Appodeal.INTERSTITIAL | Appodeal.REWARDED_VIDEO);
            }
            else
            {
                UnityEngine.Debug.LogError("AppKey is empty");
            }
            // Set callbacks
            Appodeal.setInterstitialCallbacks(callbacks);
            Appodeal.setRewardedVideoCallbacks(callbacks);
        }

        public static void ShowBanner()
        {
            if (IsBanner)
            {
                Appodeal.show(Appodeal.BANNER_BOTTOM);
            }
        }

        /// <summary>
        /// If the video isn't loaded, nothing runs and false is returned, so the caller can fall
        /// back. Everything here runs synchronously before the ad appears.
        /// </summary>
        public static bool ShowRewardVideoWithCallback(Action callback = null)
        {
            bool isLoaded = IsLoadedRewardVideo();
            if (isLoaded)
            {
                if (callback != null)
                {
                    callback();
                }
                if (AdShow != null)
                {
                    AdShow(AdType.REWARDED_VIDEO);
                }
                Appodeal.show(Appodeal.REWARDED_VIDEO);
            }
            return isLoaded;
        }

        public static bool ShowInterstitialWithCallback(Action callback = null)
        {
            bool isLoaded = IsLoadedInterstitial();
            if (isLoaded)
            {
                Debug.Log("ShowInterstitialWithCallback Success");
                if (callback != null)
                {
                    callback();
                }
                if (AdShow != null)
                {
                    AdShow(AdType.INTERSTITIAL);
                }
                Appodeal.show(Appodeal.INTERSTITIAL);
            }
            else
            {
                Debug.Log("ShowInterstitialWithCallback Fail");
            }
            return isLoaded;
        }

        public static bool IsLoadedInterstitial()
        {
            return Appodeal.isLoaded(Appodeal.INTERSTITIAL);
        }
        public static bool IsLoadedRewardVideo()
        {
            return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
        }

        /// <summary>
        /// Returns true if either kind is ready, without saying which one.
        /// </summary>
        public static bool IsLoadedRewardedVideoOrInterstitial()
        {
            return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) || Appodeal.isLoaded(Appodeal.INTERSTITIAL);
        }

        public static void HideAd()
        {
            Appodeal.hide(Appodeal.BANNER_BOTTOM);
        }
    }

    /// <summary>
    /// Holds the ad network's app key and initialises the network when the scene starts, which
    /// registers the listener that brings ad-close callbacks back to the game.
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        public string appKey = string.Empty;

        void Start()
        {
            // A second AdManager in a scene would call InitAd again and replace the registered
            // listener.
            AdCernel.InitAd(appKey);
        }
    }
}
