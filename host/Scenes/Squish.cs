using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_squish-a-smooshy: smooshies and baddies pop up from nine holes; tap to squish them.
    public static partial class Scenes
    {
        public static void Squish()
        {
            SquishASmooshyGameController game = Kit.Obj("GameController", null, "GameController").AddComponent<SquishASmooshyGameController>();
            Transform canvas = Round(game).transform;
            GameCamera();
            foreach (string label in new[] { "remainingText", "levelText", "instText", "timeLeftText", "finalScoreText" })
                Kit.Label(game, label, canvas, label == "instText" ? "Tap to start" : "");
            Transform world = TransformField(game, "worldTransform", null);
            Transform holes = TransformField(game, "positionsPool", world);
            for (int i = 0; i < 9; i++)
            {
                GameObject hole = Kit.Obj("position" + (i + 1), new Vector3((i % 3 - 1) * 1.6f, (1 - i / 3) * 1.5f, 0f), holes);
                hole.AddComponent<SquishASmooshyGamePosition>().sortingLayer = i / 3 + 1;
            }
            foreach ((string pool, string sprite, int count) in new[] { ("smooshysPool", "smooshy", 6), ("baddiesPool", "baddy", 3) })
            {
                Transform parent = TransformField(game, pool, null);
                for (int i = 0; i < count; i++)
                {
                    GameObject mole = Kit.Obj(sprite + (i + 1), parent);
                    mole.transform.localScale = Vector3.one * 0.25f;
                    Sprite[] sprites = Sprites(mole, sprite, sprite + "Up");
                    mole.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
                    SquishASmooshyGameMole squishable = mole.AddComponent<SquishASmooshyGameMole>();
                    Kit.Set(squishable, "regSprite", sprites[0]);
                    Kit.Set(squishable, "upSprite", sprites[1]);
                }
            }
        }

        private static Transform TransformField(Component owner, string field, Transform parent)
        {
            Transform pool = Kit.Obj(field, parent).transform;
            Kit.Set(owner, field, pool);
            return pool;
        }
    }
}
