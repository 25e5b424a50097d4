using System.Linq;
using SmooshyHost;
using UnityEngine;
using UnityEngine.Analytics;
using VoxelBusters.NativePlugins;
using Xunit;

namespace Smooshy.Tests
{
    // The shops' and rewards' jobs in the home, each from its button or event: levels, loot box, costumes, besties, the daily challenge,
    // rewarded ads, the candy shop, redeem codes, GDPR and the out-of-currency pop-ups, notifications, links.
    public class HomeShopTests : HomeWorld
    {
        static bool Shows(string line) => Game.Show().Contains(line);
        static bool Open(string name) => Game.Find(name) != null;
        static int Sent(string name) => Analytics.SentEvents.Count(e => e.name == name);

        [Fact]
        public void EnoughXpRaisesTheLevelPaysItAndTheLevelScreenAndPopUpShowItsUnlocks()
        {
            Home(("CurrentXP", 70), ("IceCreamCones", 10), ("HungerMeter", 40));
            Do("press hungerMeter", "press foodShopButton", "press foodItem0", "press exitButton", "drag 0 -2.2 0 -0.8");
            Assert.Equal((2, 3, 12, 2), (Pref("PlayerLevel"), Pref("CurrentXP"), Pref("IceCreamCones"), Pref("Candy")));
            Assert.True(Open("levelScreen"));
            Assert.Null(Game.Find("exitButton"));

            Do("wait 7");
            LevelUIManager level = UI.GetComponentInChildren<LevelUIManager>();
            Assert.Equal(("tileFinished", "tileSpecial"), (level.tiles[0].GetComponent<UnityEngine.UI.Image>().sprite.name, level.tiles[1].GetComponent<UnityEngine.UI.Image>().sprite.name));
            Assert.True(level.checks[0].activeSelf && !level.presents[1].activeSelf && level.presents[2].activeSelf);
            Assert.Equal(("2", "Unlocked", "10", "2", "Barley Bacon"), (Text("levelLabel"), Text("titleLabel"), Text("itemLabels0"), Text("itemLabels1"), Text("itemLabels2")));
            LevelProgressWheel wheel = Game.Find("levelScreenButton").GetComponent<LevelProgressWheel>();
            Assert.Equal(("2", 3f / 110f), (wheel.label.text, wheel.progressFill.fillAmount));

            Do("press itemContainers2");
            Assert.Equal(("Barley Bacon", "0"), (Text("selectedName"), Text("selectedPrice")));
            Do("press smooshyShopExitButton", "press levelScreenButton", "press exitButton");
            Assert.False(Open("levelScreen"));
        }

        [Fact]
        public void TheTopPanelShowsCandyAndConesAndALevelsRewardOnlyOnceItsGiftHasOpened()
        {
            Home(("Candy", 3), ("IceCreamCones", 4), ("CurrentXP", 70));
            Assert.Equal(("3", "4"), (Text("candyCount"), Text("iceCreamCount")));
            AppManager.instance.GetLevelManager().UpdateXP(5);
            Do("wait 3");
            Assert.Equal(("3", "4", 5), (Text("candyCount"), Text("iceCreamCount"), Pref("Candy")));
            Do("wait 3");
            Assert.Equal(("5", "14"), (Text("candyCount"), Text("iceCreamCount")));
        }

        [Fact]
        public void ALevelTileOpensItsLevelsPopUpOverTheLevelScreenAndATileNotReachedDoesNothing()
        {
            Home(("PlayerLevel", 3));
            Do("press levelScreenButton", "press tiles1");
            Assert.Equal(("2", "Unlocked"), (Text("levelLabel"), Text("titleLabel")));
            Do("press newLevelCloseButton");
            Assert.True(Open("levelScreen") && !Open("newLevelPopUP"));
            Assert.False(Game.Press("tiles3"));
        }

        [Fact]
        public void TheTutorialsLootBoxShakesOpensOnATapAndTheNewSmooshyComesOut()
        {
            Start("scn_master");
            Do("frames 2", "press gdprYesButton", "wait 1");
            Assert.True(Shows("effectsAS [audio]: shakeBoxClip"));
            Do("tap 0 -0.7", "wait 0.3");
            Assert.True(Shows("effectsAS [audio]: openBoxClip") && Shows("anim [animator]: Open"));
            Assert.False(UI.smooshy.activeSelf);

            Do("wait 2.5");
            Assert.Equal((SmooshyState.LootBox, "Bitsy Bunny(Clone)"), (Pet.state, Pet.name));
            Do("wait 3.5");
            Assert.False(Open("lootBox(Clone)"));
        }

