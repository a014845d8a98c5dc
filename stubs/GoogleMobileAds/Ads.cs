// Stand-in for the Google Mobile Ads plug-in's API (GoogleMobileAds.Api): no network and no ad.
// A rewarded video of an ad unit set up in AdUnits loads at once when asked; when shown, it opens
// at once and rewards and closes on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class CustomNativeEventArgs : EventArgs { }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        internal static RewardBasedVideoAd instance;
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();
        bool loaded;

        /// <summary>The ad units set up for the app with the ad service; a request for another fails.</summary>
        public static readonly HashSet<string> AdUnits = new HashSet<string>();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (!AdUnits.Contains(adUnitId))
            {
                Raise(OnAdFailedToLoad, new AdFailedToLoadEventArgs { Message = "No ad unit " + adUnitId });
                return;
            }
            loaded = true;
            Raise(OnAdLoaded, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Raise(OnAdOpening, EventArgs.Empty);
            Raise(OnAdStarted, EventArgs.Empty);
            Engine.NextFrame(() =>
            {
                Raise(OnAdRewarded, new Reward { Type = "reward", Amount = 1 });
                Raise(OnAdClosed, EventArgs.Empty);
            });
        }

        // Each handler is called on its own; one that throws is printed and the rest still run.
        void Raise<T>(EventHandler<T> handlers, T args)
        {
            if (handlers == null) return;
            foreach (EventHandler<T> handler in handlers.GetInvocationList())
                Engine.Guard(() => handler(this, args));
        }
    }
}
