// Stand-in for the AdColony ads SDK: a configured zone always fills an interstitial request, and a shown ad is always watched and rewarded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public enum AdOrientationType { AdColonyOrientationPortrait }

    public class AppOptions
    {
        public string UserId { get; set; }
        public AdOrientationType AdOrientation { get; set; }
    }

    public class AdOptions
    {
        public bool ShowPrePopup { get; set; }
        public bool ShowPostPopup { get; set; }
    }

    public class Zone { }

    public class InterstitialAd
    {
        public string ZoneId { get; internal set; }
        public bool Expired { get; internal set; }
    }

    public static class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;
        public static event Action<InterstitialAd> OnClosed;

        private static readonly List<string> zones = new List<string>();

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            zones.Clear();
            zones.AddRange(zoneIds);
            OnConfigurationCompleted?.Invoke(zones.ConvertAll(id => new Zone()));
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            if (!zones.Contains(zoneId)) { Debug.Log("AdColony: zone not configured: " + zoneId); return; }
            OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.Expired) { Debug.Log("AdColony: no ad to show"); return; }
            ad.Expired = true;
            OnRewardGranted?.Invoke(ad.ZoneId, true, "Reward", 1);
            OnClosed?.Invoke(ad);
        }

        internal static void Reset()
        {
            zones.Clear();
            OnConfigurationCompleted = null;
            OnRequestInterstitial = null;
            OnExpiring = null;
            OnRewardGranted = null;
            OnClosed = null;
        }
    }
}
