using SmooshyHost;
using UnityEngine;
using Xunit;

namespace Smooshy.Tests
{
    public class AppManagerTests : World
    {
        [Fact]
        public void FirstRunWritesTheStartingSaveAndKeepsItOnTheNext()
        {
            Start("scn_master");
            Game.Frames(3);

            Assert.NotNull(AppManager.instance.GetMeterManager());
            Assert.Equal("false", PlayerPrefs.GetString("TutorialCompleted"));
            Assert.Equal(0, PlayerPrefs.GetInt("Candy", -1));
            Assert.Equal(0, PlayerPrefs.GetInt("IceCreamCones", -1));
            Assert.Equal(1, PlayerPrefs.GetInt("musicOn"));
            Assert.Equal(1, PlayerPrefs.GetInt("notificationsOn"));
            Assert.Equal(20, PlayerPrefs.GetInt("SleepMeter"));
            Assert.Equal(30, PlayerPrefs.GetInt("HungerMeter"));
            Assert.Equal("notSleeping", PlayerPrefs.GetString("isSleeping"));
            Assert.True(PlayerPrefs.HasKey("DailyChallenge_ID"));

            PlayerPrefs.SetInt("Candy", 7);
            Start("scn_master");
            Assert.Equal(7, PlayerPrefs.GetInt("Candy"));
            Assert.Equal("false", PlayerPrefs.GetString("TutorialCompleted"));
        }
    }
}
