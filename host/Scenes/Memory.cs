using System.Linq;
using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_memory: a pool of 20 cards laid out face down, 2x2 at first and bigger after each few clears.
    public static partial class Scenes
    {
        public static void Memory()
        {
            GameCamera();
            MemoryGameController game = Kit.Obj("MemoryGameController").AddComponent<MemoryGameController>();
            Transform canvas = Round(game).transform;
            Kit.Label(game, "instText", canvas, "Tap to start");
            foreach (string label in new[] { "chancesLeftText", "finalScoreText" })
            {
                TMPro.TextMeshProUGUI text = Kit.Label(label, canvas);
                text.gameObject.SetActive(false);
                Kit.Set(game, label, text);
            }
            foreach (string source in new[] { "tryflipCardAS", "retflipCardAS", "successAS1", "successAS2", "successAS3", "successLevelAS" })
                Kit.Field<AudioSource>(game, source).clip = Kit.Clip(source);

            Transform cardPool = Kit.Holder(game, "cardPool");
            Sprite[] faces = Enumerable.Range(0, 11).Select(i => Kit.Sprite(i == 0 ? "star" : "smooshy" + i)).ToArray();
            Sprite[] backs = { Kit.Sprite("cardFront"), Kit.Sprite("cardBack") };
            for (int i = 0; i < 20; i++)
            {
                GameObject card = Kit.Obj("card" + i, cardPool);
                card.AddComponent<SpriteRenderer>();
                card.AddComponent<BoxCollider2D>();
                MemoryGameCard c = card.AddComponent<MemoryGameCard>();
                Kit.Set(c, "smooshySprites", faces);
                Kit.Set(c, "backgroundSprites", backs);
            }
        }
    }
}
