/*
 * Shows rewarded video ads through the Heyzap incentivized-ad API and routes each finished ad back
 * to the screen that asked for it. Start initialises the SDK, registers one display listener and
 * fetches an ad. It then resets the per-day watch counters in PlayerPrefs when the stored date
 * differs from today. PlayAd stores the caller references and shows the ad; the listener later
 * calls GiveReward on a complete or incomplete result, or CleanUp on failure. Both hide the fader,
 * restore music if it is enabled and clear the playing flag, and CanShowSleepAd and CanShowGiftAd
 * read the counters GiveReward increments.
 */
using Heyzap;
using System;
using UnityEngine;

public class FyberManager : MonoBehaviour
{

    /// <summary>
    /// Caller references for the ad in progress; PlayAd overwrites all five on every call, so
    /// unused ones become null and GiveReward rewards the first non-null one.
    /// </summary>
    private MiniGameController miniGameController;
    private MinigameCompleteScreen minigameCompleteScreen;
    private FoodItem foodItem;
    private UIManager uiManager;
    private GiftPopUp giftPopUp;
    /// <summary>
    /// True from Show until GiveReward or CleanUp runs; other code reads it through GetIsAdPlaying.
    /// </summary>
    private bool isAdPlaying;

    /// <summary>
    /// Overlay shown while an ad plays and hidden again by both GiveReward and CleanUp.
    /// </summary>
    [SerializeField] private GameObject adFader;

    // Use this for initialization
    void Start()
    {
        HeyzapAds.SetGdprConsent(false);
        HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 64);
        SetCallbacks();
        HZIncentivizedAd.Fetch();

        if (PlayerPrefs.HasKey("dayOfWeek"))
        {
            string dayOfWeekStored = PlayerPrefs.GetString("dayOfWeek");

            // Compared as yyyy-MM-dd text in local time, so any change of calendar day, forward or
            // backward, resets both daily ad counters.
            if (dayOfWeekStored != DateTime.Now.ToString("yyyy-MM-dd"))
            {
                PlayerPrefs.SetString("dayOfWeek", DateTime.Now.ToString("yyyy-MM-dd"));
                PlayerPrefs.SetInt("giftAdCounter", 0);
                PlayerPrefs.SetInt("sleepAdCounter", 0);

                Debug.Log("[FyberManager] new day reset");
            }
            else
            {
                Debug.Log("[FyberManager] same day");
            }
        }
        else
        {
            PlayerPrefs.SetString("dayOfWeek", DateTime.Now.ToString("yyyy-MM-dd"));
            PlayerPrefs.SetInt("giftAdCounter", 0);
            PlayerPrefs.SetInt("sleepAdCounter", 0);

            Debug.Log("[FyberManager] first play");
        }

        // Saved explicitly so the reset is written even if the app is killed before Unity saves
        // PlayerPrefs on quit.
        PlayerPrefs.Save();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool GetIsAdAvailable()
    {
        return HZIncentivizedAd.IsAvailable();
    }

    public bool GetIsAdPlaying()
    {
        return isAdPlaying;
    }

    public void PlayAd(MiniGameController _miniGameController = null, MinigameCompleteScreen _minigameCompleteScreen = null, UIManager _uiManager = null, FoodItem _foodItem = null, GiftPopUp _giftPopUp = null)
    {
        miniGameController = _miniGameController;
        minigameCompleteScreen = _minigameCompleteScreen;
        uiManager = _uiManager;
        foodItem = _foodItem;
        giftPopUp = _giftPopUp;

        // If no ad is available the call only logs; the stored references stay until the next
        // PlayAd or CleanUp.
        if (HZIncentivizedAd.IsAvailable())
        {
            adFader.SetActive(true);
            isAdPlaying = true;
            // Game music is muted for the ad; GiveReward and CleanUp turn it back on only when the
            // musicOn preference is 1.
            AppManager.instance.SetMusicMixerOn(false);
            HZIncentivizedAd.Show();

            Debug.Log("[FyberManager] PlayAd");
        }
        else
        {
            Debug.Log("[FyberManager] PlayAd null");
        }
    }

