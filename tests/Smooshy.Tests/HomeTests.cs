using System;
using System.IO;
using System.Linq;
using SmooshyHost;
using TMPro;
using UnityEngine;
using Xunit;

namespace Smooshy.Tests
{
    // The home scene as the host builds it, played through the host's commands.
    public abstract class HomeWorld : World
    {
        // A saved game past the tutorial, with these PlayerPrefs, started afresh.
        protected void Home(params (string key, object value)[] prefs)
        {
            Start("scn_master");
            PlayerPrefs.SetString("TutorialCompleted", "true");
            foreach (var (key, value) in prefs)
            {
                if (value is int number) PlayerPrefs.SetInt(key, number);
                else PlayerPrefs.SetString(key, (string)value);
            }
            Restart();
        }

        protected void Restart()
        {
            Game.Start(save, "scn_master");
            Game.Frames(2);
            Game.Press("playminiGameScreenExitButton"); // a session opens on the daily challenge
        }

        // Host commands, as a player types them; each must find what it acts on.
        protected void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                StringWriter output = new StringWriter();
                Commands.Execute(command, output);
                Assert.DoesNotContain("no active", output.ToString());
            }
        }

        // A long wait in one-second frames (the meters tick every 24 to 180 seconds).
        protected static void WaitLong(float seconds)
        {
            Engine.FrameTime = 1f;
            try { Game.Wait(seconds); }
            finally { Engine.FrameTime = 1f / 60f; }
        }

        protected static UIManager UI => GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        protected static SmooshyMushy Pet => UI.smooshy.GetComponent<SmooshyMushy>();
        protected static int Pref(string key) => PlayerPrefs.GetInt(key);
    }

    public class HomeTests : HomeWorld
    {
        [Fact]
        public void FirstRunTutorialGoesFromTheLootBoxToCompleted()
        {
            Start("scn_master");
            Do("frames 2", "press gdprYesButton", "tap 0 -0.7", "wait 7");
            Assert.Equal("I'm hungry, lets go to the kitchen", Text("speechText"));
            Do("press hungerMeter", "wait 0.2", "press foodShopButton", "wait 0.2", "press foodItem0", "wait 0.2", "press exitButton", "wait 0.2",
                "drag 0 -2.2 0 -0.8", "wait 3", "press happyMeter", "wait 0.2");
            Assert.Equal("Squish me!", Text("speechText"));
            Do("drag 0 -0.3 0 -1.1", "wait 0.3", "drag 0 -0.3 0 -1.1", "wait 0.3", "drag 0 -0.3 0 -1.1", "wait 1.5",
                "press sleepMeter", "wait 0.2", "press lampButton", "wait 0.2", "press sleepCandyButton", "wait 0.2", "press confirmSleepSkipYesButton", "wait 8",
                "press newLevelCloseButton", "wait 0.2", "press lampButton", "wait 0.2", "press bestieMeter", "wait 0.2", "press discoButton", "wait 17",
                "press happyMeter", "wait 0.2", "press playMinigameButton", "wait 0.2");

            Assert.Equal("true", PlayerPrefs.GetString("TutorialCompleted"));
            Assert.Equal(27, UI.tutorialManager.GetCurrentTutorialStep());
            Assert.Equal(2, Pref("PlayerLevel"));
            Assert.Equal(45, Pref("HungerMeter"));
            Assert.Equal(100, Pref("SleepMeter"));
            Assert.True(UI.tutorialManager.tutorialPointers[13].activeSelf);
        }

        [Fact]
        public void PetSitsOrStandsByRoomReactsToATapAndSoundsThroughSmooshyManager()
        {
            Home();
            Assert.Equal(SmooshyState.IdleSit, Pet.state);

            Do("tap 0 -0.7");
            Assert.Equal(SmooshyState.Happy, Pet.state);
            Assert.Contains(Engine.AllGameObjects().Where(go => go.name == "aS").Select(go => go.GetComponent<AudioSource>()),
                voice => voice.isPlaying && voice.clip.name.StartsWith("happy"));

            Do("press bestieMeter", "wait 2.5");
            Assert.Equal(SmooshyState.Idle, Pet.state);
            Assert.Equal(UI.smooshyPositions[2].transform.position, Pet.transform.position);
            Do("press hungerMeter", "wait 0.1");
            Assert.Equal(SmooshyState.IdleSit, Pet.state);
        }

        [Fact]
        public void SquishingRaisesHappinessAndThePetStaysAtItsSpot()
        {
            Home(("HappyMeter", 50));
            Do("drag 0 -0.3 0 -1.1");
            Assert.Equal(53, Pref("HappyMeter"));
            Assert.Equal(UI.smooshyPositions[3].transform.position, Pet.transform.position);
        }

        [Fact]
        public void MetersFallWithTimeAndForTheTimeClosedAndTheHudShowsThem()
        {
            Home(("HungerMeter", 50), ("HappyMeter", 50));
            HungerMeter hud = Game.Find("hungerMeter").GetComponent<HungerMeter>();
            Assert.Equal("50%", hud.label.text);
            WaitLong(180);
            Game.Frames(1);
            Assert.Equal(49, Pref("HungerMeter"));
            Assert.Equal("49%", hud.label.text);

            Game.Quit();
            PlayerPrefs.SetInt("LastTimePlayed", Pref("LastTimePlayed") - 3600);
            Restart();
            Assert.Equal(29, Pref("HungerMeter"));
            Assert.Equal(0.29f, Game.Find("hungerMeter").GetComponent<HungerMeter>().slider.value, 3);
            Assert.Equal("20%", Game.Find("happyMeter").GetComponent<HappyMeter>().label.text);
        }

        [Fact]
        public void TimeInTheBackgroundIsTakenFromTheMetersWhenTheAppComesBack()
        {
            Home(("SleepMeter", 90));
            Game.Focus(false);
            int away = Pref("LastTimePlayed") - 52;
            PlayerPrefs.SetInt("LastTimePlayed", away);
            Game.Focus(true);
            Assert.Equal((88, true), (Pref("SleepMeter"), Pref("LastTimePlayed") >= away + 52));
        }

        [Fact]
        public void TheLampPutsThePetToSleepAndEnergyRefillsAlsoByAdAndCandy()
        {
            Home(("SleepMeter", 10), ("Candy", 5));
            Do("press sleepMeter", "press lampButton");
            Assert.Equal("isSleeping", PlayerPrefs.GetString("isSleeping"));
            WaitLong(54);
            Assert.Equal(11, Pref("SleepMeter"));
            Assert.Equal(1, Pref("CurrentXP"));

            Do("press sleepAdButton");
            Assert.Equal(61, Pref("SleepMeter"));
            Do("press sleepCandyButton", "press confirmSleepSkipYesButton");
            Assert.Equal(100, Pref("SleepMeter"));
            Assert.Equal(2, Pref("Candy"));

            Do("press lampButton", "wait 1.5");
            Assert.Equal("notSleeping", PlayerPrefs.GetString("isSleeping"));
            Assert.Equal(SmooshyState.IdleSit, Pet.state);
        }

        [Fact]
        public void FoodIsBoughtWithConesOrAnAdAndDraggedToTheMouthToBeEaten()
        {
            Home(("IceCreamCones", 10), ("HungerMeter", 40));
            Do("press hungerMeter", "press foodShopButton", "press arrowButtonRight");
            Assert.True(Game.Find("foodPages1") != null);
            Do("press arrowButtonLeft", "press foodItem0", "press foodItem1", "press exitButton");
            Assert.Equal(2, Pref("IceCreamCones"));
            Assert.Equal(1, Pref("Food_1"));
            Assert.Equal("1", Text("labelMiddle"));

            Do("drag 0 -2.2 0 -0.8", "wait 1");
            Assert.Equal(55, Pref("HungerMeter"));
            Assert.Equal(8, Pref("CurrentXP"));
            Assert.Equal(0, Pref("Food_0"));
            Assert.Equal(SmooshyState.EatSit, Pet.state);
        }

        [Fact]
        public void LabelsTakeTheirTextFontAndSizeFromTheLanguageAndSwitchBetweenTheTwo()
        {
            Home();
            TextMeshPro hunger = Game.Find("hungerMeterTitle").GetComponent<TextMeshPro>();
            Assert.Equal(("Hunger", "fontUS", 36f), (hunger.text, hunger.font.name, hunger.fontSize));
            Kit.Set(hunger.GetComponent<SetTextMeshPro>(), "enOffsetX", 0.5f);
            float x = hunger.transform.localPosition.x;

            Do("press levelScreenButton", "press settingsButton", "press nextLanguageButton");
            Assert.Equal(("おなか", "fontJP", 30f), (hunger.text, hunger.font.name, hunger.fontSize));
            Assert.Equal("設定", Text("settingsTitle"));
            AllLabelsHaveText();

            Do("press previousLanguageButton");
            Assert.Equal(("Hunger", "fontUS", "en-US"), (hunger.text, hunger.font.name, AppManager.language));
            AllLabelsHaveText();

            // The English offset is taken from where the label was placed, however often it is set
            Do("press nextLanguageButton", "press previousLanguageButton");
            Assert.Equal(x + 0.5f, hunger.transform.localPosition.x);
        }

        static void AllLabelsHaveText()
        {
            Assert.All(Engine.AllGameObjects().Select(go => go.GetComponent<SetTextMeshPro>()).Where(s => s != null),
                s => Assert.NotEmpty(s.GetComponent<TextMeshPro>().text));
        }
    }
}
