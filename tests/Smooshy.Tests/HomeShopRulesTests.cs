using System;
using System.Linq;
using SmooshyHost;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

namespace Smooshy.Tests
{
    // The rules the shops' and rewards' jobs rest on: level thresholds and rewards, bestie unlocks by level and combo, the daily
    // challenge's streak, the daily ad quota, the parental lock's answer.
    public class HomeShopRulesTests : HomeWorld
    {
        // A level at the next level's threshold; the new level's cones and candy paid; none past 20.
        [Theory]
        [InlineData(1, 70, 4, 1, 74, 0, 0)]
        [InlineData(1, 70, 5, 2, 0, 10, 2)]
        [InlineData(20, 0, 60000, 20, 60000, 0, 0)]
        public void XpRaisesTheLevelAtItsThresholdAndPaysItsReward(int level, int xp, int gain, int newLevel, int newXp, int cones, int candy)
        {
            Home(("PlayerLevel", level), ("CurrentXP", xp));
            AppManager.instance.GetLevelManager().UpdateXP(gain);
            Game.Frames(1);
            Assert.Equal((newLevel, newXp, cones, candy), (Pref("PlayerLevel"), Pref("CurrentXP"), Pref("IceCreamCones"), Pref("Candy")));
            Assert.Equal(newLevel > level, Game.Find("levelScreen") != null);
        }

        // The new level pop-up's unlock buttons open the item: a smooshy in the shop, a costume in the wardrobe.
        [Theory]
        [InlineData(2, "itemContainers2", "selectedName", "Lolli Lamb")]
        [InlineData(6, "itemContainers2", "costumeNameLabel", "Pirate")]
        public void TheNewLevelsUnlockButtonsOpenTheirShopItem(int level, string button, string label, string item)
        {
            Home(("PlayerLevel", level));
            AppManager.instance.GetLevelManager().UpdateXP(AppManager.instance.GetLevelManager().GetLevelXP(level + 1));
            Do("wait 7", "press " + button);
            Assert.Equal(item, Text(label));
        }

        // A bestie unlocks at its level; a combo bestie once its besties are owned (a combo of combos through theirs).
        [Theory]
        [InlineData(3, 2, "", false)]
        [InlineData(3, 3, "", true)]
        [InlineData(7, 20, "6 8", false)]
        [InlineData(7, 1, "6 8 9", true)]
        [InlineData(17, 1, "12 19 16 2 11 3 18 20", false)]
        [InlineData(17, 1, "12 19 16 2 11 3 18 20 13", true)]
        public void TheShopShowsABestieLockedUntilItsLevelOrItsComboIsOwned(int bestie, int level, string owned, bool unlocked)
        {
            Home(owned.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(id => ("Bestie_" + id, (object)1)).Append(("PlayerLevel", level)).ToArray());
            Do("press smooshyShopButton", "press bestieShopItem" + bestie);
            Assert.Equal(!unlocked, Game.Find("selectedLock") != null);
        }

        // A locked item isn't sold; one short of its price opens the out-of-candy or out-of-cones pop-up instead (candy pays only for food).
        [Theory]
        [InlineData("bestieShopItem12", "Bestie_12", 30, 0, null)]
        [InlineData("smooshyShopItem0", "Smooshy_0", 74, 0, "pre_ui_smooshyOutOfCandyPopUp")]
        [InlineData("smooshyShopItem5", "Smooshy_5", 50, 399, "outOfConesPopUp")]
        public void TheSmooshyShopRefusesALockedItemAndOneShortOfItsPrice(string item, string key, int candy, int cones, string popUp)
        {
            Home(("PlayerLevel", 6), ("Candy", candy), ("IceCreamCones", cones));
            Do("press smooshyShopButton", "press " + item, "press normalSelectedBuyButton");
            Assert.Equal((0, candy, cones), (Pref(key), Pref("Candy"), Pref("IceCreamCones")));
            Assert.Equal(popUp, new[] { "pre_ui_smooshyOutOfCandyPopUp", "outOfConesPopUp", "payWithCandyInsteadPopUp" }.SingleOrDefault(name => Game.Find(name) != null));
        }

