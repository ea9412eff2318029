// Stand-ins for the two advert SDKs (GoogleMobileAds.Api, ChartboostSDK): no network; a loaded or
// cached advert is ready until it is shown, showing prints one line, and a rewarded video that is
// shown completes at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { loaded = true; }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("Google interstitial " + adUnitId + " shown");
        }
    }
}

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation HomeScreen = new CBLocation("HomeScreen");
        readonly string name;

        CBLocation(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public static class Chartboost
    {
        static readonly HashSet<string> cached = new HashSet<string>();

        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        public static void cacheInterstitial(CBLocation location) { cached.Add("interstitial at " + location); }
        public static bool hasInterstitial(CBLocation location) { return cached.Contains("interstitial at " + location); }
        public static void showInterstitial(CBLocation location) { Show("interstitial at " + location); }
        public static void cacheRewardedVideo(CBLocation location) { cached.Add("rewarded video at " + location); }
        public static bool hasRewardedVideo(CBLocation location) { return cached.Contains("rewarded video at " + location); }

        public static void showRewardedVideo(CBLocation location)
        {
            if (Show("rewarded video at " + location)) didCompleteRewardedVideo?.Invoke(location, 0);
        }

        static bool Show(string advert)
        {
            if (!cached.Remove(advert)) return false;
            Console.WriteLine("Chartboost " + advert + " shown");
            return true;
        }

        /// <summary>
        /// This method is not part of Chartboost's API. Engine.Reset calls it so that cached
        /// adverts do not carry over between runs.
        /// </summary>
        internal static void Clear() { cached.Clear(); }
    }
}
