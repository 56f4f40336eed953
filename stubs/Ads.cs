// Stand-in for the outside ad service (namespaces AppodealAds.Unity.Api / .Common) that AdsManager
// calls. A plain stand-in written for this project from its callers: initialize(key, types) marks
// the asked ad types as loaded; show(INTERSTITIAL) prints "[ad] interstitial shown" and counts it;
// show(REWARDED_VIDEO) plays a video of no length at once: onRewardedVideoShown,
// onRewardedVideoFinished(amount, name), onRewardedVideoClosed(true) on the listener, and counts it.
// Reset() clears it for tests.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        const int c_rewardAmount = 1;
        const string c_rewardName = "reward";

        static int s_loadedTypes;
        static IRewardedVideoAdListener s_listener;

        public static int InterstitialsShown { get; private set; }

        // This stand-in asks for no permission, so there is no check to turn off.
        public static void disableLocationPermissionCheck() { }

        public static void disableWriteExternalStoragePermissionCheck() { }

        public static void initialize(string appKey, int adTypes)
        {
            s_loadedTypes = adTypes;
            Console.WriteLine("[ad] initialized: interstitial " + isLoaded(INTERSTITIAL) +
                              ", rewarded video " + isLoaded(REWARDED_VIDEO));
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            s_listener = listener;
            if (isLoaded(REWARDED_VIDEO))
                listener.onRewardedVideoLoaded();
        }

        public static bool isLoaded(int adType)
        {
            return adType != 0 && (s_loadedTypes & adType) == adType;
        }

        public static bool show(int adType)
        {
            if (!isLoaded(adType))
            {
                Console.WriteLine("[ad] not loaded: " + adType);
                if (adType == REWARDED_VIDEO)
                    s_listener?.onRewardedVideoFailedToLoad();
                return false;
            }

            if (adType == INTERSTITIAL)
            {
                InterstitialsShown++;
                Console.WriteLine("[ad] interstitial shown");
                return true;
            }

            if (adType == REWARDED_VIDEO)
            {
                Console.WriteLine("[ad] rewarded video shown");
                if (s_listener != null)
                {
                    s_listener.onRewardedVideoShown();
                    s_listener.onRewardedVideoFinished(c_rewardAmount, c_rewardName);
                    s_listener.onRewardedVideoClosed(true);
                }
                return true;
            }

            Console.WriteLine("[ad] unknown ad type: " + adType);
            return false;
        }

        public static void Reset()
        {
            s_loadedTypes = 0;
            s_listener = null;
            InterstitialsShown = 0;
        }
    }
}