        // A day over: completed, the streak goes on, else back to 0; the new target grows with the streak, and so does the reward.
        [Theory]
        [InlineData(1, 0, 1, 15, 0)]
        [InlineData(1, 2, 3, 25, 1)]
        [InlineData(0, 3, 0, 10, 0)]
        public void ANewDaysChallengeCarriesTheStreakOnlyIfYesterdaysWasCompleted(int completed, int streak, int newStreak, int cones, int candy)
        {
            int yesterday = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400 - 3600;
            Home(("DailyChallenge_completed", completed), ("DailyChallenge_streak", streak), ("DailyChallenge_startTime", yesterday), ("DailyChallenge_reward", completed));
            DailyChallengeManager challenge = AppManager.instance.GetDailyChallengeManager();
            int id = challenge.GetID(), unit = challenge.GetChallengeScoreUnitValue(id), variation = challenge.GetChallengeScoreVariation(id);
            Assert.Equal((newStreak, 0, 0), (challenge.GetStreak(), Pref("DailyChallenge_completed"), Pref("DailyChallenge_reward")));
            Assert.InRange(challenge.GetScore() - challenge.GetChallengeBaseScore(id) - variation * newStreak * unit, -variation / 2 * unit - unit, variation / 2 * unit + unit);

            Do("press playMinigameButton");
            Assert.Equal(("Score " + challenge.GetScore() + " points in " + challenge.GetChallengeName(id), cones.ToString(), candy.ToString()),
                (Text("dailyChallengeDescription"), Text("dailyChallengeConesReward"), Text("dailyChallengeCandyReward")));
            challenge.CheckIfChallengeCompleted(id, challenge.GetScore());
            Do("frames 1", "press collectDailyRewardButton");
            Assert.Equal((cones, candy), (Pref("IceCreamCones"), Pref("Candy")));
        }

        // One gift and two sleep ads a day; the counters start again on another day.
        [Theory]
        [InlineData(0, 1, 0, true, true)]
        [InlineData(1, 2, 0, false, false)]
        [InlineData(1, 2, -1, true, true)]
        public void AdsKeepToTheirDailyQuota(int gifts, int sleepAds, int daysAgo, bool gift, bool sleepAd)
        {
            Home(("giftAdCounter", gifts), ("sleepAdCounter", sleepAds), ("dayOfWeek", DateTime.Now.AddDays(daysAgo).ToString("yyyy-MM-dd")), ("isSleeping", "isSleeping"), ("SleepMeter", 50));
            Assert.Equal(gift, Game.Find("gift").transform.GetChild(0).gameObject.activeSelf);
            Do("tap -1.1 -1.9");
            Assert.Equal(gift, Game.Find("videoForGiftPopUp") != null);
            if (gift)
                Do("frames 1", "press giftExitButton");
            Do("press sleepMeter");
            Assert.Equal(sleepAd, Game.Find("sleepAdButton") != null);
        }

        // Each of the three sums: its answer opens the agreement, any other sends back to the candy shop; both are reported.
        [Fact]
        public void TheParentalLockLetsOnlyTheRightSumThrough()
        {
            Home();
            UnityEngine.Random.InitState(2);
            Do("press candyContainerButton");
            var seen = new System.Collections.Generic.HashSet<string>();
            for (int round = 0; round < 40 && seen.Count < 3; round++)
            {
                Do("press candyProduct0");
                seen.Add(Text("questionLabel"));
                int right = HomeShopTests.RightAnswer();
                Do("press answer" + (right + 1) % 4);
                Assert.True(Game.Find("candyShopScreen") != null && Game.Find("parentalLockScreen") == null);
                Do("press candyProduct0");
                Do("press answer" + HomeShopTests.RightAnswer());
                Assert.True(Game.Find("parentalAgreementScreen") != null && Game.Find("parentalLockScreen") == null);
                Do("press parentalAgreementExitButton");
            }
            Assert.Equal(3, seen.Count);
            Assert.Equal(Analytics.SentEvents.Count(e => e.name == "shop_question_correct"), Analytics.SentEvents.Count(e => e.name == "shop_question_incorrect"));
        }
    }
}
