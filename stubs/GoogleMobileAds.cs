// Stand-in for Google Mobile Ads (GoogleMobileAds.Api), an ad service: an ad loads at once unless
// the host sets RewardBasedVideoAd.available to false, and showing one prints what is shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class Reward : EventArgs { }

    public class BannerView
    {
        readonly string adUnitId;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) => Debug.Log("Ads: banner " + adUnitId + " loaded");
        public void Show() => Debug.Log("Ads: banner shown");
        public void Hide() => Debug.Log("Ads: banner hidden");
        public void Destroy() => Debug.Log("Ads: banner destroyed");
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public bool IsLoaded() => loaded;
        public void Destroy() => loaded = false;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("Ads: interstitial " + adUnitId + " loaded");
        }

        public void Show()
        {
            loaded = false;
            Debug.Log("Ads: interstitial shown");
        }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        public static bool available = true;
        bool loaded;

        public static RewardBasedVideoAd Instance => instance ?? (instance = new RewardBasedVideoAd());
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        internal static void Reset() => instance = null;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = available;
            Debug.Log("Ads: rewarded video " + adUnitId + (loaded ? " loaded" : " not available"));
        }

        public bool IsLoaded() => loaded;

        /// <summary>
        /// Here the reward and close events fire at once on Show. The real ads raise them only
        /// after the player watches and dismisses the video.
        /// </summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ads: rewarded video shown");
            OnAdRewarded?.Invoke(this, new Reward());
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
