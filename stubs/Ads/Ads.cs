// Stand-ins for the two ad services the game calls: the engine's ads module
// (UnityEngine.Advertisements) and the mobile ads SDK (GoogleMobileAds.Api). There is no ad network
// here, so they answer plainly: the rewarded video is ready once initialised and reports Finished to
// its callback on a later frame, as a real video ends after it was shown; ad loads report loaded on a
// later frame, and a shown interstitial reports closed on a later frame. A test may set the
// simulated failures, or an interstitial load that has not answered yet, to reach the game's own
// fallbacks.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool debugMode;
        public static bool simulateNotReady;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId) { isInitialized = true; }

        public static bool IsReady() { return isInitialized && !simulateNotReady; }

        public static void Show(string placementId, ShowOptions options)
        {
            Host.Print("Ad: video " + placementId + " shown");
            Host.Later(() => options.resultCallback(ShowResult.Finished));
        }

        internal static void ResetState()
        {
            isInitialized = false;
            simulateNotReady = false;
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Top, Bottom }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public bool isShowing;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Host.Later(() =>
            {
                if (InterstitialAd.simulateLoadFailure)
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                else
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show() { isShowing = true; }

        public void Hide() { isShowing = false; }
    }

    public class InterstitialAd
    {
        public static bool simulateLoadFailure, simulateLoadPending;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request)
        {
            if (simulateLoadPending)
                return;
            UnityEngine.Host.Later(() =>
            {
                if (simulateLoadFailure)
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                    return;
                }
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            UnityEngine.Host.Print("Ad: interstitial shown");
            UnityEngine.Host.Later(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
