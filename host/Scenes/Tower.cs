using UnityEngine;

namespace SmooshyHost
{
    // scn_minigame_bestie-tower: blocks slide over the tower; a tap drops one, the overhang is cut off, a miss ends the round.
    public static partial class Scenes
    {
        public static void Tower()
        {
            GameCamera();
            GameObject go = Kit.Obj("TowerGameController");
            BoxCollider2D tapArea = go.AddComponent<BoxCollider2D>();
            tapArea.size = new Vector2(6f, 10f);
            tapArea.isTrigger = true;
            TowerGameController game = go.AddComponent<TowerGameController>();
            Transform canvas = Round(game).transform;
            Kit.Label(game, "instText", canvas, "Tap to start");

            Transform world = Kit.Holder(game, "world");
            Transform piecesBase = Kit.Holder(game, "piecesBase", world);
            piecesBase.localScale = Vector3.one * 0.25f;
            TowerBlock(Kit.Obj("base", piecesBase), "base");

            Transform templates = Kit.Obj("pieceSprites", go.transform, null, false).transform;
            SpriteRenderer[] possible = new SpriteRenderer[3];
            for (int i = 0; i < possible.Length; i++)
                possible[i] = TowerBlock(Kit.Obj("pieceSprite" + i, templates), "piece" + i);
            Transform piecesPool = Kit.Holder(game, "piecesPool", world);
            for (int i = 0; i < 3; i++)
            {
                GameObject piece = Kit.Obj("piece" + i, piecesPool);
                Kit.Obj("sprite", piece.transform);
                Kit.Set(piece.AddComponent<TowerGamePiece>(), "possibleSpriteRenderers", possible);
            }

            Transform backgroundPool = Kit.Holder(game, "backgroundPool");
            for (int i = 0; i < 6; i++)
            {
                GameObject bg = Kit.Obj("background" + i, new Vector3(0f, 0f, 1f), backgroundPool);
                bg.transform.localScale = new Vector3(6f, 4f, 1f);
                Sprites(bg, bg.name);
                bg.AddComponent<TowerGameBackgroundLayer>();
            }

            foreach (string source in new[] { "perfectAS", "failAS", "landedAS" })
                Kit.Field<AudioSource>(game, source).clip = Kit.Clip(source);
            for (int i = 1; i <= 4; i++)
                Kit.Set(game, "perfectClip" + i, Kit.Clip("perfectClip" + i));
        }

        // A block drawn 9-sliced, 8 by 2 sprite units (2 by 0.5 world units at the pieces' scale).
        private static SpriteRenderer TowerBlock(GameObject go, string sprite)
        {
            SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
            sr.sprite = Kit.Sprite(sprite);
            sr.drawMode = SpriteDrawMode.Sliced;
            sr.size = new Vector2(8f, 2f);
            return sr;
        }
    }
}
