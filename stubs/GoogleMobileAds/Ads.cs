// Stand-in for the ad service's API (GoogleMobileAds.Api), which cannot be had here: an ad loads at
// once as a blank ad, and showing, hiding and closing print what happens.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        readonly string unitId;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        /// <summary>
        /// Here AdLoaded fires before LoadAd returns, and AdFailedToLoad never fires. The Google
        /// Mobile Ads plugin raises them later, when the request completes.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[ads] interstitial " + unitId + " loaded");
            if (AdLoaded != null) {
                AdLoaded(this, EventArgs.Empty);
            }
        }

        /// <summary>Shows the blank ad, then closes it.</summary>
        public void Show()
        {
            Console.WriteLine("[ads] interstitial " + unitId + " shows");
            if (AdClosed != null) {
                AdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            Console.WriteLine("[ads] interstitial " + unitId + " destroyed");
        }
    }

    public class BannerView
    {
        readonly string unitId;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        /// <summary>
        /// Size and position are ignored here; the plugin uses them to size and place the banner.
        /// </summary>
        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            this.unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("[ads] banner " + unitId + " loaded");
            if (AdLoaded != null) {
                AdLoaded(this, EventArgs.Empty);
            }
        }

        public void Show()
        {
            Console.WriteLine("[ads] banner " + unitId + " shows");
        }

        public void Hide()
        {
            Console.WriteLine("[ads] banner " + unitId + " hides");
        }

        public void Destroy()
        {
            Console.WriteLine("[ads] banner " + unitId + " destroyed");
        }
    }
}
