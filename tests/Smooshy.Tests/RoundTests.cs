using System;
using System.Linq;
using SmooshyHost;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Smooshy.Tests
{
    // What the minigame tests share: open a game after scn_master, find its objects and texts, end and replay a round.
    public abstract class RoundWorld : World
    {
        protected void Open(string scene, int seed = 1)
        {
            Start("scn_master");
            UnityEngine.Random.InitState(seed);
            Game.Load(scene);
            Game.Frames(2);
        }

        protected static T The<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

        protected static bool Shown(string name) => Game.Find(name) != null;

        protected static void Until(Func<bool> done, float seconds)
        {
            for (int frame = 0; frame < seconds * 60f && !done(); frame++)
                Game.Frames(1);
            Assert.True(done());
        }

        // The keep-playing offer runs out (3 seconds) and the game-over screen shows.
        protected static void EndRound()
        {
            Until(() => Shown("keepPlayingScreen"), 2f);
            Until(() => Shown("miniGameCompleteScreen"), 5f);
        }

        protected static void Replay()
        {
            PlayerPrefs.SetInt("SleepMeter", 80);
            Assert.True(Game.Press("replayButton"));
            Assert.False(Shown("miniGameCompleteScreen"));
        }
    }

    // The round every game shares: keep playing for an ad, replay without energy, doubled cones, quitting.
    public class RoundTests : RoundWorld
    {
        // Mushy Tower: a drop that keeps 1/4 of the block, then a miss.
        private static void PlayTowerToAMiss()
        {
            Game.Tap(Vector3.zero);
            TowerDrop(1.5f);
            TowerDrop(-1.5f);
            Until(() => Shown("keepPlayingScreen"), 2f);
        }

        private static void TowerDrop(float x)
        {
            Until(() => Mathf.Abs(UnityEngine.Object.FindObjectsOfType<TowerGamePiece>().Single(p => p.BeingShown()).transform.position.x - x) < 0.02f, 5f);
            Game.Tap(Vector3.zero);
        }

        [Fact]
        public void KeepPlayingWatchesAnAdAndTheRoundGoesOnUntilTheOfferIsTurnedDown()
        {
            Open("scn_minigame_bestie-tower");
            PlayTowerToAMiss();
            Assert.False(Shown("closeButton"));
            Assert.Equal("1", Text("scoreText"));

            Assert.True(Game.Press("keepPlayingButton"));
            Assert.False(Shown("keepPlayingScreen"));
            Assert.True(Shown("closeButton"));
            Assert.Equal("2", Text("currentScoreText"));
            Game.Wait(3f);
            Assert.False(Shown("miniGameCompleteScreen"));

            TowerDrop(-1.5f);
            Until(() => Shown("keepPlayingScreen"), 2f);
            Assert.True(Game.Press("noThanksButton"));
            Assert.True(Shown("miniGameCompleteScreen"));
            Assert.Equal(2, PlayerPrefs.GetInt("HighScoreMushyTower"));
        }

        [Fact]
        public void GameOverPaysAndChecksTheChallengeThenDoublesConesForAnAdAndReplaysOnlyWithEnergy()
        {
            Open("scn_minigame_bestie-tower");
            PlayerPrefs.SetInt("DailyChallenge_ID", 1);
            PlayerPrefs.SetInt("DailyChallenge_score", 1);
            PlayTowerToAMiss();
            Until(() => Shown("miniGameCompleteScreen"), 5f);
            Game.Frames(1);
            Assert.Equal(1, PlayerPrefs.GetInt("IceCreamCones"));
            Assert.Equal(2, PlayerPrefs.GetInt("CurrentXP"));
            Assert.Equal(1, PlayerPrefs.GetInt("DailyChallenge_completed"));
            Assert.False(Shown("leaderboardButton"));

            Assert.True(Game.Press("adButton"));
            Assert.Equal(2, PlayerPrefs.GetInt("IceCreamCones"));
            Assert.Equal("2", Text("rewardText"));
            Assert.False(Shown("adButton"));

            Assert.Equal(20, PlayerPrefs.GetInt("SleepMeter"));
            Assert.True(Game.Press("replayButton"));
            Assert.True(Shown("miniGameCompleteScreen"));
            Assert.True(Game.Press("watchAdForEnergyButton"));
            Assert.Equal(70, PlayerPrefs.GetInt("SleepMeter"));
            Assert.False(Shown("cantPlayAdScreen"));
            Assert.False(Shown("miniGameCompleteScreen"));
            Assert.True(Shown("instText"));
        }

        // Starts run before the first frame's input, so a tap straight after the scene loads starts the round.
        [Fact]
        public void ATapOnTheFirstFrameOfALoadedGameStartsTheRound()
        {
            Start("scn_master");
            SceneManager.LoadScene("scn_minigame_bestie-tower");
            Game.Frames(1);
            Game.Tap(Vector3.zero);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<TowerGamePiece>(), p => p.BeingShown());
        }

        [Fact]
        public void QuittingGoesBackToTheHomeScene()
        {
            Open("scn_minigame_memory");
            Assert.True(Game.Press("closeButton"));
            Assert.True(Game.Press("cancelQuitButton"));
            Assert.False(Shown("quitScreen"));
            Assert.True(Game.Press("closeButton"));
            Assert.True(Game.Press("confirmQuitButton"));
            Game.Frames(1);
            Assert.Equal("scn_master", SceneManager.GetActiveScene().name);
            Assert.Null(The<MemoryGameController>());
        }
    }
}
