using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class UIManager : MonoBehaviour
{
    public TutorialManager tutorialManager;
    public BackgroundManager backgroundManager;
    public GameObject smooshy;
    public GameObject bestie;
    public GameObject lootBox;

    [Header("Rooms")]
    public GameObject[] smooshyPositions;
    public GameObject[] bestiePositions;
    public GameObject[] smooshyDirectionalLights;
    public int currentSmooshyPosition = 3;
    [SerializeField] private GameObject happyScreen;
    [SerializeField] private GameObject hungerScreen;
    [SerializeField] private GameObject sleepScreen;
    [SerializeField] private GameObject bestieScreen;
    [SerializeField] private GameObject customizationScreen;

    [Header("Home UI")]
    public GameObject currentActiveScreen;
    public GameObject meterPanel;
    public GameObject hungerMeter;
    public GameObject happyMeter;
    public GameObject sleepMeter;
    public GameObject bestieMeter;
    public GameObject happyMeterGlow;
    public GameObject hungerMeterGlow;
    public GameObject sleepMeterGlow;
    public GameObject bestieMeterGlow;
    public GameObject topPanel;
    public GameObject levelScreenButton;
    public GameObject candyContainerButton;
    public GameObject iceCreamContainerButton;
    public GameObject feedButtons;
    public GameObject lampButton;
    public GameObject sleepCandyButton;
    public GameObject discoButton;
    public GameObject playMinigameButton;
    [SerializeField] private GameObject sleepAdButton;
    [SerializeField] private GameObject arButtonPointer;
    [SerializeField] private GameObject largeSpeechBubble;
    [SerializeField] private GameObject mediumSpeechBubble;

    [Header("Screens")]
    public GameObject smooshyShopScreen;
    public GameObject dailyChallengeInMinigameScreen;
    public GameObject playminiGameScreenExitButton;
    [SerializeField] private TextMeshProUGUI dailyChallengeDescription;
    [SerializeField] private TextMeshProUGUI dailyChallengeTimeLeft;
    [SerializeField] private TextMeshProUGUI dailyChallengeConesReward;
    [SerializeField] private TextMeshProUGUI dailyChallengeCandyReward;
    [SerializeField] private GameObject collectDailyRewardButton;
    [SerializeField] private GameObject foodShopScreen;
    [SerializeField] private GameObject levelScreen;
    [SerializeField] private GameObject minigameScreen;
    [SerializeField] private GameObject candyShopScreen;
    [SerializeField] private GameObject parentalLockScreen;
    [SerializeField] private GameObject parentalAgreementScreen;
    [SerializeField] private GameObject redeemScreen;
    [SerializeField] private GameObject settingsScreen;
    [SerializeField] private TextMeshProUGUI[] candyProductLabels;
    [SerializeField] private TextMeshProUGUI musicSwitchLabel;
    [SerializeField] private TextMeshProUGUI notificationsSwitchLabel;

    [Header("Pop-ups")]
    public GameObject gdprPopUp;
    public GameObject agePopUp;
    public GameObject newLevelPopUP;
    public GameObject discountPopUp;
    public GameObject confirmSleepSkipExitButton;
    [SerializeField] private GameObject confirmSleepSkipPopUp;
    [SerializeField] private GameObject redeemAnnounceScreen;
    [SerializeField] private GameObject outOfConesPopUp;
    [SerializeField] private GameObject payWithCandyInsteadPopUp;
    [SerializeField] private GameObject outOfCandyPopUp;
    [SerializeField] private GameObject outOfEnergyPopUp;
    [SerializeField] private GameObject videoForGiftPopUp;

    private const int CONES_PER_CANDY = 5;
    private const int GIFT_CONES = 10;
    private const int SLEEP_AD_ENERGY = 50;

    // Room of each index of smooshyPositions / smooshyDirectionalLights, and of bestiePositions as Bestie reads them
    private readonly string[] smooshyRooms = { "SleepScreen", "HungerScreen", "BestieScreen", "HappyScreen" };
    private readonly string[] bestieRooms = { "HappyScreen", "BestieScreen", "HungerScreen", "SleepScreen" };

    private string currentMainScreenName = "HappyScreen";
    private FoodItem foodItemToBuy;
    private int candyCostForFood;

    void Awake()
    {
        tutorialManager = GetComponent<TutorialManager>();
    }

    void Start()
    {
        currentActiveScreen = meterPanel;
        InstantiateSmooshy(AppManager.instance.GetSmooshyManager().GetEquippedSmooshy(), false);

        if (InTutorial())
        {
            StartCoroutine(StartTutorial());
            return;
        }

        // The sleep meter goes on filling or emptying as it was left
        MeterManager meterManager = AppManager.instance.GetMeterManager();
        if (meterManager.IsSleeping())
        {
            if (!meterManager.IsInvoking("IncreaseSleepOverTime"))
            {
                meterManager.PutToSleep();
            }
            AppManager.instance.GetUISoundsPlayer().PlaySleepingMusic();
        }
        else
        {
            if (!meterManager.IsInvoking("DecreaseSleepOverTime"))
            {
                meterManager.WakeUp();
            }
            AppManager.instance.GetUISoundsPlayer().PlayLivingRoomMusic();
        }

        InstantiateBestie(AppManager.instance.GetBestieManager().GetEquippedBestie());
        SwitchMainScreen("HappyScreen");

        if (AppManager.showRedeemAnnounceScreen)
        {
            AppManager.showRedeemAnnounceScreen = false;
            redeemAnnounceScreen.SetActive(true);
        }

        if (AppManager.pointAtARButton)
        {
            AppManager.pointAtARButton = false;
            arButtonPointer.SetActive(true);
        }

        DailyChallengeManager dailyChallengeManager = AppManager.instance.GetDailyChallengeManager();
        if (!dailyChallengeManager.HasShownDailyChallengeToday())
        {
            dailyChallengeManager.SetShownDailyChallenge();
            OpenMinigameScreen();
        }
    }

    IEnumerator StartTutorial()
    {
        // GdprPopUp closes by moving the tutorial on a step, so it is shown a step before the first one
        if (!PlayerPrefs.HasKey("GDPR"))
        {
            tutorialManager.SetTutorialStep(5);
            DisableAllUI();
            smooshy.SetActive(false);
            gdprPopUp.SetActive(true);

            while (tutorialManager.GetCurrentTutorialStep() == 5)
            {
                yield return null;
            }
        }

        tutorialManager.startTutorial();
    }

    void Update()
    {
        LevelManager levelManager = AppManager.instance.GetLevelManager();
        if (levelManager.updateLevel && (!InTutorial() || tutorialManager.GetCurrentTutorialStep() == 19))
        {
            levelManager.updateLevel = false;
            currentActiveScreen.SetActive(false);
            levelScreen.SetActive(true);
            levelScreen.GetComponent<LevelUIManager>().NewLevelTransition();
            CompleteTutorialStep(19);
        }

        // The counts keep their old values until the level's reward gift has opened
        if (!levelManager.delayUpdatingCandyIceCream)
        {
            candyContainerButton.GetComponentInChildren<TextMeshProUGUI>(true).text = PlayerPrefs.GetInt("Candy").ToString();
            iceCreamContainerButton.GetComponentInChildren<TextMeshProUGUI>(true).text = PlayerPrefs.GetInt("IceCreamCones").ToString();
        }

        CandyShopManager candyShopManager = AppManager.instance.GetCandyShopManager();
        if (candyShopManager.reloadCandyShopScreen)
        {
            candyShopManager.reloadCandyShopScreen = false;
            ShowCandyProducts();
        }

        if (settingsScreen.activeInHierarchy)
        {
            musicSwitchLabel.text = PlayerPrefs.GetInt("musicOn") == 1 ? "Music On" : "Music Off";
            notificationsSwitchLabel.text = PlayerPrefs.GetInt("notificationsOn") == 1 ? "Notifications On" : "Notifications Off";
        }

        SmooshyMushy smooshyMushy = smooshy.GetComponent<SmooshyMushy>();
        if (smooshyMushy.GetDidFinishDance())
        {
            smooshyMushy.SetDidFinishDance(false);
            if (InTutorial())
            {
                CompleteTutorialStep(24);
            }
            else
            {
                AppManager.instance.GetUISoundsPlayer().PlayLivingRoomMusic();
            }
        }

        UpdateSleepAdButton();

        if (minigameScreen.activeInHierarchy && !InTutorial())
        {
            UpdateDailyChallenge();
        }
    }

    private bool InTutorial()
    {
        return PlayerPrefs.GetString("TutorialCompleted") == "false";
    }

    // For the buttons the tutorial points at: moves it on when it waits on that step
    public void CompleteTutorialStep(int step)
    {
        if (InTutorial() && tutorialManager.GetCurrentTutorialStep() == step)
        {
            tutorialManager.NextTutorialStep();
        }
    }

    // ------------------------------  Rooms --------------------------------------//
    public string GetCurrentMainScreenName()
    {
        return currentMainScreenName;
    }

    public void SwitchMainScreen(string screenName)
    {
        if (InTutorial())
        {
            // The tutorial's own steps move the smooshy and show the UI: a room button only moves it on
            int step = tutorialManager.GetCurrentTutorialStep();
            if ((screenName == "HungerScreen" && step == 6) || (screenName == "HappyScreen" && (step == 11 || step == 25))
                || (screenName == "SleepScreen" && step == 15) || (screenName == "BestieScreen" && step == 22))
            {
                currentMainScreenName = screenName;
                tutorialManager.NextTutorialStep();
            }
            return;
        }

        currentMainScreenName = screenName;
        happyScreen.SetActive(screenName == "HappyScreen");
        hungerScreen.SetActive(screenName == "HungerScreen");
        sleepScreen.SetActive(screenName == "SleepScreen");
        bestieScreen.SetActive(screenName == "BestieScreen");
        customizationScreen.SetActive(screenName == "CustomizationScreen");

        // The wardrobe keeps the smooshy in the room it was in
        int room = System.Array.IndexOf(smooshyRooms, screenName);
        if (room >= 0)
        {
            currentSmooshyPosition = room;
            smooshy.transform.position = smooshyPositions[room].transform.position;
            smooshy.transform.rotation = smooshyPositions[room].transform.rotation;
            for (int i = 0; i < smooshyDirectionalLights.Length; i++)
            {
                smooshyDirectionalLights[i].SetActive(i == room);
            }
        }

        int bestieRoom = System.Array.IndexOf(bestieRooms, screenName);
        if (bestie && bestieRoom >= 0)
        {
            bestie.transform.position = bestiePositions[bestieRoom].transform.position;
            bestie.transform.rotation = bestiePositions[bestieRoom].transform.rotation;
        }

        happyMeterGlow.SetActive(screenName == "HappyScreen");
        hungerMeterGlow.SetActive(screenName == "HungerScreen");
        sleepMeterGlow.SetActive(screenName == "SleepScreen");
        bestieMeterGlow.SetActive(screenName == "BestieScreen");
        backgroundManager.ChangeBackground(screenName);

        feedButtons.SetActive(screenName == "HungerScreen");
        lampButton.SetActive(screenName == "SleepScreen");
        discoButton.SetActive(screenName == "BestieScreen");
        playMinigameButton.SetActive(screenName == "HappyScreen");
        UpdateSleepAdButton();
    }

    public void InstantiateSmooshy(int smooshyId, bool fromLootBox)
    {
        if (smooshy)
        {
            Destroy(smooshy);
        }

        Transform position = smooshyPositions[currentSmooshyPosition].transform;
        smooshy = Instantiate(AppManager.instance.GetSmooshyManager().GetSmooshyPrefab(smooshyId), position.position, position.rotation);
        SmooshyMushy smooshyMushy = smooshy.GetComponent<SmooshyMushy>();
        smooshyMushy.SetUiManager(this);

        int costume = PlayerPrefs.GetInt("EquippedCostume");
        if (costume != 0 && System.Array.IndexOf(AppManager.instance.GetSmooshyManager().GetCompatibleCostumes(smooshyId), costume) >= 0)
        {
            smooshyMushy.SetCostume(costume);
        }

        if (fromLootBox)
        {
            // The LootBox state shows the smooshy again once it has come out of the box
            smooshyMushy.SetInvisible(true);
            smooshyMushy.SetState(SmooshyState.LootBox);
        }
    }

    public void InstantiateBestie(int bestieId)
    {
        if (bestie)
        {
            Destroy(bestie);
        }

        bestie = Instantiate(AppManager.instance.GetBestieManager().GetBestiePrefab(bestieId));
    }

    public void DisableAllUI()
    {
        GameObject[] ui = { happyScreen, hungerScreen, sleepScreen, bestieScreen, customizationScreen, hungerMeter, happyMeter, sleepMeter, bestieMeter,
            happyMeterGlow, hungerMeterGlow, sleepMeterGlow, bestieMeterGlow, topPanel, feedButtons, lampButton, sleepCandyButton, sleepAdButton,
            discoButton, playMinigameButton };

        foreach (GameObject g in ui)
        {
            g.SetActive(false);
        }

        DeactivateSpeechBubble();
    }

    public void ActivateSpeechBubble(string size, string text, bool playHappySound)
    {
        DeactivateSpeechBubble();

        GameObject speechBubble = size == "Large" ? largeSpeechBubble : mediumSpeechBubble;
        speechBubble.SetActive(true);
        speechBubble.GetComponentInChildren<TextMeshProUGUI>().text = text;

        if (playHappySound)
        {
            AppManager.instance.GetSmooshyManager().PlaySound("happy");
        }
    }

    public void DeactivateSpeechBubble()
    {
        largeSpeechBubble.SetActive(false);
        mediumSpeechBubble.SetActive(false);
    }

    // ------------------------------  Room buttons --------------------------------------//
    public void LampButtonPressed()
    {
        MeterManager meterManager = AppManager.instance.GetMeterManager();
        int step = tutorialManager.GetCurrentTutorialStep();

        if (meterManager.IsSleeping())
        {
            meterManager.WakeUp();
            if (!InTutorial())
            {
                AppManager.instance.GetUISoundsPlayer().PlayLivingRoomMusic();
            }
        }
        else
        {
            meterManager.PutToSleep();
            if (!InTutorial())
            {
                AppManager.instance.GetUISoundsPlayer().PlaySleepingMusic();
            }
        }

        if (step == 16 || step == 21)
        {
            CompleteTutorialStep(step);
        }
    }

    public void SleepCandyButtonPressed()
    {
        confirmSleepSkipPopUp.SetActive(true);
        CompleteTutorialStep(17);
    }

    public void DiscoButtonPressed()
    {
        smooshy.GetComponent<SmooshyMushy>().SetState(SmooshyState.Dance1);
        if (bestie)
        {
            bestie.GetComponent<Bestie>().Dance();
        }
        AppManager.instance.GetUISoundsPlayer().PlayDanceMusic();
        CompleteTutorialStep(23);
    }

    public void UpdateSleepAdButton()
    {
        if (InTutorial())
        {
            return;
        }

        bool sleepingHere = currentMainScreenName == "SleepScreen" && AppManager.instance.GetMeterManager().IsSleeping();
        FyberManager fyberManager = AppManager.instance.GetFyberManager();
        sleepCandyButton.SetActive(sleepingHere);
        sleepAdButton.SetActive(sleepingHere && fyberManager.GetIsAdAvailable() && fyberManager.CanShowSleepAd());
    }

    // Sleep ad, also from the out-of-energy pop-up
    public void PlayAd()
    {
        AppManager.instance.GetFyberManager().PlayAd(null, null, this);
    }

    public void AdCompleted()
    {
        AppManager.instance.GetMeterManager().IncreaseSleep(SLEEP_AD_ENERGY);
    }

    // Like the tutorial's food, the tutorial's sleep skip costs nothing (a first run has no candy yet)
    public void PayWithGemsToGetEnergy()
    {
        if (InTutorial())
        {
            AppManager.instance.GetMeterManager().IncreaseSleep(100);
        }
        else
        {
            AppManager.instance.PayCandyForEnergy();
        }
    }

    // ------------------------------  Screens --------------------------------------//
    public bool GetIsFoodShopScreenActive()
    {
        return foodShopScreen.activeInHierarchy;
    }

    public void OpenFoodShop()
    {
        currentActiveScreen.SetActive(false);
        foodShopScreen.SetActive(true);
        CompleteTutorialStep(7);
    }

    public void CloseFoodShop()
    {
        foodShopScreen.SetActive(false);
        currentActiveScreen.SetActive(true);
        CompleteTutorialStep(9);
    }

    public void OpenLevelScreen()
    {
        currentActiveScreen.SetActive(false);
        levelScreen.SetActive(true);
        levelScreen.GetComponent<LevelUIManager>().InitialseLeveLScreen();
    }

    public void OpenMinigameScreen()
    {
        currentActiveScreen.SetActive(false);
        minigameScreen.SetActive(true);
        CompleteTutorialStep(26);
    }

    public void CloseMinigameScreen()
    {
        minigameScreen.SetActive(false);
        currentActiveScreen.SetActive(true);
    }

    // The minigame screen's daily challenge: today's target, the time left, the streak's reward, and collecting it once completed
    private void UpdateDailyChallenge()
    {
        DailyChallengeManager dailyChallengeManager = AppManager.instance.GetDailyChallengeManager();
        dailyChallengeDescription.text = dailyChallengeManager.GetDescription();
        dailyChallengeTimeLeft.text = dailyChallengeManager.GetTimeRemaining();
        dailyChallengeConesReward.text = dailyChallengeManager.GetRewardCones(dailyChallengeManager.GetStreak()).ToString();
        dailyChallengeCandyReward.text = dailyChallengeManager.GetRewardCandies(dailyChallengeManager.GetStreak()).ToString();
        collectDailyRewardButton.SetActive(dailyChallengeManager.HasRewardToCollect());
    }

    public void CollectDailyReward()
    {
        AppManager.instance.GetDailyChallengeManager().CollectDailyReward();
        UpdateDailyChallenge();
    }

    public void PlayDailyChallenge()
    {
        DailyChallengeManager dailyChallengeManager = AppManager.instance.GetDailyChallengeManager();
        PlayMinigame(dailyChallengeManager.GetChallengeSceneName(dailyChallengeManager.GetID()));
    }

    public void PlayMinigame(string sceneName)
    {
        if (AppManager.instance.GetMeterManager().GetSleepPercentage() < 20)
        {
            outOfEnergyPopUp.SetActive(true);
        }
        else
        {
            LoadScene(sceneName);
        }
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void OpenSmooshyShop()
    {
        currentActiveScreen.SetActive(false);
        smooshyShopScreen.SetActive(true);
    }

    public void CloseSmooshyShop()
    {
        smooshyShopScreen.SetActive(false);
        currentActiveScreen.SetActive(true);
    }

    public void SwitchToSmooshyShopItem(int smooshyId)
    {
        OpenSmooshyShop();
        smooshyShopScreen.GetComponent<SmooshyShop>().ShowSmooshy(smooshyId);
    }

    public void SwitchToBestieShopItem(int bestieId)
    {
        OpenSmooshyShop();
        smooshyShopScreen.GetComponent<SmooshyShop>().ShowBestie(bestieId);
    }

    public void SwitchToCustomizationShopItem(int costumeId)
    {
        SwitchMainScreen("CustomizationScreen");
        customizationScreen.GetComponent<CustomizationUIManager>().SelectCostume(costumeId);
    }

    // "CandyShopScreen", "ParentalLockScreen", "ParentalAgreementScreen", "RedeemScreen", "SettingsScreen"; any other name closes them
    public void SwitchAdditionalScreen(string screenName)
    {
        redeemAnnounceScreen.SetActive(false);
        candyShopScreen.SetActive(screenName == "CandyShopScreen");
        parentalLockScreen.SetActive(screenName == "ParentalLockScreen");
        parentalAgreementScreen.SetActive(screenName == "ParentalAgreementScreen");
        redeemScreen.SetActive(screenName == "RedeemScreen");
        settingsScreen.SetActive(screenName == "SettingsScreen");

        if (screenName == "CandyShopScreen")
        {
            ShowCandyProducts();
        }
    }

    // Each candy shop product's name and price, once the billing products have come
    private void ShowCandyProducts()
    {
        CandyShopManager candyShopManager = AppManager.instance.GetCandyShopManager();
        if (candyShopManager.GetIsReady())
        {
            for (int i = 0; i < candyProductLabels.Length; i++)
            {
                candyProductLabels[i].text = candyShopManager.GetProducts()[i].Name + " - " + candyShopManager.GetProducts()[i].LocalizedPrice;
            }
        }
    }

    // The settings screen's switches: "musicOn" or "notificationsOn"; the music is muted or unmuted at once
    public void SwitchSetting(string key)
    {
        PlayerPrefs.SetInt(key, 1 - PlayerPrefs.GetInt(key));
        if (key == "musicOn")
        {
            AppManager.instance.SetMusicMixerOn(PlayerPrefs.GetInt(key) == 1);
        }
    }

    // A candy shop product: the parental lock and agreement come before the purchase
    public void BuyCandyProduct(int productIndex)
    {
        CandyShopManager candyShopManager = AppManager.instance.GetCandyShopManager();
        if (candyShopManager.GetIsReady())
        {
            candyShopManager.billingProductToBuy = candyShopManager.GetProducts()[productIndex];
            SwitchAdditionalScreen("ParentalLockScreen");
        }
    }

    // ------------------------------  Pop-ups --------------------------------------//
    public bool NoPopUpsOpen()
    {
        GameObject[] popUps = { gdprPopUp, agePopUp, newLevelPopUP, discountPopUp, confirmSleepSkipPopUp, redeemAnnounceScreen, outOfConesPopUp,
            payWithCandyInsteadPopUp, outOfCandyPopUp, outOfEnergyPopUp, videoForGiftPopUp, foodShopScreen, levelScreen, minigameScreen,
            smooshyShopScreen, candyShopScreen, parentalLockScreen, parentalAgreementScreen, redeemScreen, settingsScreen };

        foreach (GameObject popUp in popUps)
        {
            if (popUp && popUp.activeInHierarchy)
            {
                return false;
            }
        }
        return true;
    }

    // Closes the level screen and what opens over it (new level, redeem announcement)
    public void ClosePopUpUI(bool playSound)
    {
        newLevelPopUP.SetActive(false);
        levelScreen.SetActive(false);
        redeemAnnounceScreen.SetActive(false);
        currentActiveScreen.SetActive(true);

        if (InTutorial())
        {
            CompleteTutorialStep(20);
        }
        else
        {
            // The level screen's new level transition disables them
            levelScreenButton.GetComponentInChildren<Button>().enabled = true;
            candyContainerButton.GetComponent<Button>().enabled = true;
            iceCreamContainerButton.GetComponent<Button>().enabled = true;
        }

        if (playSound)
        {
            AppManager.instance.GetUISoundsPlayer().PopUpClosed();
        }
    }

    public void ShowOutOfConesPopUp(bool show, int price, FoodItem foodItem)
    {
        foodItemToBuy = foodItem;
        int missingCones = price - PlayerPrefs.GetInt("IceCreamCones");
        candyCostForFood = Mathf.CeilToInt((float)missingCones / CONES_PER_CANDY);
        // Only food can be paid with candy instead
        bool enoughCandy = foodItem && PlayerPrefs.GetInt("Candy") >= candyCostForFood;

        payWithCandyInsteadPopUp.SetActive(show && enoughCandy);
        payWithCandyInsteadPopUp.GetComponent<OutOfCurrencyPopUp>().SetupPayWithCandyInsteadPopUp(candyCostForFood, missingCones);
        outOfConesPopUp.SetActive(show && !enoughCandy);
        outOfConesPopUp.GetComponent<OutOfCurrencyPopUp>().SetupCandyRequired(candyCostForFood);
    }

    // The pay-with-candy-instead pop-up: candy makes up for the missing cones
    public void PayWithCandyInstead()
    {
        payWithCandyInsteadPopUp.SetActive(false);
        int candy = PlayerPrefs.GetInt("Candy");

        if (foodItemToBuy && candy >= candyCostForFood)
        {
            AppManager.instance.GetUISoundsPlayer().BuyFoodCoin();
            PlayerPrefs.SetInt("Candy", candy - candyCostForFood);
            PlayerPrefs.SetInt("IceCreamCones", 0);
            foodItemToBuy.PurchaseFood();
        }
        foodItemToBuy = null;
    }

    public void ShowOutOfCandyPopUp(bool show)
    {
        outOfCandyPopUp.SetActive(show);
    }

    public void ShowVideoForGiftPopUp(bool show)
    {
        videoForGiftPopUp.SetActive(show);
    }

    public void OnGiftGiven()
    {
        AppManager.instance.GetUISoundsPlayer().OpenBox();
        if (PlayerPrefs.HasKey("IceCreamCones"))
        {
            PlayerPrefs.SetInt("IceCreamCones", PlayerPrefs.GetInt("IceCreamCones") + GIFT_CONES);
        }
    }
}