        [Fact]
        public void ACostumeIsBoughtWithCandyOrAsksForCandyThenFollowsThePet()
        {
            Home(("Candy", 15));
            Do("press wardrobeButton", "press costumeButton2", "press buyButton");
            Assert.True(Open("pre_ui_smooshyOutOfCandyPopUp"));
            Do("press outOfCandyExitButton", "press costumeButton1", "press buyButton");
            Assert.Equal((5, 1, 1), (Pref("Candy"), Pref("Costume_1"), Pref("EquippedCostume")));

            Animator pet = Game.Find("smooshyModel").GetComponent<Animator>(), costume = Pet.GetComponentInChildren<Costume>().GetComponentInChildren<Animator>();
            Assert.Equal(("happy", "happy"), (pet.CurrentStateName, costume.CurrentStateName));
            Do("press wardrobeExitButton", "wait 5");
            Assert.Equal(("sitIdle", "sitIdle"), (pet.CurrentStateName, costume.CurrentStateName));
            Do("press wardrobeButton", "press costumeButton0");
            Assert.Null(Pet.GetComponentInChildren<Costume>());
        }

        [Fact]
        public void ABoughtCostumeThatThePetCantWearIsNotPutOn()
        {
            Home(("Candy", 30));
            Do("press wardrobeButton", "press costumeButton3", "press buyButton");
            Assert.Equal(1, Pref("Costume_3"));
            Assert.Null(Pet.GetComponentInChildren<Costume>());
        }

        [Fact]
        public void TheSmooshyShopSellsForCandyAndConesThenEquipsTheBestieAndTheSmooshyOutOfTheLootBox()
        {
            Home(("PlayerLevel", 6), ("Candy", 90), ("IceCreamCones", 500));
            Do("press smooshyShopButton", "press smooshyShopItem0", "press normalSelectedBuyButton", "press smooshyShopItem5", "press normalSelectedBuyButton",
                "press bestieShopItem3", "press normalSelectedBuyButton");
            Assert.Equal((15, 0, 1, 1, 1), (Pref("Candy"), Pref("IceCreamCones"), Pref("Smooshy_0"), Pref("Smooshy_5"), Pref("Bestie_3")));

            Do("press normalSelectedBuyButton");
            Assert.Equal((3, "Chessie Chocolate(Clone)"), (Pref("EquippedBestie"), UI.bestie.name));
            Do("press smooshyShopButton", "press smooshyShopItem5", "press normalSelectedBuyButton",
                "press smooshyShopButton", "press smooshyShopItem0", "press normalSelectedBuyButton", "tap 0 -0.7", "wait 2.8");
            Assert.Equal((0, "Babsy Bear(Clone)", SmooshyState.LootBox), (Pref("EquippedSmooshy"), Pet.name, Pet.state));
            Assert.Single(Object.FindObjectsOfType<LootBox>(), box => box.isOpened); // two boxes, one tapped
        }

        [Fact]
        public void TheBestieTakesItsSpotInEachRoomJumpsWithASoundWhenTappedAndDances()
        {
            Home(("BestieMeter", 10));
            Animator bestie = UI.bestie.GetComponentInChildren<Animator>();
            Do("press hungerMeter", "wait 0.1");
            Assert.Equal(UI.bestiePositions[2].transform.position, UI.bestie.transform.position);
            Do("press bestieMeter", "tap 0.6 -1.1");
            Assert.Equal(UI.bestiePositions[1].transform.position, UI.bestie.transform.position);
            Assert.True(Shows("aS [audio]: bestieJump"));
            Assert.Equal("prototypeJump", bestie.CurrentStateName);
            Do("wait 1.2", "press discoButton");
            Assert.Equal("dance1", bestie.CurrentStateName);
        }

