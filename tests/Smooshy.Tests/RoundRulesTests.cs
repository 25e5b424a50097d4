using System.Linq;
using SmooshyHost;
using UnityEngine;
using Xunit;

namespace Smooshy.Tests
{
    // The rules the games rest on: Match3's matches and special pieces, Memory's chances and boards, Bubbles' clusters and new lines.
    public class RoundRulesTests : RoundWorld
    {
        private static Match3Piece At(int column, int row) =>
            Object.FindObjectsOfType<Match3Piece>().Single(p => p.IsInPlay() && p.column == column && p.row == row);

        private static int Score() => int.Parse(Text("currentScoreText"));

        // Lays out the settled board with no two alike side by side (colours 0-3), then colour 4 on the cells given.
        private static void Paint(params (int, int)[] cells)
        {
            Match3Piece[] pieces = Object.FindObjectsOfType<Match3Piece>().Where(p => p.IsInPlay()).ToArray();
            Sprite[] plain = new Sprite[5];
            foreach (Match3Piece p in pieces.Where(p => p.pieceColor >= 0 && !p.IsSpecialPieceButNotStar()))
                plain[p.pieceColor] = p.sr.sprite;
            foreach (Match3Piece p in pieces.Where(p => p.pieceColor >= 0 && !p.IsSpecialPieceButNotStar()))
            {
                p.pieceColor = cells.Contains((p.column, p.row)) ? 4 : (p.column + 2 * p.row) % 4;
                p.sr.sprite = plain[p.pieceColor];
            }
        }

        // A drag to the neighbour; returns once the swap has been matched, before the cleared pieces are refilled.
        private static void Swipe(Match3Piece piece, Vector3 direction)
        {
            Game.Drag(piece.transform.position, piece.transform.position + direction * 0.5f);
            Game.Wait(0.25f);
        }

        // Until the board is full and still, and stays so once the controller has looked for matches.
        private static void Settle()
        {
            bool Still() => Object.FindObjectsOfType<Match3Piece>().Count(p => p.IsInPlay() && !p.hasToUpdatePosition) == 49;
            do
            {
                Until(Still, 5f);
                Game.Frames(2);
            }
            while (!Still());
        }

        private static void StartMatch3()
        {
            Game.Tap(Vector3.zero);
            Game.Wait(0.5f);
        }

        [Fact]
        public void Match3ClearsThreeInALineSwappedByTapsOrByADrag()
        {
            Open("scn_minigame_match3");
            StartMatch3();
            Paint((0, 0), (1, 0), (2, 1));
            Game.Tap(At(2, 1).transform.position);
            Game.Tap(At(2, 0).transform.position);
            Settle();
            Assert.Equal("14", Text("movesCountText"));
            int tapped = Score();
            Assert.True(tapped >= 30);

            Paint((4, 6), (5, 6), (6, 5));
            Swipe(At(6, 5), Vector3.up);
            Settle();
            Assert.Equal("13", Text("movesCountText"));
            Assert.True(Score() >= tapped + 30);
        }

        [Fact]
        public void Match3FourMakeALinePieceThatClearsItsColumnAndAnLMakesABomb()
        {
            Open("scn_minigame_match3");
            StartMatch3();
            Paint((0, 0), (1, 0), (3, 0), (2, 1));
            Swipe(At(2, 1), Vector3.down);
            Assert.True(At(2, 0).IsVer());
            Assert.Equal(4, At(2, 0).pieceColor);

            Settle();
            int before = Score();
            Paint((3, 0), (4, 1));
            Swipe(At(4, 1), Vector3.down);
            Settle();
            Assert.True(Score() >= before + 90);

            Paint((0, 3), (1, 3), (2, 4), (2, 5), (3, 3));
            Swipe(At(3, 3), Vector3.left);
            Assert.True(At(2, 3).IsBom());
        }

        [Fact]
        public void Match3FiveMakeAStarThatClearsTheColourItIsSwappedWith()
        {
            Open("scn_minigame_match3");
            StartMatch3();
            Paint((0, 0), (1, 0), (3, 0), (4, 0), (2, 1));
            Swipe(At(2, 1), Vector3.down);
            Match3Piece star = At(2, 0);
            Assert.True(star.IsStar());
            Settle();

            int colour = At(2, 1).pieceColor, alike = Object.FindObjectsOfType<Match3Piece>().Count(p => p.IsInPlay() && p.pieceColor == colour);
            int before = Score();
            Swipe(star, Vector3.up);
            Settle();
            Assert.True(Score() >= before + 10 * (alike + 1));
            Assert.False(star.IsInPlay() && star.IsStar());
        }

