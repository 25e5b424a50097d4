using System.Linq;
using SmooshyHost;
using UnityEngine;
using Xunit;

namespace Smooshy.Tests
{
    // One round of each game, from "tap to start" to the game-over screen, then replay.
    public class RoundGamesTests : RoundWorld
    {
        [Fact]
        public void FlappyScoresThePipesPassedAndDiesOnAPipe()
        {
            Open("scn_minigame_flappy-smooshy");
            Game.Tap(Vector3.zero);
            FlappyGameSmooshy smooshy = The<FlappyGameSmooshy>();
            for (int frame = 0; frame < 1200 && smooshy.isAlive; frame++)
            {
                Transform next = Object.FindObjectsOfType<FlappyGameObstacle>().Select(o => o.transform)
                    .Where(o => o.position.x > smooshy.transform.position.x - 0.9f).OrderBy(o => o.position.x).First();
                Transform[] pipes = next.Cast<Transform>().Where(p => p.gameObject.activeSelf).ToArray();
                float gapTop = pipes[0].position.y - 3.5f, gapBottom = pipes[1].position.y + 3.5f;
                float aim = Text("currentScoreText") == "0" ? (gapTop + gapBottom) / 2f - 0.4f : gapBottom > -3.5f ? gapBottom - 0.5f : gapTop + 0.5f;
                if (smooshy.transform.position.y < aim)
                    Game.Tap(Vector3.zero);
                else
                    Game.Frames(1);
            }

            Assert.False(smooshy.isAlive);
            Assert.InRange(smooshy.transform.position.y, -4.5f, 4.5f);
            Assert.Equal("1", Text("currentScoreText"));
            EndRound();
            Assert.Equal(1, PlayerPrefs.GetInt("HighScoreFlappySmooshy"));
            Assert.Equal(1, PlayerPrefs.GetInt("IceCreamCones"));
            Replay();
            Assert.True(Shown("instText"));
        }

        [Fact]
        public void TowerKeepsTheOverlapOfEachDropAndEndsOnAMiss()
        {
            Open("scn_minigame_bestie-tower");
            Game.Tap(Vector3.zero);
            DropAt(0f);
            DropAt(1f);
            SpriteRenderer[] tower = Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.name == "bigDuderino").ToArray();
            Assert.Equal(2, tower.Length);
            Assert.Equal(0f, tower[0].transform.position.x);
            Assert.Equal(1f, tower[1].bounds.size.x, 1);
            Assert.Equal(0.5f, tower[1].transform.position.x, 1);
            Assert.NotNull(GameObject.Find("smallDuderino"));
            DropAt(-1f);

            Assert.Equal(2, Object.FindObjectsOfType<SpriteRenderer>().Count(r => r.name == "bigDuderino"));
            EndRound();
            Assert.Equal("2", Text("scoreText"));
            Assert.Equal(2, PlayerPrefs.GetInt("HighScoreMushyTower"));
            Assert.Equal(1, PlayerPrefs.GetInt("IceCreamCones"));
            Replay();
            Assert.True(Shown("instText"));
            Assert.DoesNotContain(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "bigDuderino");
        }

        private static void DropAt(float x)
        {
            Until(() => Mathf.Abs(Object.FindObjectsOfType<TowerGamePiece>().Single(p => p.BeingShown()).transform.position.x - x) < 0.02f, 5f);
            Game.Tap(Vector3.zero);
        }

        [Fact]
        public void Match3EndsWhenTheMovesRunOut()
        {
            Open("scn_minigame_match3");
            Game.Tap(Vector3.zero);
            Game.Wait(0.5f);
            for (int move = 15; move > 0; move--)
            {
                Assert.Equal(move.ToString(), Text("movesCountText"));
                Vector3 from = Object.FindObjectsOfType<Match3Piece>().Single(p => p.IsInPlay() && p.column == 3 && p.row == 3).transform.position;
                Game.Drag(from, from + Vector3.right * 0.5f);
                Game.Wait(1.5f);
            }

            Assert.Equal("0", Text("movesCountText"));
            EndRound();
            Assert.Equal(int.Parse(Text("currentScoreText")), PlayerPrefs.GetInt("HighScoreMatch3"));
            Replay();
            Assert.Equal("15", Text("movesCountText"));
        }

        [Fact]
        public void MemoryPairsScoreAClearedBoardGrowsAndMissesUseUpTheChances()
        {
            Open("scn_minigame_memory");
            Game.Tap(Vector3.zero);
            foreach (var pair in Cards().GroupBy(c => c.cardType).ToArray())
                foreach (MemoryGameCard card in pair)
                    Game.Tap(card.transform.position);
            Assert.Equal("2", Text("currentScoreText"));
            Until(() => Cards().Length == 6, 3f);
            Assert.Equal("4", Text("chancesLeftText"));

            for (int miss = 0; miss < 4; miss++)
            {
                MemoryGameCard[] cards = Cards();
                Game.Tap(cards[0].transform.position);
                Game.Tap(cards.First(c => c.cardType != cards[0].cardType).transform.position);
                Game.Wait(1f);
            }
            Assert.Equal("0", Text("chancesLeftText"));
            EndRound();
            Assert.Equal(2, PlayerPrefs.GetInt("HighScoreMemoryMushy"));
            Assert.Equal(2, PlayerPrefs.GetInt("IceCreamCones"));
            Replay();
            Assert.True(Shown("instText"));
        }

        internal static MemoryGameCard[] Cards() => Object.FindObjectsOfType<MemoryGameCard>().Where(c => c.IsInPlay()).ToArray();

        [Fact]
        public void BubblesPreviewBouncesOffAWallAndTheRoundEndsAfterTheLastShot()
        {
            Open("scn_minigame_bubbles");
            Game.Wait(0.2f);
            Vector3 shooter = GameObject.Find("shooter").transform.position;
            Input.SetPointer(Camera.main.WorldToScreenPoint(shooter + new Vector3(-1f, -0.6f)), true);
            Game.Frames(2);
            float[] Dots() => Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite != null && r.sprite.name == "dot" && r.gameObject.activeInHierarchy)
                .Select(r => r.transform.position.x).ToArray();
            float[] dots = Dots();
            Assert.InRange(dots.Max(), 2f, 2.6f);
            Assert.True(dots.Last() < dots.Max() - 0.5f);

            for (int shot = 0; shot < 16; shot++)
            {
                Assert.Equal("Left: " + Mathf.Max(0, 15 - shot), Text("movesText"));
                Game.Drag(shooter + Vector3.down * 0.5f, shooter + new Vector3(shot % 5 * 0.4f - 0.8f, -1f));
                Assert.Empty(Dots());
                Game.Wait(1f);
            }
            Until(() => Shown("miniGameCompleteScreen"), 2f);
            Assert.Equal(1, PlayerPrefs.GetInt("HighScoreBubbles"));
            Replay();
            Assert.Equal("Left: 15", Text("movesText"));
            Game.Wait(0.2f);
            Game.Drag(shooter + Vector3.down * 0.5f, shooter + Vector3.down);
            Game.Wait(1f);
            Assert.Equal("Left: 14", Text("movesText"));
        }
    }
}
