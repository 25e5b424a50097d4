using System.Collections.Generic;
using System.Linq;
using SmooshyHost;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Smooshy.Tests
{
    // Mushy Jump, Donut Hop, Squish-a-Smooshy, Taco Toss, Piano and Mushy Maze, each played from its start to its end.
    public class MinigamesTests : MinigamesWorld
    {
        [Fact]
        public void MushyJumpClimbsUntilThePlayerFallsOffThenReplays()
        {
            Play("scn_minigame_mushy-jump", 1);
            GameObject player = Game.Find("Player");
            Game.Tap(Vector3.zero);
            Assert.Null(Game.Find("textTapToStart"));
            Game.Wait(1f);
            Game.Hold("rightButton", true);
            Game.Frames(6);
            Game.Hold("rightButton", false);
            Assert.True(WaitFor("miniGameCompleteScreen", 20f));

            int score = int.Parse(Text("scoreText"));
            Assert.True(score > 0);
            Assert.Equal(score, PlayerPrefs.GetInt("HighScoreMushyJump"));
            Assert.Equal(new Vector3(0f, -2.5f, 0f), player.transform.position);
            Assert.Equal(0f, Camera.main.transform.position.y);

            Assert.True(Game.Press("replayButton"));
            Assert.Null(Game.Find("miniGameCompleteScreen"));
            Assert.Equal("Tap to start", Text("textTapToStart"));
            Game.Tap(Vector3.zero);
            Game.Wait(0.2f);
            Assert.True(player.transform.position.y < -2.5f);
        }

        [Fact]
        public void DonutHopJumpsFromPlanetToPlanet()
        {
            Play("scn_minigame_donut-hop", 1);
            Transform player = Game.Find("player").transform;
            Game.Wait(1f);
            Assert.Equal("planet1", player.parent.name);

            Game.Tap(Vector3.zero);
            Assert.Null(player.parent);
            Game.Wait(1.5f);
            Assert.Equal("planet2", player.parent.name);

            Game.Tap(Vector3.zero);
            Game.Wait(1.5f);
            Assert.Equal("planet1", player.parent.name);
            Assert.All(Active<DonutHopPlanet>(), p => Assert.Equal(1f, p.transform.forward.z, 3));
        }

        [Fact]
        public void SquishASmooshyEndsWhenTheTimeRunsOutThenReplays()
        {
            Play("scn_minigame_squish-a-smooshy", 1);
            Game.Tap(Vector3.zero);
            Assert.Equal("1", Text("levelText"));
            Assert.Equal("4", Text("remainingText"));
            Assert.Equal(1, Squish(false, 1));
            Assert.Equal("3", Text("remainingText"));
            Assert.True(WaitFor("miniGameCompleteScreen", 21f));

            Assert.Equal("Game Over \n 1", Text("finalScoreText"));
            Assert.Equal("1", Text("scoreText"));
            Assert.Empty(Active<SquishASmooshyGameMole>());

            Assert.True(Game.Press("replayButton"));
            Assert.Equal("Tap to start", Text("instText"));
            Assert.Null(Game.Find("finalScoreText"));
            Game.Tap(Vector3.zero);
            Assert.Equal("4", Text("remainingText"));
            Assert.Equal("20", Text("timeLeftText"));
        }

        [Fact]
        public void TacoTossScoresInTheBasketAndEndsWhenTheLastTacoMisses()
        {
            Play("scn_minigame_taco-toss", 1);
            Game.Tap(new Vector3(0f, 2f, 0f));
            Assert.Equal("2", Text("tacosText"));

            Toss(true);
            Assert.Equal("1", Text("currentScoreText"));
            Assert.Equal("2", Text("tacosText"));
            for (int i = 0; i < 3; i++)
                Toss(false);
            Assert.Equal("0", Text("tacosText"));
            Assert.NotNull(Game.Find("keepPlayingScreen"));
            Assert.True(WaitFor("miniGameCompleteScreen", 5f));
            Assert.Equal("1", Text("scoreText"));
            Assert.Equal("1", Text("rewardText"));
            Assert.Equal(1, PlayerPrefs.GetInt("IceCreamCones"));
        }

        [Fact]
        public void PianoEndsWhenATileReachesTheLavaThenReplays()
        {
            Play("scn_minigame_piano", 1);
            Assert.Equal("Tap to start", Text("tapToStartText"));
            for (int i = 0; i < 3; i++)
                Game.Tap(LowestTile().transform.position);
            Assert.Null(Game.Find("tapToStartText"));
            Assert.Equal("30", Text("currentScoreText"));

            Assert.True(WaitFor("splash1", 6f));
            Assert.True(WaitFor("keepPlayingScreen", 2.5f));
            Assert.True(WaitFor("miniGameCompleteScreen", 5f));
            Assert.Equal("30", Text("scoreText"));
            Assert.Equal(30, PlayerPrefs.GetInt("HighScorePiano"));

            Assert.True(Game.Press("replayButton"));
            Assert.Equal("Tap to start", Text("tapToStartText"));
            Assert.Equal("0", Text("currentScoreText"));
            Assert.Equal(7, Active<PianoGamePiece>().Count);
        }

        [Fact]
        public void MushyMazeIsPlacedOnAPlaneAndTheBallRollsToTheObjective()
        {
            Play("scn_minigame_mushy-maze", 1);
            Assert.Null(Game.Find("maze"));
            Game.Aim(new Vector3(0.5f, 0.6f, -0.5f), new Vector3(0.5f, 0f, 0.3f));
            Assert.True(Game.Plane(new Vector3(0.5f, 0f, 0.3f), new Vector2(2f, 2f)));
            Assert.NotNull(Game.Find("maze"));
            Assert.Equal(0.5f, Game.Find("mazeWorld").transform.position.x, 3);
            Assert.True(Game.Press("playButton"));
            Assert.Null(Game.Find("ARPlane"));
            Game.Tap(Vector3.zero);

            Transform objective = Active<MushyMazeObjective>().Single().transform;
            Transform spawn = objective.parent;
            Game.Aim(new Vector3(0.5f, 0.6f, -0.5f), objective.position);
            Game.Wait(1.5f);
            Assert.Equal("1", Text("scoreText"));
            Assert.NotEqual(spawn, objective.parent);

            Assert.True(Game.Press("resetButton"));
            Assert.NotNull(Game.Find("ARPlane"));
            Assert.True(Game.Press("backButton"));
            Assert.Equal("scn_master", SceneManager.GetActiveScene().name);
            Assert.Empty(GameObject.FindGameObjectsWithTag("ARPlane"));
        }
    }

    public abstract class MinigamesWorld : World
    {
        // A game scene loaded after scn_master, with energy enough to replay and a seeded Random.
        protected void Play(string scene, int seed)
        {
            Start("scn_master");
            PlayerPrefs.SetInt("SleepMeter", 80);
            UnityEngine.Random.InitState(seed);
            Game.Load(scene);
            Game.Frames(1);
        }

        protected static List<T> Active<T>() where T : Component
        {
            return Engine.AllGameObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<T>()).Where(c => c != null).ToList();
        }

        protected static bool WaitFor(string name, float seconds)
        {
            for (float t = 0f; t < seconds && Game.Find(name) == null; t += 0.1f)
                Game.Wait(0.1f);
            return Game.Find(name) != null;
        }

        // Taps the moles (smooshies or baddies) as they show, each at its row's size, up to count of them; returns how many were tapped.
        protected static int Squish(bool baddies, int count)
        {
            int tapped = 0;
            for (int frame = 0; frame < 1200 && tapped < count; frame++)
            {
                SquishASmooshyGameMole mole = Active<SquishASmooshyGameMole>().FirstOrDefault(m => m.IsActive() && m.IsBaddy() == baddies);
                if (mole == null)
                {
                    Game.Frames(1);
                    continue;
                }
                Assert.Equal((baddies ? .3f : .25f) * new[] { .625f / .95f, 1f, .75f / .95f }[mole.position.sortingLayer - 1], mole.transform.lossyScale.x, 3);
                Game.Tap(mole.transform.position);
                tapped++;
            }
            return tapped;
        }

        // Swipes the taco up into the basket, aiming against the wind the meter shows, or wide of it.
        protected static void Toss(bool aimAtBasket)
        {
            float wind = float.Parse(Game.Find("windMeterTxt").GetComponent<TMP_Text>().text) / 10f;
            if (Game.Find("windMeterImg").transform.eulerAngles.z < 180f)
                wind = -wind;
            double angle = aimAtBasket ? System.Math.Acos(-0.033 * wind) : 0.5;
            Vector3 taco = new Vector3(0f, -3f, 0f);
            Game.Drag(taco, taco + 2f * new Vector3((float)System.Math.Cos(angle), (float)System.Math.Sin(angle), 0f));
            for (int i = 0; i < 60 && Game.Find("keepPlayingScreen") == null && Active<TacoTossGameTaco>().Any(t => !t.IsKinematic()); i++)
                Game.Wait(0.1f);
        }

        protected static PianoGamePiece LowestTile()
        {
            return Active<PianoGamePiece>().Where(p => p.IsClickable()).OrderBy(p => p.transform.position.y).First();
        }
    }
}