        [Fact]
        public void MemoryMissesCostAChanceTheStarGivesOneAndTheBoardGrowsEveryFewClears()
        {
            Open("scn_minigame_memory");
            Game.Tap(Vector3.zero);
            foreach (int size in new[] { 4, 6, 6, 6 })
            {
                Assert.Equal(size, RoundGamesTests.Cards().Length);
                foreach (var pair in RoundGamesTests.Cards().Where(c => c.cardType > 0).GroupBy(c => c.cardType).ToArray())
                    foreach (MemoryGameCard card in pair)
                        Game.Tap(card.transform.position);
                Assert.Equal("Well done!", Text("finalScoreText"));
                Game.Wait(2.1f);
            }

            MemoryGameCard[] cards = RoundGamesTests.Cards();
            Assert.Equal(9, cards.Length);
            Assert.Equal("5", Text("chancesLeftText"));
            Game.Tap(cards.Single(c => c.cardType == 0).transform.position);
            Assert.Equal("6", Text("chancesLeftText"));
            Game.Wait(1f);
            MemoryGameCard first = cards.First(c => c.cardType > 0);
            Game.Tap(first.transform.position);
            Game.Tap(cards.First(c => c.cardType > 0 && c.cardType != first.cardType).transform.position);
            Assert.Equal("5", Text("chancesLeftText"));
            Game.Wait(1f);
            string score = Text("currentScoreText");
            foreach (MemoryGameCard card in cards.Where(c => c.cardType == first.cardType))
                Game.Tap(card.transform.position);
            Assert.Equal("5", Text("chancesLeftText"));
            Assert.Equal(int.Parse(score) + 1, int.Parse(Text("currentScoreText")));
        }

        // Bubbles with every cell of its grid emptied: the cells by row and column.
        private BubblesGameBubble[,] EmptyBubblesGrid()
        {
            Open("scn_minigame_bubbles");
            Game.Wait(0.2f);
            BubblesGameBubble[,] cells = new BubblesGameBubble[10, 9];
            foreach (Transform cell in GameObject.Find("gridHolder").transform)
            {
                BubblesGameBubble bubble = cell.GetComponent<BubblesGameBubble>();
                bubble.gameObject.SetActive(false);
                cells[bubble.row, bubble.column] = bubble;
            }
            return cells;
        }

        // The next bubble goes straight up and lands.
        private static void ShootUp()
        {
            Vector3 shooter = GameObject.Find("shooter").transform.position;
            Game.Drag(shooter + Vector3.down * 0.5f, shooter + Vector3.down);
            Game.Wait(1f);
        }

        [Fact]
        public void BubblesPopAClusterOfThreeAndDropWhatHungFromIt()
        {
            BubblesGameBubble[,] cells = EmptyBubblesGrid();
            // A hook that hangs from the top down column 2 and back up column 0, apart from the cluster.
            (int, int)[] hook = { (0, 2), (1, 2), (2, 2), (3, 2), (4, 2), (4, 1), (3, 0), (2, 0), (1, 0) };
            foreach ((int row, int column, int type) in new[] { (0, 4, 0), (1, 4, 1), (2, 4, 1), (2, 5, 2) }.Concat(hook.Select(c => (c.Item1, c.Item2, 3))))
            {
                cells[row, column].SetBubbleType(type);
                cells[row, column].gameObject.SetActive(true);
            }
            Object.FindObjectsOfType<BubblesGameBubble>().Single(b => b.transform.parent.name == "bubblesPool" && b.gameObject.activeSelf).SetBubbleType(1);

            ShootUp();

            Assert.Equal("Score: 20", Text("scoreText"));
            Assert.True(cells[0, 4].gameObject.activeSelf);
            Assert.DoesNotContain(cells.Cast<BubblesGameBubble>().Where(b => b.row > 0 && b.column > 2), b => b.gameObject.activeSelf);
            Assert.All(hook, c => Assert.True(cells[c.Item1, c.Item2].gameObject.activeSelf));
        }

        [Fact]
        public void BubblesAddNoLineWhileTheLowRowsHoldABubble()
        {
            BubblesGameBubble[,] cells = EmptyBubblesGrid();
            cells[9, 0].gameObject.SetActive(true);
            cells[8, 7].gameObject.SetActive(true);
            Kit.Set(The<BubblesGameController>(), "bubblesMoves", 13);

            ShootUp();

            Assert.True(cells[9, 0].gameObject.activeSelf);
            Assert.True(cells[8, 7].gameObject.activeSelf);
            Assert.Single(cells.Cast<BubblesGameBubble>().Where(b => b.row == 0), b => b.gameObject.activeSelf);
        }
    }
}