    private void SetCallbacks()
    {
        // The SDK passes the state as a string; each state is tested separately, and only failure
        // and the two result states change game state.
        HZIncentivizedAd.AdDisplayListener listener = delegate (string adState, string adTag) {

            if (adState.Equals("show"))
            {
                Debug.Log("[FyberManager] show");
            }
            if (adState.Equals("hide"))
            {
                Debug.Log("[FyberManager] hide");
            }
            if (adState.Equals("click"))
            {
                Debug.Log("[FyberManager] click");
            }
            if (adState.Equals("failed"))
            {
                Debug.Log("[FyberManager] failed");
                CleanUp();
            }
            if (adState.Equals("available"))
            {
                Debug.Log("[FyberManager] available");
            }
            if (adState.Equals("fetch_failed"))
            {
                Debug.Log("[FyberManager] fetch_failed");
            }
            if (adState.Equals("audio_starting"))
            {
                Debug.Log("[FyberManager] audio_starting");
            }
            if (adState.Equals("audio_finished"))
            {
                Debug.Log("[FyberManager] audio_finished");
            }

            if (adState.Equals("incentivized_result_complete"))
            {
                Debug.Log("[FyberManager] incentivized_result_complete");
                GiveReward();
            }
            // An incomplete result is rewarded the same way as a complete one.
            if (adState.Equals("incentivized_result_incomplete"))
            {
                Debug.Log("[FyberManager] incentivized_result_incomplete");
                GiveReward();
            }
        };
        HZIncentivizedAd.SetDisplayListener(listener);
    }

    /// <summary>
    /// Rewards one caller, checked in the order minigame controller, complete screen, UI manager,
    /// food item, gift pop-up, and nulls the matched reference so a repeated result event does
    /// nothing for it. Unity's object bool test treats destroyed components as absent.
    /// </summary>
    private void GiveReward()
    {
        adFader.SetActive(false);

        if (PlayerPrefs.GetInt("musicOn") == 1)
        {
            AppManager.instance.SetMusicMixerOn(true);
        }

        if (miniGameController)
        {
            Debug.Log("[FyberManager] keep playing or energy ad in the end completed");
            miniGameController.AdCompleted();
            miniGameController = null;
        }
        else if (minigameCompleteScreen)
        {
            Debug.Log("[FyberManager] double cones ad completed");
            minigameCompleteScreen.AdCompleted();
            minigameCompleteScreen = null;

            AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Double cones from minigame");
        }
        else if (uiManager)
        {
            Debug.Log("[FyberManager] sleep ad completed");
            uiManager.AdCompleted();
            uiManager.UpdateSleepAdButton();
            uiManager = null;

            AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Sleep");

            // Counts sleep ads watched today; CanShowSleepAd allows another while the count is
            // below 2, so two per day.
            int timesWatched = PlayerPrefs.GetInt("sleepAdCounter");
            timesWatched++;
            PlayerPrefs.SetInt("sleepAdCounter", timesWatched);
            Debug.Log("[FyberManager] sleepAdCounter:" + timesWatched);
        }
        else if (foodItem)
        {
            Debug.Log("[FyberManager] food ad completed");
            foodItem.OnAdWatched();
            foodItem = null;

            AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Food item");
        }
        else if (giftPopUp)
        {
            Debug.Log("[FyberManager] gift ad completed");
            giftPopUp.OnGift();
            giftPopUp = null;

            AppManager.instance.GetAnalyticsManager().ReportAdPlayed("Gift");

            // Counts gift ads watched today; CanShowGiftAd allows one per day.
            int timesWatched = PlayerPrefs.GetInt("giftAdCounter");
            timesWatched++;
            PlayerPrefs.SetInt("giftAdCounter", timesWatched);
            Debug.Log("[FyberManager] giftAdCounter:" + timesWatched);
        }

        isAdPlaying = false;
    }

    /// <summary>
    /// Failure path: the same restore steps as GiveReward, but every caller reference is dropped
    /// without notifying any of them.
    /// </summary>
    private void CleanUp()
    {
        adFader.SetActive(false);

        if (PlayerPrefs.GetInt("musicOn") == 1)
        {
            AppManager.instance.SetMusicMixerOn(true);
        }

        miniGameController = null;
        minigameCompleteScreen = null;
        uiManager = null;
        foodItem = null;
        giftPopUp = null;
        isAdPlaying = false;
    }

    /// <summary>
    /// Start resets the counter to 0 on the first launch of each day; after two sleep rewards it is
    /// 2 and this returns false.
    /// </summary>
    public bool CanShowSleepAd()
    {
        if (PlayerPrefs.GetInt("sleepAdCounter") < 2)
        {
            return true;
        }

        return false;
    }

    public bool CanShowGiftAd()
    {
        if (PlayerPrefs.GetInt("giftAdCounter") < 1)
        {
            return true;
        }

        return false;
    }
}
