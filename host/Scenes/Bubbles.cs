using System.Linq;
using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_bubbles: a 9x10 grid of pooled bubbles under a top wall, between two side walls, and the shooter below.
    public static partial class Scenes
    {
        public static void Bubbles()
        {
            GameCamera();
            BubblesGameController game = Kit.Obj("BubblesGameController").AddComponent<BubblesGameController>();
            Transform canvas = Round(game).transform;
            foreach (string label in new[] { "movesText", "levelText", "scoreText", "targetText" })
                Kit.Label(game, label, canvas);

            Transform world = Kit.Holder(game, "worldTransform");
            Kit.Holder(game, "shooter", world);
            Kit.Holder(game, "gridHolder", world);
            BubblesWall(Kit.Holder(game, "topWall", world), "BubblesTopwall", new Vector3(0f, 3.05f, 0f), new Vector2(6.4f, 0.5f));
            foreach (float x in new[] { -2.95f, 2.95f })
                BubblesWall(Kit.Obj("sideWall", world).transform, "BubblesSidewall", new Vector3(x, 0f, 0f), new Vector2(0.5f, 14f));

            Transform pool = Kit.Holder(game, "bubblesPool", world);
            Sprite[] colours = new[] { "red", "blue", "green", "yellow" }.Select(c => Kit.Sprite("bubble_" + c)).ToArray();
            for (int i = 0; i < 91; i++)
            {
                GameObject bubble = Kit.Obj("bubble" + i, pool, "Bubble");
                bubble.transform.localScale = Vector3.one * 0.6f;
                bubble.AddComponent<SpriteRenderer>().sprite = colours[0];
                bubble.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
                bubble.AddComponent<CircleCollider2D>();
                Kit.Set(bubble.AddComponent<BubblesGameBubble>(), "possibleSprites", colours);
            }

            GameObject dot = Kit.Prefab("dotPrefab");
            dot.transform.localScale = Vector3.one * 0.15f;
            Sprites(dot, "dot");
            Kit.Set(game, "dotPrefab", dot);
        }

        private static void BubblesWall(Transform wall, string tag, Vector3 position, Vector2 size)
        {
            wall.gameObject.tag = tag;
            wall.localPosition = position;
            wall.gameObject.AddComponent<BoxCollider2D>().size = size;
        }
    }
}
