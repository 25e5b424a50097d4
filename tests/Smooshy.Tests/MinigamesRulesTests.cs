using System.Linq;
using SmooshyHost;
using UnityEngine;
using Xunit;

namespace Smooshy.Tests
{
    // The rules Mushy Jump, Squish-a-Smooshy and Piano rest on.
    public class MinigamesRulesTests : MinigamesWorld
    {
        [Fact]
        public void MushyJumpPlatformsGetSparserAndTrickierWithHeight()
        {
            Play("scn_minigame_mushy-jump", 1);
            Game.Frames(30);
            Assert.All(Active<MushyJumpPlatform>(), p => Assert.StartsWith("platform", Sprite(p)));

            Camera.main.transform.position = new Vector3(0f, 130f, -10f);
            Game.Frames(200);
            float[] heights = Active<MushyJumpPlatform>().Where(p => p.name != "startPlatform").Select(p => p.transform.position.y).OrderBy(y => y).ToArray();
            Assert.Equal(20, heights.Length);
            Assert.DoesNotContain(Active<MushyJumpPlatform>(), p => p.name != "startPlatform" && Sprite(p).StartsWith("platform"));
            for (int i = 1; i < heights.Length; i++)
                Assert.InRange(heights[i] - heights[i - 1], 1.599f, 1.801f);
        }

        [Fact]
        public void MushyJumpEnemyEndsTheRoundUnlessTheShieldIsUp()
        {
            Play("scn_minigame_mushy-jump", 2);
            GameObject player = Game.Find("Player");
            Game.Tap(Vector3.zero);
            MushyJumpPowerUp powerUp = Active<MushyJumpPowerUp>().Single();
            Assert.Equal("shield", Sprite(powerUp));
            Touch(player, powerUp);
            Assert.NotNull(Game.Find("shieldSprite"));
            MushyJumpEnemy enemy = Active<MushyJumpEnemy>().Single();
            Touch(player, enemy);
            Assert.Equal(-100f, enemy.transform.position.y);
            Assert.Null(Game.Find("miniGameCompleteScreen"));

            player.transform.position = new Vector3(0f, Camera.main.transform.position.y - 5f, 0f);
            Game.Frames(1);
            Assert.NotNull(Game.Find("miniGameCompleteScreen"));
            Assert.Null(Game.Find("shieldSprite"));

            Assert.True(Game.Press("replayButton"));
            Game.Tap(Vector3.zero);
            Touch(player, Active<MushyJumpEnemy>().Single());
            Assert.NotNull(Game.Find("miniGameCompleteScreen"));
            Assert.Equal(new Vector3(0f, -2.5f, 0f), player.transform.position);
            Game.Wait(1f);
            Assert.Equal(new Vector3(0f, -2.5f, 0f), player.transform.position);
        }

        [Fact]
        public void SquishLevelTargetGrowsByTwoEachLevelAndABaddyAddsTwo()
        {
            Play("scn_minigame_squish-a-smooshy", 1);
            Game.Tap(Vector3.zero);
            Assert.Equal(4, Squish(false, 4));
            Assert.Equal("Well done!", Text("finalScoreText"));
            Assert.Empty(Active<SquishASmooshyGameMole>());

            Game.Wait(2f);
            Assert.Equal("2", Text("levelText"));
            Assert.Equal("6", Text("remainingText"));
            Assert.Equal(1, Squish(true, 1));
            Assert.Equal("8", Text("remainingText"));
        }

        [Fact]
        public void PianoSpeedsUpWithEachTileAndGivesAConeEverySeventh()
        {
            Play("scn_minigame_piano", 1);
            Game.Tap(LowestTile().transform.position);
            Assert.Equal(2.775f, Fall(), 2);
            for (int i = 0; i < 6; i++)
                Game.Tap(LowestTile().transform.position);
            Assert.Equal("70", Text("currentScoreText"));
            Assert.Equal("1", Text("currentConesText"));
            Assert.Equal(2.925f, Fall(), 2);
        }

        [Fact]
        public void PianoWrongTapEndsTheRoundAndKeepPlayingGoesOn()
        {
            Play("scn_minigame_piano", 1);
            Game.Tap(LowestTile().transform.position);
            Vector3 beside = LowestTile().transform.position;
            beside.x += beside.x < 0f ? 1.4f : -1.4f;
            Game.Tap(beside);
            Assert.NotNull(Game.Find("mistakeGO"));
            Assert.Contains("splashOnScreenAS [audio]: splashOnScreen", Game.Show());
            Assert.Equal(0f, Fall(), 3);
            Assert.True(WaitFor("keepPlayingScreen", 2.1f));

            Assert.True(Game.Press("keepPlayingButton"));
            Assert.Null(Game.Find("mistakeGO"));
            Assert.Equal("10", Text("currentScoreText"));
            Assert.True(Fall() > 2f);
        }

        private static string Sprite(Component c)
        {
            return c.GetComponent<SpriteRenderer>().sprite.name;
        }

        private static void Touch(GameObject player, Component thing)
        {
            player.transform.position = thing.transform.position;
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Game.Frames(1);
        }

        // How far (in the tiles' own units) the highest tile falls in a second.
        private static float Fall()
        {
            Transform tile = Active<PianoGamePiece>().Where(p => p.IsClickable()).OrderBy(p => p.transform.position.y).Last().transform;
            float y = tile.localPosition.y;
            Game.Frames(60);
            return y - tile.localPosition.y;
        }
    }
}
