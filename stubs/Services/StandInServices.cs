// Resets the static state the service stand-ins keep (ads, billing, cloud save, notifications, analytics); Engine.Reset calls it.
namespace UnityEngine
{
    public static class StandInServices
    {
        public static void Reset()
        {
            Heyzap.HZIncentivizedAd.Reset();
            AdColony.Ads.Reset();
            NPBinding.Billing.Reset();
            NPBinding.CloudServices.Reset();
            NPBinding.NotificationService.Reset();
            global::UnityEngine.Analytics.Analytics.Reset();
        }
    }
}
