// Stand-in for the Heyzap ads SDK: once fetched, one incentivized ad is always ready, and a shown ad is always watched to the end.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        internal static bool started;

        public static void SetGdprConsent(bool consent) { Debug.Log("Heyzap: GDPR consent " + consent); }

        public static void Start(string publisherId, int options)
        {
            started = true;
            Debug.Log("Heyzap: started " + publisherId);
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        private const string Tag = "default";
        private static AdDisplayListener listener;
        private static bool available;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static void Fetch()
        {
            available = HeyzapAds.started;
            Report(available ? "available" : "fetch_failed");
        }

        public static bool IsAvailable() { return available; }

        public static void Show()
        {
            if (!available) { Report("failed"); return; }
            available = false;
            Report("show");
            Report("incentivized_result_complete");
            Report("hide");
            Fetch();
        }

        private static void Report(string state) { listener?.Invoke(state, Tag); }

        internal static void Reset()
        {
            HeyzapAds.started = false;
            listener = null;
            available = false;
        }
    }
}