        [Fact]
        public void ADailyChallengeBeatenInAMinigameIsCollectedOnceFromTheMinigameScreen()
        {
            Home(("DailyChallenge_ID", 0), ("DailyChallenge_score", 0), ("SleepMeter", 60));
            Do("press playMinigameButton");
            Assert.Equal(("Score 0 points in Flappy Smooshy", "10", "0"), (Text("dailyChallengeDescription"), Text("dailyChallengeConesReward"), Text("dailyChallengeCandyReward")));
            Assert.False(Open("collectDailyRewardButton"));

            Do("press scn_minigame_flappy-smooshy", "frames 2", "tap 0 0", "wait 8", "press exitButton", "frames 2", "press playMinigameButton", "press collectDailyRewardButton");
            Assert.Equal((1, 0, 10), (Pref("DailyChallenge_completed"), Pref("DailyChallenge_reward"), Pref("IceCreamCones")));
            Assert.False(Open("collectDailyRewardButton"));
        }

        [Fact]
        public void TheHomeOpensOnTheDailyChallengeOnceASessionAndItsPlayButtonStartsTodaysGame()
        {
            Home(("DailyChallenge_ID", 3), ("SleepMeter", 60));
            Game.Start(save, "scn_master");
            Do("frames 2", "press playDailyChallengeButton");
            Assert.Equal("scn_minigame_memory", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Game.Load("scn_master");
            Assert.True(Open("meterPanel") && !Open("minigameScreen"));
        }

        [Fact]
        public void RewardedAdsGiveTheGiftInTheRoomOnceADayAndTheAdFood()
        {
            Home();
            GameObject gift = Game.Find("gift").transform.GetChild(0).gameObject;
            Do("tap -1.1 -1.9", "frames 1", "press giftAdButton");
            Assert.Equal((10, 1), (Pref("IceCreamCones"), Pref("giftAdCounter")));
            Assert.False(gift.activeSelf || Open("videoForGiftPopUp"));
            Do("tap -1.1 -1.9");
            Assert.False(Open("videoForGiftPopUp"));

            Do("press hungerMeter", "press foodShopButton", "press foodItem1");
            Assert.Equal((1, 2), (Pref("Food_1"), Sent("ad_played")));
        }

        [Fact]
        public void ACandyProductGoesThroughTheParentalLockAndPaysOnlyWhenThePurchaseIsPaid()
        {
            Home(("Candy", 5));
            CandyShopManager shop = AppManager.instance.GetCandyShopManager();
            Buy();
            Assert.Equal((5, true, false), (Pref("Candy"), shop.GetIsSaleOn(), shop.GetHasBoughtBefore()));

            NPBinding.Billing.PayNextPurchase();
            Buy();
            Assert.Equal((30, 1, false, true), (Pref("Candy"), Pref("transaction_num"), shop.GetIsSaleOn(), shop.GetHasBoughtBefore()));
            var purchase = Analytics.SentEvents.Single(e => e.name == "in_app_purchase").data;
            Assert.Equal(("candy_25", 25, 1.99f), (purchase["product_id"], purchase["amount"], purchase["price"]));
            Assert.True(Open("candyShopScreen"));
        }

        [Fact]
        public void TheCandyShopShowsEachProductsNameAndPriceAndAgainAfterAPurchase()
        {
            Home();
            Do("press candyContainerButton");
            Assert.Equal(("10 Candy - 0.99 USD", "150 Candy - 7.99 USD"), (Text("candyProductLabels0"), Text("candyProductLabels3")));
            NPBinding.Billing.PayNextPurchase();
            Buy();
            Assert.Equal((25, false), (Pref("Candy"), AppManager.instance.GetCandyShopManager().reloadCandyShopScreen));
            Assert.Equal("25 Candy - 1.99 USD", Text("candyProductLabels1"));
        }

        // The candy shop's second product, the parental lock's sum answered, the agreement accepted.
        static void Buy()
        {
            Assert.True(Game.Press("candyContainerButton") && Game.Press("candyProduct1"));
            Assert.True(Game.Press("answer" + RightAnswer()));
            Assert.True(Game.Press("acceptButton"));
        }

        internal static int RightAnswer()
        {
            int[] terms = Text("questionLabel").Split(' ').Where(t => char.IsDigit(t[0])).Select(int.Parse).ToArray();
            return Enumerable.Range(0, 4).Single(i => Text("answerLabels" + i) == (terms[0] + terms[1]).ToString());
        }

        [Fact]
        public void ARedeemCodePaysOnceThenShowsItIsUsedAndAWrongCodeIsInvalid()
        {
            Home();
            AppManager.showRedeemAnnounceScreen = true;
            Restart();
            Do("press redeemAnnounceRedeemButton", "type inputField giraffe", "press confirmButton");
            Assert.Equal(("+" + Pref("Candy"), "+" + Pref("IceCreamCones"), 1), (Text("candyText"), Text("conesText"), Pref("GIRAFFE")));
            Assert.True(Pref("Candy") > 0);

            int candy = Pref("Candy");
            Do("press redeemExitButton", "press redeemButton", "type inputField GIRAFFE", "press confirmButton");
            Assert.Equal(("Code already used...", candy), (Text("invalidText"), Pref("Candy")));
            Do("wait 2.1", "type inputField zebra", "press confirmButton");
            Assert.Equal("The code is invalid...", Text("invalidText"));
            Do("wait 2.1");
            Assert.False(Open("invalidText"));
        }

        [Fact]
        public void GdprIsAnsweredOnTheFirstRunAndTheOutOfCurrencyPopUpsOfferAnAdCandyAndTheShop()
        {
            Start("scn_master");
            Do("frames 2", "press gdprNoButton");
            Assert.Equal(("false", 6), (PlayerPrefs.GetString("GDPR"), UI.tutorialManager.GetCurrentTutorialStep()));

            Home(("SleepMeter", 10), ("Candy", 13));
            Do("press playMinigameButton", "press scn_minigame_match3", "press energyCandyButton");
            Assert.Equal((100, 10), (Pref("SleepMeter"), Pref("Candy")));
            PlayerPrefs.SetInt("SleepMeter", 10);
            Restart();
            Do("press playMinigameButton", "press scn_minigame_match3", "press energyAdButton");
            Assert.Equal((60, 1), (Pref("SleepMeter"), Pref("sleepAdCounter")));
            Do("press playminiGameScreenExitButton", "press wardrobeButton", "press costumeButton5", "press buyButton", "press outOfCandyShopButton");
            Assert.True(Open("candyShopScreen") && !Open("pre_ui_smooshyOutOfCandyPopUp"));
        }

        [Fact]
        public void LeavingSchedulesWhatTheMetersCallForAndALaunchFromOneIsReported()
        {
            Home(("SleepMeter", 10), ("HungerMeter", 30));
            Game.Quit();
            CrossPlatformNotification[] sent = NPBinding.NotificationService.ScheduledNotifications.Values.ToArray();
            Assert.Equal(new[] { "putToSleep", "food", "day3", "day7", "day14", "day28", "day30" }, sent.Select(n => n.UserInfo["typeOfNotification"].ToString().Split('-')[0]));

            Restart();
            Assert.Empty(NPBinding.NotificationService.ScheduledNotifications);
            NPBinding.NotificationService.LaunchWith(sent[1]);
            Assert.Equal(sent[1].UserInfo["typeOfNotification"], Analytics.SentEvents.Single(e => e.name == "notification_clicked").data["type"]);
        }

        [Fact]
        public void TheSettingsSwitchMusicAndNotificationsOffAndOnAndShowTheirState()
        {
            Home();
            AudioSource music = Game.Find("musicAS").GetComponent<AudioSource>();
            Do("press levelScreenButton", "press settingsButton", "press musicSwitch", "press notificationsSwitch");
            Assert.Equal(("Music Off", "Notifications Off", 0, 0, true), (Text("musicSwitchLabel"), Text("notificationsSwitchLabel"), Pref("musicOn"), Pref("notificationsOn"), music.mute));
            Game.Quit();
            Assert.Empty(NPBinding.NotificationService.ScheduledNotifications);
            Do("press musicSwitch");
            Assert.Equal(("Music On", 1, false), (Text("musicSwitchLabel"), Pref("musicOn"), music.mute));
        }

        [Fact]
        public void AClickOnALinkOpensItsAddress()
        {
            Home();
            Do("press levelScreenButton", "press settingsButton", "tap 0 1.5");
            Assert.NotEqual("https://www.smooshymushy.com/privacy", Application.lastOpenedURL);
            Do("tap 0 2.22");
            Assert.Equal("https://www.smooshymushy.com/privacy", Application.lastOpenedURL);
        }
    }
}
