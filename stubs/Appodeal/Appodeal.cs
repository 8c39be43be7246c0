// Stand-in for the Appodeal ad network plugin. Nothing is loaded until the host says so (Load);
// show() puts a loaded ad on screen and calls its Shown callback, and the Closed callback comes when
// the host says the player closed it (Close).
using System.Collections.Generic;

namespace AppodealAds.Unity.Common
{
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded();
		void onInterstitialFailedToLoad();
		void onInterstitialShown();
		void onInterstitialClosed();
		void onInterstitialClicked();
	}

	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded();
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed();
	}
}

namespace AppodealAds.Unity.Api
{
	using AppodealAds.Unity.Common;

	public static class Appodeal
	{
		public const int INTERSTITIAL = 3;
		public const int BANNER = 4;
		public const int BANNER_BOTTOM = 8;
		public const int REWARDED_VIDEO = 128;

		static IInterstitialAdListener interstitialListener;
		static IRewardedVideoAdListener rewardedListener;

		/// <summary>The key and ad types given to initialize; null before it.</summary>
		public static string AppKey { get; private set; }
		public static int InitializedTypes { get; private set; }
		/// <summary>The full-screen ad on screen (0 for none) and whether the banner shows.</summary>
		public static int OnScreen { get; private set; }
		public static bool BannerShown { get; private set; }
		static readonly HashSet<int> loaded = new HashSet<int>();

		public static void initialize(string appKey, int adTypes)
		{
			AppKey = appKey;
			InitializedTypes = adTypes;
		}

		public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitialListener = listener;
		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => rewardedListener = listener;

		public static bool isLoaded(int adType) => loaded.Contains(adType);

		public static bool show(int adType)
		{
			if (adType == BANNER_BOTTOM)
			{
				BannerShown = (InitializedTypes & BANNER) != 0;
				return BannerShown;
			}
			if (!loaded.Remove(adType)) return false;
			OnScreen = adType;
			if (adType == INTERSTITIAL) interstitialListener?.onInterstitialShown();
			else rewardedListener?.onRewardedVideoShown();
			return true;
		}

		public static void hide(int adType)
		{
			if (adType == BANNER_BOTTOM) BannerShown = false;
		}

		/// <summary>Host: the network has full-screen ads ready (those initialize asked for), or none.</summary>
		public static void Load(bool ready)
		{
			loaded.Clear();
			if (!ready) return;
			foreach (int type in new[] { INTERSTITIAL, REWARDED_VIDEO })
				if ((InitializedTypes & type) == type) loaded.Add(type);
		}

		/// <summary>Host: the player closes the ad on screen.</summary>
		public static void Close()
		{
			int type = OnScreen;
			OnScreen = 0;
			if (type == INTERSTITIAL) interstitialListener?.onInterstitialClosed();
			else if (type == REWARDED_VIDEO)
			{
				rewardedListener?.onRewardedVideoFinished(1, "reward");
				rewardedListener?.onRewardedVideoClosed();
			}
		}
	}
}
