using SmooshyHost;
using UnityEngine;
using Xunit;

namespace Smooshy.Tests
{
    // The rules the home's jobs rest on: the meters' catch-up for the time closed, the pet's state choice, buying short of currency.
    public class HomeRulesTests : HomeWorld
    {
        // An hour closed asleep: hunger, happiness and the bestie fall; energy refills (not above 100, with XP).
        [Fact]
        public void AnHourClosedIsCaughtUpOnTheNextStart()
        {
            Home(("isSleeping", "isSleeping"), ("SleepMeter", 50), ("HungerMeter", 50), ("HappyMeter", 10), ("BestieMeter", 80));
            PlayerPrefs.SetInt("LastTimePlayed", (int)AppManager.instance.GetTimeManager().GetCurrentTime() - 3600);
            Restart();

            Assert.Equal(100, Pref("SleepMeter"));
            Assert.Equal(50, Pref("CurrentXP"));
            Assert.Equal(30, Pref("HungerMeter"));
            Assert.Equal(0, Pref("HappyMeter"));
            Assert.Equal(20, Pref("BestieMeter"));
        }

        // Asleep first; then tired, hungry, unhappy in that order; the pet sits in the kitchen, bedroom and living room, stands with the bestie.
        [Theory]
        [InlineData("isSleeping", 10, 10, "bestieMeter", SmooshyState.Sleeping)]
        [InlineData("notSleeping", 10, 10, "hungerMeter", SmooshyState.TiredSit)]
        [InlineData("notSleeping", 10, 50, "bestieMeter", SmooshyState.Tired)]
        [InlineData("notSleeping", 50, 10, "sleepMeter", SmooshyState.HungrySit)]
        [InlineData("notSleeping", 50, 10, "bestieMeter", SmooshyState.Hungry)]
        [InlineData("notSleeping", 50, 50, "happyMeter", SmooshyState.UnhappySit)]
        [InlineData("notSleeping", 50, 50, "bestieMeter", SmooshyState.UnhappyLoop)]
        [InlineData("notSleeping", 50, 50, "sleepMeter", SmooshyState.IdleSit)]
        public void ThePetsStateFollowsTheMetersAndTheRoom(string sleeping, int energy, int hunger, string room, SmooshyState expected)
        {
            Home(("isSleeping", sleeping), ("SleepMeter", energy), ("HungerMeter", hunger), ("HappyMeter", expected == SmooshyState.IdleSit ? 50 : 10));
            Do("press " + room, "wait 1.5");
            Assert.Equal(expected, Pet.state);
        }

        // Short of cones: candy makes up for them (5 cones a candy) if there is enough, else the out-of-cones pop-up asks for candy.
        [Fact]
        public void FoodShortOfConesIsPaidWithCandyOrAsksForIt()
        {
            Home(("IceCreamCones", 2), ("Candy", 3));
            Do("press hungerMeter", "press foodShopButton", "press foodItem0");
            Assert.Equal(("2", "6"), (Text("candyCost"), Text("missingCones")));
            Do("press payWithCandyButton");
            Assert.Equal((1, 0, 1), (Pref("Candy"), Pref("IceCreamCones"), Pref("Food_0")));

            Do("press foodItem0");
            Assert.Null(Game.Find("payWithCandyInsteadPopUp"));
            Assert.Equal("2", Text("outOfConesCandyRequired"));
            Do("press outOfConesShopButton");
            Assert.NotNull(Game.Find("candyShopScreen"));
            Assert.Equal((1, 0, 1), (Pref("Candy"), Pref("IceCreamCones"), Pref("Food_0")));
        }

        // Short of candy: the out-of-candy pop-up, and on closing it the candy sale once (nothing bought yet).
        [Fact]
        public void FoodShortOfCandyShowsTheOutOfCandyPopUpThenTheSale()
        {
            Home(("Candy", 2));
            Do("press hungerMeter", "press foodShopButton", "press foodItem3", "press outOfCandyExitButton");
            Assert.NotNull(Game.Find("discountPopUp"));
            Do("press discountExitButton", "press foodItem3", "press outOfCandyExitButton");
            Assert.Null(Game.Find("discountPopUp"));
            Assert.Equal((2, 0), (Pref("Candy"), Pref("Food_3")));
        }
    }
}
