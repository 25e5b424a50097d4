/*
 * Runs the AdColony interstitial ad flow. Once the callbacks are registered and the SDK is
 * configured, configuration completion requests an ad for the second zone, and the loaded ad is
 * cached in _ad. PlayAd stores whichever caller objects were passed, shows the cached ad, mutes
 * music and shows a fader. On reward, the first non-null caller in a fixed order is notified,
 * analytics is reported and the next ad is requested. Closing an ad only hides the fader and
 * restores music, so callers should check GetIsAdAvailable before PlayAd.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using AdColony;

public class AdColonyManager : MonoBehaviour {

    string[] zoneIds;
    /// <summary>
    /// The loaded ad ready to show, or null when none is ready. It is set by the request callback
    /// and cleared only in the reward callback.
    /// </summary>
    InterstitialAd _ad;

    /// <summary>
    /// These five are overwritten together on every PlayAd call. The reward callback checks them in
    /// declaration order, miniGameController first and giftPopUp last, and clears only the one it
    /// rewards.
    /// </summary>
    MiniGameController miniGameController;
    MinigameCompleteScreen minigameCompleteScreen;
    FoodItem foodItem;
    UIManager uiManager;
    GiftPopUp giftPopUp;

    bool isAdPlaying;

    float timeSinceLastRequest = -1;
    [SerializeField] GameObject adFader;

    void Start()
    {
        
    }

	void Update ()
    {
        
	}

    void RegisterForAdsCallbacks()
    {
        // The SDK hands back the loaded ad here, and from then on GetIsAdAvailable reports true.
        AdColony.Ads.OnRequestInterstitial += (ad) =>
        {
            Debug.Log("[AdColony] OnRequestInterstitial");
            _ad = ad;
            timeSinceLastRequest = -1;
        };

        // Requests the same zone again with no options, so a fresh ad can replace the one that is
        // expiring.
        AdColony.Ads.OnExpiring += (ad) =>
        {
            Debug.Log("[AdColony] OnExpiring");
            AdColony.Ads.RequestInterstitialAd(ad.ZoneId, null);
        };

        // Music comes back only when the saved preference "musicOn" is 1, since PlayAd turned the
        // mixer off before showing.
        AdColony.Ads.OnRewardGranted += (zoneId, success, name, amount) =>
        {
            adFader.SetActive(false);
            if(PlayerPrefs.GetInt("musicOn") == 1)
            {
                AppManager.instance.SetMusicMixerOn(true);
            }
            
            Debug.Log("[AdColony] OnRewardGranted");
            _ad = null;

            // This is an else-if chain, so only one caller is rewarded even if several were
            // passed. Nothing is notified when success is false.
            if(success && miniGameController)
            {
                Debug.Log("[AdColony] keep playing or energy ad in the end");
                miniGameController.AdCompleted();
                miniGameController = null;
            }
            else if (success && minigameCompleteScreen)
            {
                Debug.Log("[AdColony] double cones");
                minigameCompleteScreen.AdCompleted();
                minigameCompleteScreen = null;

                AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Double cones from minigame");
            }
            else if (success && uiManager)
            {
                uiManager.AdCompleted();
                uiManager = null;
                AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Sleep");
            }
            else if (success && foodItem)
            {
                foodItem.OnAdWatched();
                foodItem = null;
                AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Food item");
            }
            else if (success && giftPopUp)
            {
                giftPopUp.OnGift();
                giftPopUp = null;
                AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Gift");
            }
            // Requests the next ad right away so another one can be ready for the next PlayAd.
            isAdPlaying = false;
            RequestAd();
        };

        // Closing leaves _ad and the stored callers as they are; only the reward path clears them.
        AdColony.Ads.OnClosed += (ad) =>
        {
            adFader.SetActive(false);
            if(PlayerPrefs.GetInt("musicOn") == 1)
            {
                AppManager.instance.SetMusicMixerOn(true);
            }
            isAdPlaying = false;
        };

        // The first ad request happens here, after the SDK has finished configuring.
        AdColony.Ads.OnConfigurationCompleted += (zones) =>
        {
            Debug.Log("[AdColony] OnConfigurationCompleted");
            RequestAd();
        };
    }

    void ConfigureAds()
    {
        AdColony.AppOptions AppOptions = new AdColony.AppOptions();
        AppOptions.UserId = "foo";
        AppOptions.AdOrientation = AdOrientationType.AdColonyOrientationPortrait;
        // RequestAd reads index 1, so this array needs at least two entries.
        zoneIds = new string[] { "YOUR_ADCOLONY_ZONE_ID_1", "YOUR_ADCOLONY_ZONE_ID_2" };
        AdColony.Ads.Configure("YOUR_ADCOLONY_APP_ID", AppOptions, zoneIds);
        Debug.Log("[AdColony] ConfigureAds");
    }

    void RequestAd()
    {
        AdColony.AdOptions AdOptions = new AdColony.AdOptions();
        AdOptions.ShowPrePopup = false;
        AdOptions.ShowPostPopup = false;
        // Ads are requested only for the second zone in zoneIds.
        AdColony.Ads.RequestInterstitialAd(zoneIds[1], AdOptions);
        Debug.Log("[AdColony] RequestAd live");
        timeSinceLastRequest = 0;
    }

    public void PlayAd(MiniGameController _miniGameController = null, MinigameCompleteScreen _minigameCompleteScreen = null, UIManager _uiManager = null, FoodItem _foodItem = null, GiftPopUp _giftPopUp = null)
    {
        miniGameController = _miniGameController;
        minigameCompleteScreen = _minigameCompleteScreen;
        uiManager = _uiManager;
        foodItem = _foodItem;
        giftPopUp = _giftPopUp;

        // Without a cached ad nothing is shown, but the callers passed in stay stored anyway.
        if (_ad != null)
        {
            adFader.SetActive(true);
            isAdPlaying = true;
            AdColony.Ads.ShowAd(_ad);
            AppManager.instance.SetMusicMixerOn(false);
            Debug.Log("[AdColony] PlayAd");
        }
        else
        {
            Debug.Log("[AdColony] PlayAd null");
        }
    }

    public bool GetIsAdAvailable()
    {
        if(_ad != null)
        {
            return true;
        }
        return false;
    }

    public bool GetIsAdPlaying()
    {
        return isAdPlaying;
    }
}
